/*
 * Checks RecipeBook lookups over a small book: by index, by name (a missing, empty or null name
 * gives null), by ingredient instances (returning the recipe and its multiple) and by ingredient
 * types, then GetRandomRecipe on a full and an empty book.
 */
using Xunit;

namespace BrivaRo.Crafting.Tests
{
	public class RecipeBookTests : CraftingTestBase
	{
		[Fact]
		public void FindRecipe_ByNameAndByIngredients() {
			CraftingRecipe lPlank = _PlankRecipe();
			CraftingRecipe lAxe = _AxeRecipe(0);
			RecipeBook lBook = _Book(lPlank, lAxe);
			Assert.Equal(2, lBook.Count);
			Assert.Same(lAxe, lBook[1]);

			Assert.Same(lAxe, lBook.FindRecipeByName("Axe").Recipe);
			Assert.Null(lBook.FindRecipeByName("Sword"));
			Assert.Null(lBook.FindRecipeByName(""));
			Assert.Null(lBook.FindRecipeByName(null));

			RecipeBook.RecipeLookupResult lMatch = lBook.FindRecipeMatch(new CraftableInstance[] { new CraftableInstance(m_Wood, 5) });
			Assert.Same(lPlank, lMatch.Recipe);
			// Wood 5 over Plank's Wood 2 gives 2.
			Assert.Equal(2, lMatch.Quantity);
			Assert.Null(lBook.FindRecipeMatch(new CraftableInstance[] { new CraftableInstance(m_Wood, 1) }));

			Assert.Equal(new[] { lAxe }, lBook.FindAllWithIngredients(new CraftableInstance[] { new CraftableInstance(m_Stone) }));
			// Neither recipe uses both Wood and Stone, so nothing is returned.
			Assert.Empty(lBook.FindAllWithIngredients(new CraftableInstance[] { new CraftableInstance(m_Wood), new CraftableInstance(m_Stone) }));
		}

		[Fact]
		public void GetRandomRecipe_FromTheBookOrNullWhenEmpty() {
			CraftingRecipe lPlank = _PlankRecipe();
			Assert.Same(lPlank, _Book(lPlank).GetRandomRecipe());
			Assert.Null(_Book().GetRandomRecipe());
		}
	}
}
