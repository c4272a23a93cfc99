/*
 * Passes each int and string call straight to PlayerPrefs. For bools, the default goes in as 1 or
 * 0, and any non-zero stored int reads back as true, so a stored 2 is true.
 */
using UnityEngine;

namespace BrivaRo.Crafting
{
	/// <summary>
	/// Player prefs adaptor over the engine's PlayerPrefs, keeping bools as 1 and 0.
	/// </summary>
	public class PlayerPrefsAdaptor : IPlayerPrefsAdaptor
	{
		public bool GetBool(string lKey, bool lDefault) {
			return PlayerPrefs.GetInt(lKey, lDefault ? 1 : 0) != 0;
		}

		public void SetBool(string lKey, bool lValue) {
			PlayerPrefs.SetInt(lKey, lValue ? 1 : 0);
		}

		public int GetInt(string lKey, int lDefault) {
			return PlayerPrefs.GetInt(lKey, lDefault);
		}

		public void SetInt(string lKey, int lValue) {
			PlayerPrefs.SetInt(lKey, lValue);
		}

		public string GetString(string lKey, string lDefault) {
			return PlayerPrefs.GetString(lKey, lDefault);
		}

		public void SetString(string lKey, string lValue) {
			PlayerPrefs.SetString(lKey, lValue);
		}
	}
}
