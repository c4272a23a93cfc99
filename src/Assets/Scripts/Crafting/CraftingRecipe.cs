using System;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace BrivaRo.Crafting
{
	[CreateAssetMenu(menuName = Craftable.CREATE_MENU_BASE + "/Basic Recipe")]
	public class CraftingRecipe : ScriptableObject {
		[FormerlySerializedAs("Name")]
		public string Identifier;
		
		/// <summary>
		/// Needed for craft, but not used up in crafting.
		/// </summary>
		public CraftableInstance[] Ingredients;
		
		/// <summary>
		/// What to give the player when crafting
		/// </summary>
		public CraftableInstance[] Rewards;

		/// <summary>
		/// If the order of the ingredients are important, recipes will only match when ingredients are in the exact same order
		/// </summary>
		public bool OrderImportant;

		/// <summary>
		/// How long should the items pend for after crafting, before we can "Collect" them to release to the player?
		/// </summary>
		public int CraftingTimeSeconds;
		
		/// <summary>
		/// Checks whether this recipe matches a set of ingredients given to it. Supports mulitple recipe by repeating ingredients
		/// Will the be the exact amount of such ingredients, so e.g. 4 + 2 dragonscales does not match a dragonscales(6) requirement
		/// </summary>
		/// <returns><c>true</c>, if ingredients was matched, <c>false</c> otherwise.</returns>
		/// <param name="lIngredients">L ingredients.</param>
		public bool MatchesIngredients(Craftable[] lIngredientTypes)
		{
			CraftableInstance[] lIngredients = new CraftableInstance[lIngredientTypes.Length];
			for(int t1 = 0; t1 < lIngredientTypes.Length; t1++) {
				lIngredients[t1] = new CraftableInstance(lIngredientTypes[t1], 0);
			}
			return MatchesIngredients(lIngredients, false) > 0;
		}
		
		/// <summary>
		/// Checks whether this recipe matches a list of ingredients given to it. Supports multiple ingredients by recipe. Returns number of matches craftings supported, or 0 if no match.
		/// UseQuantity determines if we should ensure we have enough of each item to fit our recipe, otherwise we check item doesn't match the recipe but will allow quantity degress
		/// </summary>
		/// <returns><c>true</c>, if a match is confirmed, <c>false</c> otherwise.</returns>
		/// <param name="lIngredients">L ingredients.</param>
		/// <param name="lItemCount">L item count.</param>
		public int MatchesIngredients(CraftableInstance[] lTestIngredients, bool lCheckQuantity = true)
		{
			if(lTestIngredients.Length != Ingredients.Length) {
				return -1;
			}
			int lMultipleMax;
			// Simplest case: order is important
			if(OrderImportant) {
				lMultipleMax = Int32.MaxValue;
				for(int t1 = 0; t1 < lTestIngredients.Length; t1++) {
					if(lTestIngredients[t1].Type != Ingredients[t1].Type || (lCheckQuantity && lTestIngredients[t1].Quantity < Ingredients[t1].Quantity)) {
						return -1;
					}
					lMultipleMax = Mathf.Min(lMultipleMax, lCheckQuantity ? Mathf.FloorToInt(lTestIngredients[t1].Quantity / Ingredients[t1].Quantity) : 1);
				}
				if(lMultipleMax <= 0) {
					throw new System.Exception("Error: Recipe marked as matching but minimum multiple calculated at <= 0, this should never be < 1");
				}
				return lMultipleMax;
			} else {
				// first generate quantity * item lists for each ingredient type in this recipe
				Dictionary<Craftable, List<CraftableInstance>> lRecipeLookup = GenerateSortedQuantityDictionary(Ingredients);
				Dictionary<Craftable, List<CraftableInstance>> lIngredientLookup = GenerateSortedQuantityDictionary(lTestIngredients);
				// If ingredient keys dictionaries are different counts, we know that the two recipes have a different number of ingredient *types*... - can't match
				if(lRecipeLookup.Count != lIngredientLookup.Count) {
					return -1;
				}

				int lReturnMultiple = -1;
				// Since we're unordered, we use these lookup dictionaries to compare quantity lists - if for any quantity, the ingredients don't allow that quantity we can't allow it
				foreach(KeyValuePair<Craftable, List<CraftableInstance>> lIngredientData in lRecipeLookup) {
					// If there's a better way to do this could do, but this works, looks up both dicts for our ingredient key, giving quantity lists to compare
					Craftable lCraftableType = lIngredientData.Key;
					List<CraftableInstance> lRecipeQuantityList = lIngredientData.Value;
					List<CraftableInstance> lIngredientQuantityList;
					if(!lIngredientLookup.TryGetValue(lCraftableType, out lIngredientQuantityList)) {
						return -1;
					}
					if(lIngredientQuantityList.Count != lRecipeQuantityList.Count) {
						return -1;
					}
					// Lets also get the the removal factor
					int lPrevRecipeQuantity = -1;
					int lPrevIngredientQuantity = -1;
					for(int t1 = 0; t1 < lRecipeQuantityList.Count; t1++) {
						if(lRecipeQuantityList[t1].Quantity <= 0) {
							throw new Exception(string.Format("Did not expect recipe: {0} to have quantity:{2} for ingredient: {1}", Identifier, lCraftableType.Identifier, lRecipeQuantityList[t1]));
						}
						int lMultiple = lCheckQuantity ? lIngredientQuantityList[t1].Quantity / lRecipeQuantityList[t1].Quantity : 1;
						if(lMultiple == 0) {
							return -1;
						}
						if(lReturnMultiple == -1 || lMultiple < lReturnMultiple) {
							lReturnMultiple = lMultiple;
						}
						if(lPrevRecipeQuantity != -1 && lPrevRecipeQuantity > lRecipeQuantityList[t1].Quantity) {
							throw new System.Exception("Error in code - expected both lists to be sorted");
						}
						if(lPrevIngredientQuantity != -1 && lPrevIngredientQuantity > lIngredientQuantityList[t1].Quantity) {
							throw new System.Exception("Error in code - expected both lists to be sorted");
						}
						lPrevRecipeQuantity = lRecipeQuantityList[t1].Quantity;
						lPrevIngredientQuantity = lIngredientQuantityList[t1].Quantity;
					}
				}
				if(lReturnMultiple <= 0) {
					throw new System.Exception("Error: Recipe marked as matching but minimum multiple calculated at <= 0, this should never be < 1");
				}
				return lReturnMultiple;
			}
		}

		/// <summary>
		/// Helper method - Generates a sorted dictionary generater of craftableInstance, which can be looked up by the instance type, 
		/// giving all instances of that type. The dictionary is pre-sorted by quantity so comparing lists of instance values is easy
		/// </summary>
		/// <returns>The sorted quantity dictionary.</returns>
		/// <param name="lIngredients">L ingredients.</param>
		public static Dictionary<Craftable, List<CraftableInstance>> GenerateSortedQuantityDictionary(IEnumerable<CraftableInstance> lIngredients) {
			Dictionary<Craftable, List<CraftableInstance>> lLookup = new Dictionary<Craftable, List<CraftableInstance>>();
			using(IEnumerator<CraftableInstance> lEnumerator = lIngredients.GetEnumerator()) {
				while(lEnumerator.MoveNext()) {
					CraftableInstance lIng = lEnumerator.Current;
					List<CraftableInstance> lList;
					if(!lLookup.TryGetValue(lIng.Type, out lList)) {
						lList = new List<CraftableInstance>();
						lLookup.Add(lIng.Type, lList);
					}
					lList.Add(lIng);
				}
			}
			// Sort by quantity.
			using(Dictionary<Craftable, List<CraftableInstance>>.Enumerator lEnumerator = lLookup.GetEnumerator()) {
				while(lEnumerator.MoveNext()) {
					lEnumerator.Current.Value.Sort(delegate(CraftableInstance lA, CraftableInstance lB) {
						return lA.Quantity.CompareTo(lB.Quantity);
					});
				}
			}
			return lLookup;
		}
		
		/// <summary>
		/// Checks if this recipe contains a certian craftable type
		/// </summary>
		/// <returns><c>true</c>, if ingredient was containsed, <c>false</c> otherwise.</returns>
		/// <param name="lIngredient">L ingredient.</param>
		public bool ContainsIngredient(Craftable lIngredient) {
			return GetIngredientCount(lIngredient) > 0;
		}

		/// <summary>
		/// Gets how many ingredients match passed types
		/// </summary>
		/// <returns>The ingredient count.</returns>
		/// <param name="lType">L type.</param>
		public int GetIngredientCount(Craftable lType) {
			int lCount = 0;
			for(int t1 = 0; t1 < Ingredients.Length; t1++) {
				if(Ingredients[t1].Type == lType) {
					lCount += Ingredients[t1].Quantity;
				}
			}
			return lCount;
		}

		/// <summary>
		/// Unhide this recipe and set it as previously crafted
		/// </summary>
		public void Unhide() {
			for(int t1 = 0; t1 < Ingredients.Length; t1++) {
				Ingredients[t1].Hidden = false;
			}
			for(int t1 = 0; t1 < Rewards.Length; t1++) {
				Rewards[t1].Hidden = false;
			}
		}
		
		/// <summary>
		/// Check whether this recipe is invalid, i.e. contains empty elements / quantities <= 0
		/// </summary>
		/// <returns><c>true</c>, if valid was ised, <c>false</c> otherwise.</returns>
		internal bool IsValid() {
			for(int t1 = 0; t1 < Ingredients.Length; t1++) {
				if(Ingredients[t1] == null) {
					Debug.LogError(string.Format("Recipe '{0}' contains null ingredient at index: {1}", Identifier, t1));
					return false;
				} else if(Ingredients[t1].Type == null) {
					Debug.LogError(string.Format("Recipe '{0}' contains null ingredient type at index: {1}", Identifier, t1));
					return false;
				} else if(Ingredients[t1].Quantity <= 0) {
					Debug.LogError(string.Format("Recipe '{0}' contains ingredient with non positive quantity: {1}", Identifier, Ingredients[t1].Type.Identifier));
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Removes a recipe worth of ingredients from an array, with an optional multiplier.
		/// NOTE - if you use a multiplier that is too high, it will cap to the maximum allowed. 
		/// </summary>
		/// <param name="lInputIngredients">L input ingredients.</param>
		/// <param name="lMultiple">L multiple.</param>
		public void SubtractIngredientsFromArray(ref CraftableInstance[] lInputIngredients, int lMultiple = 1) {
			int lMax = MatchesIngredients(lInputIngredients);
			if(lMax <= 0) {
				Debug.LogError("SubtractIngredientsFromArray called with CraftableInstance[] that does not match the Ingredients for this recipe.");
				return;
			}
			if(lMultiple > lMax) {
				Debug.LogError("Multiple is greater than max multiple allowed. It has been capped");
				lMultiple = lMax;
			}
			if(!OrderImportant) {
				Dictionary<Craftable, List<CraftableInstance>> lRecipe = GenerateSortedQuantityDictionary(Ingredients);
				Dictionary<Craftable, List<CraftableInstance>> lInput = GenerateSortedQuantityDictionary(lInputIngredients);
				using(Dictionary<Craftable, List<CraftableInstance>>.Enumerator lTypeLookupEnumerator = lRecipe.GetEnumerator()) {
					while(lTypeLookupEnumerator.MoveNext()) {
						KeyValuePair<Craftable, List<CraftableInstance>> lIngredientData = lTypeLookupEnumerator.Current;
						Craftable lType = lIngredientData.Key;
						List<CraftableInstance> lQuantityListInRecipe = lTypeLookupEnumerator.Current.Value;
						List<CraftableInstance> lQuantityListInInput;
						if(!lInput.TryGetValue(lType, out lQuantityListInInput)) {
							throw new Exception("Expected recipe and input ingredients to be equivalent");
						}
						for(int t1 = 0; t1 < lQuantityListInInput.Count; t1++) {
							lQuantityListInInput[t1].Quantity -= lQuantityListInRecipe[t1].Quantity * lMultiple;
							if(lQuantityListInInput[t1].Quantity < 0) {
								throw new Exception("Expected input ingredients to be able to make recipe due to MatchesIngredients call");
							}
						}
					}
				}
			} else {
				for(int t1 = 0; t1 < lInputIngredients.Length; t1++) {
					lInputIngredients[t1].Quantity -= Ingredients[t1].Quantity * lMultiple;
				}
			}
		}

		/// <summary>
		/// Total ingredient requirements condensed from list including repeats into types lookup dictionary
		/// </summary>
		/// <returns>The ingredient requirements.</returns>
		public Dictionary<Craftable, int> TotalIngredientRequirements() {
			Dictionary<Craftable, int> lLookup = new Dictionary<Craftable, int>();
			for(int t1 = 0; t1 < Ingredients.Length; t1++) {
				int lExisting;
				if(lLookup.TryGetValue(Ingredients[t1].Type, out lExisting)) {
					lLookup[Ingredients[t1].Type] = lExisting + Ingredients[t1].Quantity;
				} else {
					lLookup.Add(Ingredients[t1].Type, Ingredients[t1].Quantity);
				}
			}
			return lLookup;
		}
	}
}
