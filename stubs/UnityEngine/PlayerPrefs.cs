// Stand-in for the Unity engine (not served by any registry): player prefs kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public static int GetInt(string lKey, int lDefault = 0) {
			object lValue;
			return m_Values.TryGetValue(lKey, out lValue) && lValue is int ? (int) lValue : lDefault;
		}

		public static void SetInt(string lKey, int lValue) {
			m_Values[lKey] = lValue;
		}

		public static string GetString(string lKey, string lDefault = "") {
			object lValue;
			return m_Values.TryGetValue(lKey, out lValue) && lValue is string ? (string) lValue : lDefault;
		}

		public static void SetString(string lKey, string lValue) {
			m_Values[lKey] = lValue;
		}

		public static void DeleteAll() {
			m_Values.Clear();
		}
	}
}
