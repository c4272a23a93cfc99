/*
 * Runs the crafting manager outside the engine. It builds four craftables and two recipes: 2 Wood
 * make 1 Plank in 0 seconds, and 1 Plank plus 1 Stone make 1 Axe in 1 second. It stores the
 * recipes in a RecipeBook, puts the book into a new manager's private field through reflection,
 * then calls Awake and Init with the PlayerPrefs adaptor and a UTC Unix-millisecond clock. With 5
 * Wood and 1 Stone in stock, it attempts both crafts and prints the inventory after each. It then
 * waits for the first pending craft, collects it and reports the result.
 */
using System;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace BrivaRo.Crafting.Example
{
	/// <summary>
	/// The game's own crafting manager.
	/// </summary>
	public class ExampleCraftingManager : CraftingManager { }

	/// <summary>
	/// Does what Unity and a game do: loads the assets, creates and wakes the manager, calls Init, then crafts.
	/// </summary>
	public static class Program
	{
		public static void Main() {
			Craftable lWood = _Craftable("Wood");
			Craftable lStone = _Craftable("Stone");
			Craftable lPlank = _Craftable("Plank");
			Craftable lAxe = _Craftable("Axe");
			CraftingRecipe lPlankRecipe = _Recipe("Plank", 0, new CraftableInstance[] { new CraftableInstance(lWood, 2) }, new CraftableInstance(lPlank, 1));
			CraftingRecipe lAxeRecipe = _Recipe("Axe", 1, new CraftableInstance[] { new CraftableInstance(lPlank, 1), new CraftableInstance(lStone, 1) }, new CraftableInstance(lAxe, 1));
			RecipeBook lBook = ScriptableObject.CreateInstance<RecipeBook>();
			_SetField(typeof(RecipeBook), lBook, "m_Recipes", new CraftingRecipe[] { lPlankRecipe, lAxeRecipe });

			CraftingManager lManager = new ExampleCraftingManager();
			// The book is placed before Awake and Init run, in the same order as the engine, which
			// fills serialized fields before it wakes a script.
			_SetField(typeof(CraftingManager), lManager, "m_RecipeBook", lBook);
			lManager.Awake();
			lManager.Init(new PlayerPrefsAdaptor(), delegate() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); });

			lManager.AddCraftableInventory(lWood, 5);
			lManager.AddCraftableInventory(lStone, 1);
			_PrintInventory(lManager, "Start");

			Console.WriteLine("Craft Plank from Wood: " + lManager.AttemptCraft(new Craftable[] { lWood }));
			_PrintInventory(lManager, "After Plank");

			Console.WriteLine("Craft Axe from Plank and Stone: " + lManager.AttemptCraft(new Craftable[] { lPlank, lStone }));
			_PrintInventory(lManager, "After Axe");
			foreach(PendingCraftable lPending in lManager.PendingCraftables)
				Console.WriteLine(string.Format("Pending: {0}, due in {1} ms", lPending.RecipeName, lManager.GetPendingTimeRemaining(lPending).TotalMilliseconds));

			// Polls every 100 ms until the first pending craft has zero or less time remaining, so
			// it needs the Axe attempt to have left at least one pending craft.
			while(lManager.GetPendingTimeRemaining(lManager.PendingCraftables[0]).TotalMilliseconds > 0)
				Thread.Sleep(100);
			lManager.CollectPendingCraftables();
			Console.WriteLine("Collected, pending crafts left: " + lManager.PendingCraftables.Count);
			_PrintInventory(lManager, "After collecting");
			Console.WriteLine("Has crafted Axe: " + lManager.HasCraftedRecipe("Axe"));
		}

		private static Craftable _Craftable(string lIdentifier) {
			Craftable lCraftable = ScriptableObject.CreateInstance<Craftable>();
			lCraftable.Identifier = lIdentifier;
			return lCraftable;
		}

		private static CraftingRecipe _Recipe(string lIdentifier, int lCraftingTimeSeconds, CraftableInstance[] lIngredients, CraftableInstance lReward) {
			CraftingRecipe lRecipe = ScriptableObject.CreateInstance<CraftingRecipe>();
			lRecipe.Identifier = lIdentifier;
			lRecipe.CraftingTimeSeconds = lCraftingTimeSeconds;
			lRecipe.Ingredients = lIngredients;
			lRecipe.Rewards = new CraftableInstance[] { lReward };
			return lRecipe;
		}

		/// <summary>
		/// Sets a [SerializeField] private field, as Unity's asset loading does.
		/// </summary>
		private static void _SetField(Type lType, object lTarget, string lName, object lValue) {
			// GetField with these flags finds only non-public instance fields declared on lType
			// itself, so callers pass the declaring type, such as CraftingManager rather than
			// ExampleCraftingManager.
			lType.GetField(lName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lTarget, lValue);
		}

		private static void _PrintInventory(CraftingManager lManager, string lTitle) {
			string lLine = lTitle + ":";
			foreach(Craftable lCraftable in lManager.AllCraftables)
				lLine += string.Format(" {0}={1}", lCraftable.Identifier, lManager.GetCraftableInventoryCount(lCraftable));
			Console.WriteLine(lLine);
		}
	}
}
