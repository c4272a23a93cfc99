using UnityEngine;
using System.Collections.Generic;

namespace BrivaRo.Crafting
{
	/// <summary>
	/// Pending crafts wait in a pending list for a while, that completes at some given future point, before the items become available to the player. This mechanic is common in game
	/// </summary>
	[System.Serializable]
	public class PendingCraftable  {
		/// <summary>
		/// Which recipe are we pending on? I.e. look up the recipe by name to get the ingredients used to determine any rewards.
		/// </summary>
		public string RecipeName;
		/// <summary>
		/// What ingredients were used by the recipe - useful if you let users craft the same recipe twice, but give differing rewards based on the quality of ingredients, for example swords of breaking!
		/// NOTE: without the ingredients, any game data around the recipe would be lost, so we used a flat list of craftables and quantities for JSON serialization ease.
		/// </summary>
		public List<PendingCraftableInstance> Ingredients;
		
		/// <summary>
		/// When does this craft complete - using epoch time
		/// </summary>
		public long CompletesTimeStamp;
		
		/// <summary>
		/// Turns one parsed JSON object, a string-keyed dictionary, into a pending craft; null in
		/// gives null out. Anything that is not such a dictionary throws on the cast below.
		/// </summary>
		public static PendingCraftable Deserialize(object lJsonObj) {
			if(lJsonObj == null) {
				return null;
			}
			Dictionary< string, object> lDict = (Dictionary<string, object>) lJsonObj;
			PendingCraftable lInst = new PendingCraftable();
			// A missing key throws KeyNotFoundException, while a value that is not a string
			// becomes null.
			lInst.RecipeName = lDict["RecipeName"] as string;
			// Unboxing needs the value boxed as a long exactly; a boxed int or double throws
			// InvalidCastException.
			lInst.CompletesTimeStamp = (long) lDict["CompletesTimeStamp"];
			// An absent key leaves Ingredients null rather than an empty list, so readers must
			// check for null.
			if(lDict.ContainsKey("Ingredients")) {
				List<object> lIngredientList = lDict["Ingredients"] as List<object>;
				lInst.Ingredients = new List<PendingCraftableInstance>();
				for(int t1 = 0; t1 < lIngredientList.Count; t1++) {
					// A null entry in the JSON list is kept as a null element.
					PendingCraftableInstance lIngredient = PendingCraftableInstance.Deserialize(lIngredientList[t1]);
					lInst.Ingredients.Add(lIngredient);
				}
			} else {
				lInst.Ingredients = null;
			}
			return lInst;
		}
	}
	
	/// <summary>
	/// A simple version of the craftable instance without references to the actual ingredient, i.e. we just know the ingredient name and how many it used
	/// </summary>
	[System.Serializable]
	public class PendingCraftableInstance {
		public string CraftableName;
		public int Quantity;
		
		/// <summary>
		/// Null in gives null out. CraftableName and Quantity are both required keys.
		/// </summary>
		public static PendingCraftableInstance Deserialize(object lJsonObj) {
			if(lJsonObj == null) {
				return null;
			}
			Dictionary<string, object> lDict = (Dictionary<string, object>) lJsonObj;
			PendingCraftableInstance lInst = new PendingCraftableInstance();
			lInst.CraftableName = lDict["CraftableName"] as string;
			// Unbox as long first, since that is how the number is boxed, then narrow it to int.
			lInst.Quantity = (int) (long) lDict["Quantity"];
			return lInst;
		}
	}
}
