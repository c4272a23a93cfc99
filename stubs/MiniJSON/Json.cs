// Stand-in for the third-party MiniJSON file (not served by any registry), written from its callers; System.Text.Json does the work.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		private static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Writes an object as JSON, each object's public fields as a JSON object.
		/// </summary>
		public static string Serialize(object lObj) {
			return JsonSerializer.Serialize<object>(lObj, m_Options);
		}

		/// <summary>
		/// Reads JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool and null.
		/// </summary>
		public static object Deserialize(string lJson) {
			using(JsonDocument lDocument = JsonDocument.Parse(lJson)) {
				return _ToObject(lDocument.RootElement);
			}
		}

		private static object _ToObject(JsonElement lElement) {
			switch(lElement.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> lDict = new Dictionary<string, object>();
					foreach(JsonProperty lProperty in lElement.EnumerateObject())
						lDict[lProperty.Name] = _ToObject(lProperty.Value);
					return lDict;
				case JsonValueKind.Array:
					List<object> lList = new List<object>();
					foreach(JsonElement lItem in lElement.EnumerateArray())
						lList.Add(_ToObject(lItem));
					return lList;
				case JsonValueKind.String:
					return lElement.GetString();
				case JsonValueKind.Number:
					long lLong;
					return lElement.TryGetInt64(out lLong) ? (object) lLong : lElement.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
