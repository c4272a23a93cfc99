namespace BrivaRo.Crafting
{
	/// <summary>
	/// Where the CraftingManager reads and writes the player's inventory, pending crafts and crafted recipes.
	/// </summary>
	public interface IPlayerPrefsAdaptor
	{
		bool GetBool(string lKey, bool lDefault);
		void SetBool(string lKey, bool lValue);
		int GetInt(string lKey, int lDefault);
		void SetInt(string lKey, int lValue);
		string GetString(string lKey, string lDefault);
		void SetString(string lKey, string lValue);
	}
}
