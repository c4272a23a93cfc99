/*
 * Checks CraftingRecipe's ingredient matching on recipes built in memory. Matching with quantities
 * returns how many times the input covers the recipe, or -1 when it does not. Matching by type
 * ignores quantities. Repeated types add up in the counts, subtraction takes away the matched
 * multiple, and IsValid rejects a broken ingredient list. OrderImportant decides whether each
 * input has to sit in the same position as its recipe ingredient.
 */
using System.Collections.Generic;
using Xunit;

namespace BrivaRo.Crafting.Tests
{
	public class CraftingRecipeTests : CraftingTestBase
	{
		/// <summary>
		/// Wood(2) and Stone(1), in that order when lOrderImportant.
		/// </summary>
		private CraftingRecipe _WoodStoneRecipe(bool lOrderImportant) {
			return _Recipe("Hammer", lOrderImportant, new CraftableInstance[] { new CraftableInstance(m_Wood, 2), new CraftableInstance(m_Stone, 1) }, new CraftableInstance(m_Axe, 1));
		}

		private static CraftableInstance[] _Instances(params object[] lTypesAndQuantities) {
			// Arguments come as type and quantity pairs; a null type casts to a null Craftable,
			// which the IsValid test uses.
			CraftableInstance[] lInstances = new CraftableInstance[lTypesAndQuantities.Length / 2];
			for(int t1 = 0; t1 < lInstances.Length; t1++)
				lInstances[t1] = new CraftableInstance((Craftable) lTypesAndQuantities[t1 * 2], (int) lTypesAndQuantities[t1 * 2 + 1]);
			return lInstances;
		}

		[Fact]
		public void MatchesIngredientInstances_ReturnsMultipleOrMinusOne() {
			CraftingRecipe lOrdered = _WoodStoneRecipe(true);
			// The multiple is the smallest whole ratio: Wood 5/2 = 2 and Stone 2/1 = 2, so 2.
			Assert.Equal(2, lOrdered.MatchesIngredients(_Instances(m_Wood, 5, m_Stone, 2)));
			Assert.Equal(-1, lOrdered.MatchesIngredients(_Instances(m_Stone, 2, m_Wood, 5)));
			// Wood 1 is below the 2 needed, so there is no multiple.
			Assert.Equal(-1, lOrdered.MatchesIngredients(_Instances(m_Wood, 1, m_Stone, 1)));
			Assert.Equal(-1, lOrdered.MatchesIngredients(_Instances(m_Wood, 5)));

			CraftingRecipe lUnordered = _WoodStoneRecipe(false);
			Assert.Equal(2, lUnordered.MatchesIngredients(_Instances(m_Stone, 3, m_Wood, 4)));
			// Stone 0 gives -1, so a zero quantity does not count as a match.
			Assert.Equal(-1, lUnordered.MatchesIngredients(_Instances(m_Stone, 0, m_Wood, 4)));
			Assert.Equal(-1, lUnordered.MatchesIngredients(_Instances(m_Plank, 3, m_Wood, 4)));

			// the same type twice: quantities are compared smallest to smallest
			CraftingRecipe lRepeated = _Recipe("Beam", false, _Instances(m_Wood, 3, m_Wood, 1), new CraftableInstance(m_Plank, 1));
			// Sorted, the input 2 and 6 meets the recipe's 1 and 3: 2/1 = 2 and 6/3 = 2, so 2.
			Assert.Equal(2, lRepeated.MatchesIngredients(_Instances(m_Wood, 2, m_Wood, 6)));
			// Here the larger input 2 is under the 3 needed, so -1.
			Assert.Equal(-1, lRepeated.MatchesIngredients(_Instances(m_Wood, 2, m_Wood, 2)));
		}

		[Fact]
		public void MatchesIngredientTypes_IgnoresQuantities() {
			CraftingRecipe lOrdered = _WoodStoneRecipe(true);
			CraftingRecipe lUnordered = _WoodStoneRecipe(false);
			Assert.True(lOrdered.MatchesIngredients(new Craftable[] { m_Wood, m_Stone }));
			Assert.True(lUnordered.MatchesIngredients(new Craftable[] { m_Stone, m_Wood }));
			Assert.False(lOrdered.MatchesIngredients(new Craftable[] { m_Stone, m_Wood }));
			Assert.False(lUnordered.MatchesIngredients(new Craftable[] { m_Wood, m_Plank }));
			Assert.False(lOrdered.MatchesIngredients(new Craftable[] { m_Wood }));
			// The extra Stone means the input no longer matches, even unordered.
			Assert.False(lUnordered.MatchesIngredients(new Craftable[] { m_Wood, m_Stone, m_Stone }));
		}

		[Fact]
		public void IngredientCounts_AddUpRepeatedTypes() {
			CraftingRecipe lRecipe = _Recipe("Beam", false, _Instances(m_Wood, 1, m_Stone, 2, m_Wood, 3), new CraftableInstance(m_Plank, 1));
			Assert.True(lRecipe.ContainsIngredient(m_Stone));
			Assert.False(lRecipe.ContainsIngredient(m_Plank));
			// Wood 1 and Wood 3 add up to 4.
			Assert.Equal(4, lRecipe.GetIngredientCount(m_Wood));
			Assert.Equal(new Dictionary<Craftable, int> { { m_Wood, 4 }, { m_Stone, 2 } }, lRecipe.TotalIngredientRequirements());
		}

		[Fact]
		public void SubtractIngredientsFromArray_CapsMultipleAtWhatMatches() {
			CraftableInstance[] lInput = _Instances(m_Stone, 3, m_Wood, 5);
			// The 5 asked for is capped at the match multiple: Stone 3/1 = 3 and Wood 5/2 = 2 give
			// 2, leaving Stone 3-2 = 1 and Wood 5-4 = 1.
			_WoodStoneRecipe(false).SubtractIngredientsFromArray(ref lInput, 5);
			Assert.Equal(new[] { 1, 1 }, new[] { lInput[0].Quantity, lInput[1].Quantity });

			lInput = _Instances(m_Wood, 4, m_Stone, 1);
			// Wood 4 and Stone 1 cover the recipe once, so 2 Wood and 1 Stone are taken.
			_WoodStoneRecipe(true).SubtractIngredientsFromArray(ref lInput);
			Assert.Equal(new[] { 2, 0 }, new[] { lInput[0].Quantity, lInput[1].Quantity });

			// no match: nothing taken
			lInput = _Instances(m_Stone, 1, m_Wood, 4);
			_WoodStoneRecipe(true).SubtractIngredientsFromArray(ref lInput);
			Assert.Equal(new[] { 1, 4 }, new[] { lInput[0].Quantity, lInput[1].Quantity });
		}

		[Fact]
		public void IsValid_RejectsNullIngredientNullTypeAndNonPositiveQuantity() {
			Assert.True(_WoodStoneRecipe(false).IsValid());
			Assert.False(_Recipe("Null", false, new CraftableInstance[] { null }).IsValid());
			Assert.False(_Recipe("NullType", false, _Instances(m_Wood, 1, null, 1)).IsValid());
			// A quantity of 0 makes the recipe invalid.
			Assert.False(_Recipe("Zero", false, _Instances(m_Wood, 0)).IsValid());
		}
	}
}
