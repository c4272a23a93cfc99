using UnityEngine;
using System;
using System.Collections.Generic;

namespace BrivaRo.Crafting
{
	[CreateAssetMenu(menuName="Crafting/Recipe Book")]
	public class RecipeBook : ScriptableObject
	{
		[SerializeField]
		private CraftingRecipe[] m_Recipes;

		public CraftingRecipe this[int index]
		{ get { return(m_Recipes[index]); } }

		public int Count
		{ get { return(m_Recipes.Length); } }

		/// <summary>
		/// Retrieves a recipe considered equivalent to a string name.
		/// If not found, null should be returned (for minimal garbage usage).
		/// </summary>
		/// <param name="lName"></param>
		/// <returns></returns>
		public virtual RecipeLookupResult FindRecipeByName(string lName)
		{
			if(!string.IsNullOrEmpty(lName))
			{
				for(int i=0; i<m_Recipes.Length; ++i)
					if(m_Recipes[i].Identifier.Equals(lName))
						return(new RecipeLookupResult(m_Recipes[i]));
			}
			return(null);
		}

		/// <summary>
		/// Retrieves a recipe matching a set of ingredients.
		/// If not found, null should be returned (for minimal garbage usage).
		/// </summary>
		/// <param name="lIngredients"></param>
		/// <returns></returns>
		public virtual RecipeLookupResult FindRecipeMatch(CraftableInstance[] lIngredients)
		{
			int c;
			// Recipes are tried in array order and the first with a positive match count wins, so
			// asset order decides between overlapping recipes. That count becomes Quantity.
			for(int i=0; i<m_Recipes.Length; ++i)
			if((c = m_Recipes[i].MatchesIngredients(lIngredients, true)) > 0)
				return(new RecipeLookupResult(m_Recipes[i], c));

			return(null);
		}

		/// <summary>
		/// Returns all recipes that can made with the provided ingredients.
		/// </summary>
		/// <param name="lIngredients"></param>
		/// <returns></returns>
		public virtual CraftingRecipe[] FindAllWithIngredients(CraftableInstance[] lIngredients)
		{
			var recipesFound = new List<CraftingRecipe>();

			for(int i=0; i<m_Recipes.Length; ++i)
			{
				// A recipe is kept only if it contains every ingredient's type. An empty
				// ingredient array keeps every recipe.
				bool isPossible = true;
				for(int j=0; j<lIngredients.Length; ++j)
				if(!m_Recipes[i].ContainsIngredient(lIngredients[j].Type))
					isPossible = false;

				if(isPossible)
					recipesFound.Add(m_Recipes[i]);
			}

			return(recipesFound.ToArray());
		}

		/// <summary>
		/// Returns a random recipe from the book.
		/// </summary>
		/// <returns></returns>
		public CraftingRecipe GetRandomRecipe()
		{
			// The integer Range excludes its upper bound, so the index stays within 0..Length-1.
			// An empty book yields null.
			if(m_Recipes.Length > 0)
				return(m_Recipes[UnityEngine.Random.Range(0, m_Recipes.Length)]);

			return(null);
		}

		/// <summary>
		/// A utility class marking recipe results.
		/// </summary>
		public class RecipeLookupResult
		{ public CraftingRecipe Recipe;
		  /// <summary>
		  /// Name lookups leave this at the default of 1.
		  /// </summary>
		  public int Quantity;

			public RecipeLookupResult(CraftingRecipe lRecipe, int lCount=1)
			{ Recipe=lRecipe; Quantity = lCount; }
		}
	}
}
