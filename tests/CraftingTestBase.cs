using System.Reflection;
using UnityEngine;
using Xunit;

// PlayerPrefs is one store for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrivaRo.Crafting.Tests
{
	public class TestCraftingManager : CraftingManager { }

	/// <summary>
	/// Assets and a manager joined as a game joins them: a RecipeBook in a CraftingManager subclass, Awake, then Init with PlayerPrefsAdaptor and a clock the test sets.
	/// </summary>
	public abstract class CraftingTestBase
	{
		protected readonly Craftable m_Wood = _Craftable("Wood");
		protected readonly Craftable m_Stone = _Craftable("Stone");
		protected readonly Craftable m_Plank = _Craftable("Plank");
		protected readonly Craftable m_Axe = _Craftable("Axe");
		/// <summary>
		/// The manager's clock in milliseconds; tests move it by setting this field.
		/// </summary>
		protected long m_Now = 1000;

		protected CraftingTestBase() {
			// xUnit builds a new instance per test, so every test starts from empty PlayerPrefs.
			PlayerPrefs.DeleteAll();
		}

		protected static Craftable _Craftable(string lIdentifier) {
			// Craftable is a ScriptableObject, so it is made with CreateInstance rather than new.
			Craftable lCraftable = ScriptableObject.CreateInstance<Craftable>();
			lCraftable.Identifier = lIdentifier;
			return lCraftable;
		}

		protected static CraftingRecipe _Recipe(string lIdentifier, bool lOrderImportant, CraftableInstance[] lIngredients, params CraftableInstance[] lRewards) {
			CraftingRecipe lRecipe = ScriptableObject.CreateInstance<CraftingRecipe>();
			lRecipe.Identifier = lIdentifier;
			lRecipe.OrderImportant = lOrderImportant;
			lRecipe.Ingredients = lIngredients;
			lRecipe.Rewards = lRewards;
			return lRecipe;
		}

		/// <summary>
		/// Plank: Wood(2) gives Plank at once.
		/// </summary>
		protected CraftingRecipe _PlankRecipe() {
			return _Recipe("Plank", false, new CraftableInstance[] { new CraftableInstance(m_Wood, 2) }, new CraftableInstance(m_Plank, 1));
		}

		/// <summary>
		/// Axe: Plank(1) and Stone(1) give Axe after lSeconds.
		/// </summary>
		protected CraftingRecipe _AxeRecipe(int lSeconds) {
			CraftingRecipe lRecipe = _Recipe("Axe", false, new CraftableInstance[] { new CraftableInstance(m_Plank, 1), new CraftableInstance(m_Stone, 1) }, new CraftableInstance(m_Axe, 1));
			lRecipe.CraftingTimeSeconds = lSeconds;
			return lRecipe;
		}

		protected static RecipeBook _Book(params CraftingRecipe[] lRecipes) {
			RecipeBook lBook = ScriptableObject.CreateInstance<RecipeBook>();
			// The private array is set by reflection; the book holds the array passed in, not a
			// copy.
			_SetField(typeof(RecipeBook), lBook, "m_Recipes", lRecipes);
			return lBook;
		}

		/// <summary>
		/// Creates and wakes a manager over the book, as Unity does.
		/// </summary>
		protected static CraftingManager _AwakeManager(RecipeBook lBook, int lMaxConcurrentCrafts = 0, bool lCapRestrictsImmediateCraft = false) {
			CraftingManager lManager = new TestCraftingManager();
			// Fields are set before Awake, which reads them.
			_SetField(typeof(CraftingManager), lManager, "m_RecipeBook", lBook);
			_SetField(typeof(CraftingManager), lManager, "m_MaxConcurrentCrafts", lMaxConcurrentCrafts);
			_SetField(typeof(CraftingManager), lManager, "m_CapRestrictsImmediateCraft", lCapRestrictsImmediateCraft);
			// Only Awake is called, so the manager stays uninitialised until Init.
			lManager.Awake();
			return lManager;
		}

		protected CraftingManager _Manager(RecipeBook lBook, int lMaxConcurrentCrafts = 0, bool lCapRestrictsImmediateCraft = false) {
			CraftingManager lManager = _AwakeManager(lBook, lMaxConcurrentCrafts, lCapRestrictsImmediateCraft);
			// The delegate reads m_Now on every call, so later changes to it move the manager's
			// time.
			lManager.Init(new PlayerPrefsAdaptor(), delegate() { return m_Now; });
			return lManager;
		}

		private static void _SetField(System.Type lType, object lTarget, string lName, object lValue) {
			// A misspelt field name makes GetField return null and throw here.
			lType.GetField(lName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lTarget, lValue);
		}
	}
}
