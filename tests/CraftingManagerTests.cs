/*
 * Checks CraftingManager end to end through the base class's helpers: Awake over a RecipeBook,
 * then Init with PlayerPrefsAdaptor and the m_Now clock, then inventory changes, immediate and
 * timed crafts, pending crafts saved to PlayerPrefs and reloaded, and the concurrent-craft cap.
 * Each test starts from an empty PlayerPrefs because the base constructor clears it, so a later
 * manager in the same test reads back what an earlier one saved. Timestamps come from m_Now in
 * milliseconds, and tests move it to place crafts in time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BrivaRo.Crafting.Tests
{
	public class CraftingManagerTests : CraftingTestBase
	{
		[Fact]
		public void Awake_CopiesBookAndListsCraftables() {
			RecipeBook lBook = _Book(_PlankRecipe(), _AxeRecipe(0));
			CraftingManager lManager = _AwakeManager(lBook);
			// Awake gives the manager its own book object, but the recipes in it are the same
			// instances as the source book's.
			Assert.NotSame(lBook, lManager.Recipes);
			Assert.Same(lBook[1], lManager.Recipes[1]);
			// Each type is listed once, in first-seen order: Plank's Wood and Plank, then Axe's
			// Stone and Axe, with Plank not repeated.
			Assert.Equal(new[] { m_Wood, m_Plank, m_Stone, m_Axe }, lManager.AllCraftables);
			// Plank is also an ingredient of Axe, yet it is expected only among the rewards here.
			Assert.Equal(new[] { m_Wood, m_Stone }, lManager.AllIngredients);
			Assert.Equal(new[] { m_Plank, m_Axe }, lManager.AllRewards);
			Assert.Same(m_Axe, lManager.FindCraftable("Axe"));
			Assert.Same(m_Stone, lManager.FindIngredient("Stone"));
			Assert.Null(lManager.FindIngredient("Axe"));
			Assert.Same(m_Axe, lManager.FindReward("Axe"));
		}

		[Fact]
		public void Awake_RejectsAmbiguousRecipesInEitherOrder() {
			CraftingRecipe lPlank = _PlankRecipe();
			// Stick needs Wood like Plank, so the two recipes share one ingredient type, and Awake
			// must throw whichever of them comes first.
			CraftingRecipe lStick = _Recipe("Stick", false, new CraftableInstance[] { new CraftableInstance(m_Wood, 1) }, new CraftableInstance(m_Axe, 1));
			Assert.Contains("Duplicate Recipe", Assert.Throws<Exception>(() => _AwakeManager(_Book(lPlank, lStick))).Message);
			Assert.Contains("Duplicate Recipe", Assert.Throws<Exception>(() => _AwakeManager(_Book(lStick, lPlank))).Message);
		}

		[Fact]
		public void Init_RefusesNullsAndIsNeededFirst() {
			CraftingManager lManager = _AwakeManager(_Book(_PlankRecipe()));
			// Before Init the inventory and craft calls throw, so Init has to follow Awake before
			// any of them.
			Assert.Throws<NullReferenceException>(() => lManager.GetCraftableInventoryCount(m_Wood));
			Assert.Throws<NullReferenceException>(() => lManager.AddCraftableInventory(m_Wood, 1));
			Assert.Throws<NullReferenceException>(() => lManager.AttemptCraft(new Craftable[] { m_Wood }));
			Assert.Throws<NullReferenceException>(() => lManager.Init(null, delegate() { return m_Now; }));
			Assert.Throws<NullReferenceException>(() => lManager.Init(new PlayerPrefsAdaptor(), null));
		}

		[Fact]
		public void Init_UnhidesRecipesCraftedBefore() {
			CraftingRecipe lPlank = _PlankRecipe();
			CraftingRecipe lAxe = _AxeRecipe(0);
			// One ingredient of each recipe and the Axe reward start hidden, so the test can see
			// which recipe Init unhides.
			lPlank.Ingredients[0].Hidden = true;
			lAxe.Ingredients[0].Hidden = true;
			lAxe.Rewards[0].Hidden = true;
			CraftingManager lManager = _AwakeManager(_Book(lPlank, lAxe));
			// Marks Axe as crafted in PlayerPrefs under the manager's key before Init, as an
			// earlier session would have left it.
			PlayerPrefs.SetInt(lManager.GetPreviouslyCraftedPrefsKey(lAxe), 1);
			lManager.Init(new PlayerPrefsAdaptor(), delegate() { return m_Now; });
			Assert.False(lAxe.Ingredients[0].Hidden);
			Assert.False(lAxe.Rewards[0].Hidden);
			// Plank was never crafted, so its flag stays set.
			Assert.True(lPlank.Ingredients[0].Hidden);
			Assert.True(lManager.HasCraftedRecipe("Axe"));
		}

		[Fact]
		public void Inventory_AddsRemovesNeverBelowZeroAndFiresEachHandlerOnce() {
			CraftingManager lManager = _Manager(_Book(_PlankRecipe()));
			int lModified = 0;
			List<string> lChanges = new List<string>();
			Action lOnModified = delegate() { lModified++; };
			// The same delegate is added twice, yet two changes below leave lModified at 2, not 4.
			lManager.OnInventoryModified += lOnModified;
			lManager.OnInventoryModified += lOnModified;
			lManager.OnInventoryAdded += delegate(Craftable lCraftable, int lChange) { lChanges.Add("+" + lCraftable.Identifier + lChange); };
			lManager.OnInventoryRemoved += delegate(Craftable lCraftable, int lChange) { lChanges.Add("-" + lCraftable.Identifier + lChange); };

			lManager.AddCraftableInventory(m_Wood, 3);
			// The returned instance is a copy: setting it to 10 leaves the stored count at 3.
			CraftableInstance lCopy = lManager.GetCraftableInstanceFromInventory(m_Wood);
			lCopy.Quantity = 10;
			Assert.Equal(3, lManager.GetCraftableInventoryCount(m_Wood));
			// Removing 5 from 3 stops at 0, and that 0 is saved rather than the key being removed,
			// since the -1 default is not returned.
			lManager.RemoveCraftableInventory(m_Wood, 5);
			Assert.Equal(0, lManager.GetCraftableInventoryCount(m_Wood));
			Assert.Equal(0, PlayerPrefs.GetInt(lManager.GetCraftablePrefsKey(m_Wood), -1));
			Assert.Equal(2, lModified);
			// The events report the requested amounts, so the removal shows 5 though only 3 were
			// held.
			Assert.Equal(new[] { "+Wood3", "-Wood5" }, lChanges);
		}

		[Fact]
		public void AttemptCraft_TakesIngredientsAndGivesRewardsPerMultiple() {
			CraftingRecipe lPlank = _PlankRecipe();
			CraftingManager lManager = _Manager(_Book(lPlank, _AxeRecipe(0)));
			lManager.AddCraftableInventory(m_Wood, 5);
			// Wood 5 over Plank's Wood 2 gives a multiple of 2: 4 Wood are taken, 2 Planks given
			// and 1 Wood is left.
			Assert.True(lManager.AttemptCraft(new Craftable[] { m_Wood }));
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Wood));
			Assert.Equal(2, lManager.GetCraftableInventoryCount(m_Plank));
			Assert.True(lManager.HasCraftedRecipe(lPlank));
			Assert.True(lManager.HasCraftedRecipe("Plank"));
			Assert.False(lManager.HasCraftedRecipe("Axe"));

			// too little wood: no match, nothing taken
			Assert.False(lManager.AttemptCraft(new Craftable[] { m_Wood }));
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Wood));
		}

		[Fact]
		public void AttemptCraft_CapsInstanceQuantitiesAtInventory() {
			CraftingManager lManager = _Manager(_Book(_PlankRecipe()));
			lManager.AddCraftableInventory(m_Wood, 3);
			// The 10 asked for is capped at the 3 held; 3 over Wood 2 gives a multiple of 1, so 2
			// Wood go and 1 Plank comes.
			Assert.True(lManager.AttemptCraft(new CraftableInstance[] { new CraftableInstance(m_Wood, 10) }));
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Wood));
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Plank));
		}

		[Fact]
		public void TimedCraft_PendsSavesReloadsAndCollectsWhenDue() {
			CraftingManager lManager = _Manager(_Book(_PlankRecipe(), _AxeRecipe(10)));
			lManager.AddCraftableInventory(m_Plank, 2);
			lManager.AddCraftableInventory(m_Stone, 2);
			// The first Axe starts at 3000 and the second at 1000, so with 10 seconds each they
			// complete at 13000 and 11000.
			m_Now = 3000;
			Assert.True(lManager.AttemptCraft(new CraftableInstance[] { new CraftableInstance(m_Plank, 1), new CraftableInstance(m_Stone, 1) }));
			m_Now = 1000;
			// The swapped order still matches because Axe's OrderImportant is false.
			Assert.True(lManager.AttemptCraft(new CraftableInstance[] { new CraftableInstance(m_Stone, 1), new CraftableInstance(m_Plank, 1) }));
			Assert.Equal(0, lManager.GetCraftableInventoryCount(m_Plank));
			// Timed crafts take their ingredients at once but give no Axe until collected.
			Assert.Equal(0, lManager.GetCraftableInventoryCount(m_Axe));
			// The pending list is ordered by completion time, so 11000 comes before 13000 even
			// though it started second.
			Assert.Equal(new long[] { 11000, 13000 }, lManager.PendingCraftables.ConvertAll(lPending => lPending.CompletesTimeStamp));
			// The time remaining is completion minus now: 11000 - 1000 = 10000 ms.
			Assert.Equal(10000, lManager.GetPendingTimeRemaining(lManager.PendingCraftables[0]).TotalMilliseconds);

			// saved as JSON, reloaded by ReloadPendingCraftables and by a later Init
			Assert.Contains("\"RecipeName\":\"Axe\"", PlayerPrefs.GetString(CraftingManager.PENDING_KEY, ""));
			lManager.PendingCraftables.Clear();
			lManager.ReloadPendingCraftables();
			Assert.Equal(2, lManager.PendingCraftables.Count);
			// A fresh manager over new recipe objects restores both pending crafts in Init, with
			// each ingredient stored by name and quantity.
			lManager = _Manager(_Book(_PlankRecipe(), _AxeRecipe(10)));
			Assert.Equal(new long[] { 11000, 13000 }, lManager.PendingCraftables.ConvertAll(lPending => lPending.CompletesTimeStamp));
			Assert.Equal("Stone", lManager.PendingCraftables[0].Ingredients[0].CraftableName);
			Assert.Equal(1, lManager.PendingCraftables[0].Ingredients[0].Quantity);

			// At 12000 only the craft due at 11000 is collected; the one due at 13000 stays
			// pending.
			m_Now = 12000;
			lManager.CollectPendingCraftables();
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Axe));
			Assert.Single(lManager.PendingCraftables);

			// The completion stamp becomes 0 and is saved, as another fresh manager reads it back.
			lManager.CompletePendingTime(lManager.PendingCraftables[0]);
			Assert.Equal(0, _Manager(_Book(_PlankRecipe(), _AxeRecipe(10))).PendingCraftables[0].CompletesTimeStamp);
			// Collecting this craft gives its Axe and also removes it from the saved list.
			lManager.CollectPendingCraftable(lManager.PendingCraftables[0]);
			Assert.Equal(2, lManager.GetCraftableInventoryCount(m_Axe));
			Assert.Empty(_Manager(_Book(_PlankRecipe(), _AxeRecipe(10))).PendingCraftables);
		}

		[Fact]
		public void CancelPendingCraftable_RefundsIngredients() {
			CraftingManager lManager = _Manager(_Book(_PlankRecipe(), _AxeRecipe(10)));
			lManager.AddCraftableInventory(m_Plank, 1);
			lManager.AddCraftableInventory(m_Stone, 1);
			// Plank and Stone given as types alone leave one 10-second Axe pending.
			Assert.True(lManager.AttemptCraft(new Craftable[] { m_Plank, m_Stone }));
			// Cancelling hands the ingredients back and gives no reward.
			lManager.CancelPendingCraftable(lManager.PendingCraftables[0]);
			Assert.Empty(lManager.PendingCraftables);
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Plank));
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Stone));
			Assert.Equal(0, lManager.GetCraftableInventoryCount(m_Axe));
		}

		/// <summary>
		/// A manager capped at one pending craft, with one timed Axe pending and enough left for one more Axe and one Plank.
		/// </summary>
		private CraftingManager _ManagerWithOnePending(bool lCapRestrictsImmediateCraft) {
			PlayerPrefs.DeleteAll();
			// The cap is one concurrent craft, and the flag decides whether it also blocks crafts
			// without a timer.
			CraftingManager lManager = _Manager(_Book(_PlankRecipe(), _AxeRecipe(10)), 1, lCapRestrictsImmediateCraft);
			lManager.AddCraftableInventory(m_Plank, 2);
			lManager.AddCraftableInventory(m_Stone, 2);
			lManager.AddCraftableInventory(m_Wood, 2);
			Assert.True(lManager.AttemptCraft(new CraftableInstance[] { new CraftableInstance(m_Plank, 1), new CraftableInstance(m_Stone, 1) }));
			return lManager;
		}

		[Fact]
		public void MaxConcurrentCrafts_CapsPendingAndImmediateOnlyWhenAsked() {
			CraftingManager lManager = _ManagerWithOnePending(false);
			// A second timed Axe is refused at the cap and nothing is taken, so Stone stays at 1.
			Assert.False(lManager.AttemptCraft(new CraftableInstance[] { new CraftableInstance(m_Plank, 1), new CraftableInstance(m_Stone, 1) }));
			Assert.Equal(1, lManager.GetCraftableInventoryCount(m_Stone));
			// Plank has no timer, so with the flag off the full cap does not stop it.
			Assert.True(lManager.AttemptCraft(new Craftable[] { m_Wood }));

			lManager = _ManagerWithOnePending(true);
			// With the flag on, the full cap also refuses the immediate Plank, and no Wood is
			// taken.
			Assert.False(lManager.AttemptCraft(new Craftable[] { m_Wood }));
			Assert.Equal(2, lManager.GetCraftableInventoryCount(m_Wood));
			Assert.Single(lManager.PendingCraftables);
		}
	}
}
