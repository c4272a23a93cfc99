using UnityEngine;
using System.Collections.Generic;

namespace BrivaRo.Crafting
{
	/// <summary>
	/// Inventory counts, pending crafts and crafted-before flags all live in player prefs through
	/// the adaptor. Init must run before any inventory or crafting call, which otherwise throws.
	/// </summary>
	public abstract class CraftingManager : MonoBehaviour
	{
		/// <summary>
		/// Prefix for any calls to PlayerPrefs using this crafting system - can be used in conjunction with track player prefs asset to print these out neatly
		/// </summary>
		public const string PREFS_PREFIX = "Crafting_"; 
		/// <summary>
		/// Key for pending list in playerprefs
		/// </summary>
		public const string PENDING_KEY = PREFS_PREFIX + "PendingCraftables";
		[SerializeField]
		protected RecipeBook m_RecipeBook;
		/// <summary>
		/// How many pending crafts can be active at once? Use 0 for infinite
		/// </summary>
		[SerializeField]
		private int m_MaxConcurrentCrafts;
		/// <summary>
		/// Do items craft immediately regardless, or do they respect the cap too? Only applicable if pending crafts are active
		/// </summary>
		[SerializeField]
		private bool m_CapRestrictsImmediateCraft;

		/// <summary>
		/// Called when inventory modified (add or remove)
		/// </summary>
		private event System.Action m_OnInventoryModified;
		/// <summary>
		/// Called only when inventory added too
		/// </summary>
		private event InventoryModificationDelegate m_OnInventoryAdded;
		/// <summary>
		/// Called only when inventory removed from
		/// </summary>
		private event InventoryModificationDelegate m_OnInventoryRemoved;

		/// <summary>
		/// Called when inventory modified (add or remove)
		/// </summary>
		public event System.Action OnInventoryModified
		{
			// Removing before adding keeps each handler subscribed at most once, so subscribing
			// twice still gives one call per change.
			add { m_OnInventoryModified -= value; m_OnInventoryModified += value; }
			remove { m_OnInventoryModified -= value; }
		}
		/// <summary>
		/// Called only when inventory added too
		/// </summary>
		public event InventoryModificationDelegate OnInventoryAdded
		{
			// Same remove-then-add rule: one subscription per handler.
			add { m_OnInventoryAdded -= value; m_OnInventoryAdded += value; }
			remove { m_OnInventoryAdded -= value; }
		}
		/// <summary>
		/// Called only when inventory removed from
		/// </summary>
		public event InventoryModificationDelegate OnInventoryRemoved
		{
			// Same remove-then-add rule: one subscription per handler.
			add { m_OnInventoryRemoved -= value; m_OnInventoryRemoved += value; }
			remove { m_OnInventoryRemoved -= value; }
		}
		
		/// <summary>
		/// Delegate supplied to fetch epoch seconds if pending crafts are used
		/// </summary>
		/// <returns><c>long</c> epoch seconds.</returns>
		public delegate long EpochSecondsDelegate();
		/// <summary>
		/// Delegate passed to events that fire when inventory is modified
		/// </summary>
		/// <param name="lCraftable">L craftable.</param>
		/// <param name="lQuantityChange">L quantity change.</param>
		public delegate void InventoryModificationDelegate(Craftable lCraftable, int lQuantityChange);

		/// <summary>
		/// Gets the player prefs adaptor being used.
		/// </summary>
		/// <value>The player prefs adaptor.</value>
		public IPlayerPrefsAdaptor PlayerPrefsAdaptor
		{
			get { return m_PlayerPrefs; }
		}

		/// <summary>
		/// Gets list of pending crafts (disappears once crafted when crafted, so umm, pending!)
		/// </summary>
		/// <value>The pending list.</value>
		public List<PendingCraftable> PendingCraftables
		{
			// Returns the live list, not a copy.
			get { return m_PendingCraftables; }
		}

		/// <summary>
		/// Gets the recipes the manager is using.
		/// </summary>
		/// <value>The recipes.</value>
		public RecipeBook Recipes
		{
			get { return m_RecipeBook; }
		}

		/// <summary>
		/// No point having the array of all possible craftables in the asset? CraftManager has this automatically.
		/// </summary>
		/// <value>All craftables.</value>
		public Craftable[] AllCraftables
		{
			get { return m_AllCraftableTypes; }
		}

		/// <summary>
		/// A subset of the craftables that are only used as ingredients in recipies (i.e. useful for enemy drops)
		/// </summary>
		/// <value>All ingredients.</value>
		public Craftable[] AllIngredients
		{
			get { return m_AllIngredients; }
		}

		/// <summary>
		/// A subset of the craftables that are only used as rewards (i.e. useful to make rare items in the shop page)
		/// </summary>
		/// <value>All rewards.</value>
		public Craftable[] AllRewards
		{
			get { return m_AllRewards; }
		}

		// make all awake function virtual so child classes can also make use of it
		public virtual void Awake() {
			// Throws on an ambiguous book, so Awake stops here and none of the lists below are
			// built.
			_CheckForDuplicates();
			// Works on a copy so runtime changes such as Unhide don't write back into the recipe
			// book asset.
			m_RecipeBook = Instantiate(m_RecipeBook);
			// generate list of craftables for convenience
			if(m_RecipeBook != null) {
				// populate all the lists - first populate the "all" list, then the two sub lists by checking against the all list
				List<Craftable> lAll = new List<Craftable>();
				List<Craftable> lIngredients = new List<Craftable>();
				List<Craftable> lRewards = new List<Craftable>();
				// A type is listed once, under whichever role first met it in recipe order. If
				// recipe 0 rewards X and recipe 1 uses X as an ingredient, X lands in AllRewards
				// only.
				for(int r = 0; r < m_RecipeBook.Count; r++) {
					for(int i = 0; i < m_RecipeBook[r].Ingredients.Length; i++) {
						if(!lAll.Contains(m_RecipeBook[r].Ingredients[i].Type)) {
							lAll.Add(m_RecipeBook[r].Ingredients[i].Type);
							lIngredients.Add(m_RecipeBook[r].Ingredients[i].Type);
						}
					}
					for(int i = 0; i < m_RecipeBook[r].Rewards.Length; i++) {
						if(!lAll.Contains(m_RecipeBook[r].Rewards[i].Type)) {
							lAll.Add(m_RecipeBook[r].Rewards[i].Type);
							lRewards.Add(m_RecipeBook[r].Rewards[i].Type);
						}
					}

					// Invalid recipes are only logged; they stay in the book and their types are
					// still listed.
					if(!m_RecipeBook[r].IsValid()) {
						Debug.LogError("Invalid recipe detected: " + m_RecipeBook[r].Identifier);
					}
				}
				m_AllCraftableTypes = lAll.ToArray();
				m_AllIngredients = lIngredients.ToArray();
				m_AllRewards = lRewards.ToArray();
			}
		}

		/// <summary>
		/// Checks if there are any duplicate ingredient lists in the recipe book
		/// </summary>
		private void _CheckForDuplicates() {
			// Checks every ordered pair, so each pair is tested both ways. Any match count above 0
			// counts as ambiguous, and the first one found throws.
			for(int t1 = 0; t1 < m_RecipeBook.Count; t1++) {
				for(int t2 = 0; t2 < m_RecipeBook.Count; t2++) {
					if(t1 == t2)
						continue;

					if(m_RecipeBook[t1].MatchesIngredients(m_RecipeBook[t2].Ingredients) > 0) {
						throw new System.Exception(string.Format("Duplicate Recipe: Detected ambiguous ingredient list between recipes {0} and {1}", m_RecipeBook[t1].Identifier, m_RecipeBook[t2].Identifier));
					}
				}
			}
		}

		/// <summary>
		/// Init this crafting manager, allowing it to know what it should use as epoch delegates, and how it should read and write from/to player preferences
		/// </summary>
		/// <param name="lPrefsAdaptor">L prefs adaptor.</param>
		/// <param name="lEpochDelegate">L epoch delegate.</param>
		public void Init(IPlayerPrefsAdaptor lPrefsAdaptor, EpochSecondsDelegate lEpochDelegate) {
			m_EpochDelegate = lEpochDelegate;
			m_PlayerPrefs = lPrefsAdaptor;
			// Every inventory and crafting method repeats this check and throws until Init has
			// succeeded.
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("lPrefsAdaptor and lEpochDelegate cannot be null.");
			}
			ReloadPendingCraftables();
			// Restores the unhidden state of recipes crafted in earlier sessions from their
			// crafted-before flags.
			for(int r = 0; r < m_RecipeBook.Count; r++) {
				bool lHaveCached = m_PlayerPrefs.GetBool(GetPreviouslyCraftedPrefsKey(m_RecipeBook[r]), false);
				if(lHaveCached) {
					m_RecipeBook[r].Unhide();
				}
			}
		}

		/// <summary>
		/// Attempt to craft a recipe - delegates to overloads with more capabilities if required
		/// </summary>
		/// <returns><c>true</c>, if craft was accepted, <c>false</c> otherwise.</returns>
		/// <param name="lIngredients">L ingredients.</param>
		public virtual bool AttemptCraft(Craftable[] lIngredients)
		{
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			// Each lookup starts at the full inventory count for its type, so the craft may use
			// everything held.
			CraftableInstance[] lLookup = new CraftableInstance[lIngredients.Length];
			for (int t1 = 0; t1 < lIngredients.Length; t1++) {
				lLookup[t1] = GetCraftableInstanceFromInventory(lIngredients[t1]);
			}
			return AttemptCraft(lLookup);
		}

		/// <summary>
		/// Attempt to craft a recipe - delegates to overloads with more capabilities if required
		/// </summary>
		/// <returns><c>true</c>, if craft was accepted, <c>false</c> otherwise.</returns>
		/// <param name="lIngredients">L ingredients.</param>
		public virtual bool AttemptCraft(CraftableInstance[] lIngredients)
		{
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			// cap the ingredients at what the user has!
			for (int t1 = 0; t1 < lIngredients.Length; t1++) {
				// make sure the quantity in the lookup list is capped at our item count! i.e. attempting to craft from
				// spent ingredients - we will treat as though 0 were passed in for that item.
				// NOTE: we use the inefficient get seperately as we know we have enough items in the ingredients list to store this info.
				lIngredients[t1].Quantity = Mathf.Min(lIngredients[t1].Quantity, GetCraftableInventoryCount(lIngredients[t1].Type));
			}
			// The quantities above are overwritten in the caller's array, so callers see them
			// capped. E.g. asking for 5 of a type held 3 times matches as 3.
			RecipeBook.RecipeLookupResult lResult = m_RecipeBook.FindRecipeMatch(lIngredients);
			if(lResult == null || lResult.Recipe == null) {
				return false; // no recipe found
			}
			// put our items on hold and queue them up for collection in N seconds, or just give them to the player!
			for(int t1 = 0; t1 < lResult.Quantity; t1++) {
				// The cap applies to timed recipes, and to instant ones only when
				// m_CapRestrictsImmediateCraft is set; a cap of 0 means no limit. Each of the
				// lResult.Quantity crafts is checked before its ingredients are taken.
				if(lResult.Recipe.CraftingTimeSeconds > 0 || m_CapRestrictsImmediateCraft) {
					// see if we've reached our max cap
					if(m_MaxConcurrentCrafts > 0 && m_PendingCraftables != null && m_PendingCraftables.Count >= m_MaxConcurrentCrafts) {
						return false;
					}
				}

				// Ingredients leave the inventory now even for timed crafts; rewards arrive only
				// when the pending craft is collected.
				TakeIngredientsFromInventory(lResult.Recipe);
					
				// add a queued craft - means our ingredients are still spent until they crafted!
				if(lResult.Recipe.CraftingTimeSeconds <= 0) {
					GiveRecipeRewards(lResult.Recipe);
				} else {
					_QueuePendingCraft(lResult.Recipe, lIngredients);
				}
			}
			// Called once with the total quantity, after every craft in the loop.
			OnCraftSuccess(lResult.Recipe, lResult.Quantity);
			return true;
		}

		/// <summary>
		/// Called on craft success. Can override to add extra overridable functionality. Default behaviour - sets as not hidden, and updates prefs for recipe no longer hidden
		/// </summary>
		public virtual void OnCraftSuccess(CraftingRecipe lRecipe, int Quantity) {
			lRecipe.Unhide();
			// The flag outlives the session; Init reads it back to unhide the recipe.
			m_PlayerPrefs.SetBool(GetPreviouslyCraftedPrefsKey(lRecipe), true);
		}

		/// <summary>
		/// Has crafted a recipe before given its own reference
		/// </summary>
		/// <returns><c>true</c>, if crafted recipe before was hassed, <c>false</c> otherwise.</returns>
		/// <param name="lRecipe">L recipe.</param>
		public bool HasCraftedRecipe(CraftingRecipe lRecipe)
		{
			return HasCraftedRecipe(lRecipe.Identifier);
		}

		/// <summary>
		/// Has crafted a recipe before given a name to look it up in our pool of loaded recipes
		/// </summary>
		/// <returns><c>true</c>, if crafted recipe before was hassed, <c>false</c> otherwise.</returns>
		/// <param name="lRecipeName">L recipe name.</param>
		public bool HasCraftedRecipe(string lRecipeName) {
			RecipeBook.RecipeLookupResult lResult = Recipes.FindRecipeByName(lRecipeName);
			if(lResult == null || lResult.Recipe == null) {
				return false;
			}
			// Unknown names return false without reading prefs.
			return m_PlayerPrefs.GetBool(GetPreviouslyCraftedPrefsKey(lResult.Recipe), false);
		}

		/// <summary>
		/// Helper function to find a craftable (ingredient / reward) by name from AllCraftables list
		/// </summary>
		/// <returns>The craftable by name, or null.</returns>
		/// <param name="lName">L name.</param>
		public Craftable FindCraftable(string lName) {
			return _FindCraftable(AllCraftables, lName);
		}

		/// <summary>
		/// Helper function to find an ingredient by name
		/// </summary>
		/// <returns>The ingredient by name, or null.</returns>
		/// <param name="lName">L name.</param>
		public Craftable FindIngredient(string lName) {
			return _FindCraftable(AllIngredients, lName);
		}

		/// <summary>
		/// Find a reward by name, or null if not found
		/// </summary>
		/// <returns>The reward by name, or null.</returns>
		/// <param name="lName">L name.</param>
		public Craftable FindReward(string lName) {
			return _FindCraftable(AllRewards, lName);
		}

		/// <summary>
		/// Helper search a source list of craftables for a matching by name one, or null if one not found
		/// </summary>
		/// <returns>The craftable.</returns>
		/// <param name="lSource">L source.</param>
		/// <param name="lName">L name.</param>
		private Craftable _FindCraftable(Craftable[] lSource, string lName) {
			for(int t1 = 0; t1 < lSource.Length; t1++) {
				// Exact, case-sensitive match; the first hit wins, null when nothing matches.
				if(lSource[t1].Identifier.Equals(lName))
					return lSource[t1];
			}
			return null;
		}

		/// <summary>
		/// Gets a craftable instance of an item that matches the instance type, but with the current quantity the player has in the inventory.
		/// User is free to edit the quantity once this is fetched, so it is copied. This is the safest way to safely get a copy (can be modified and passed into attempt craft)
		/// </summary>
		/// <returns>The craftable instance from inventory.</returns>
		/// <param name="lType">L type.</param>
		public virtual CraftableInstance GetCraftableInstanceFromInventory(Craftable lType)
		{
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			// A new instance each call, so changing its Quantity leaves the stored count alone.
			return new CraftableInstance(lType, GetCraftableInventoryCount(lType), false);
		}

		/// <summary>
		/// Gets the craftable inventory count by loading from player prefs directly - fairly light weight
		/// </summary>
		/// <returns>The craftable inventory count.</returns>
		/// <param name="lType">L type.</param>
		public virtual int GetCraftableInventoryCount(Craftable lType)
		{
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			string lKey = GetCraftablePrefsKey(lType);
			return m_PlayerPrefs.GetInt(lKey, 0);
		}

		/// <summary>
		/// Adds to craftable inventory of player
		/// </summary>
		/// <param name="lType">L type.</param>
		/// <param name="lCount">L count.</param>
		public virtual void AddCraftableInventory(Craftable lType, int lCount) {
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			string lKey = GetCraftablePrefsKey(lType);
			int lExisting = m_PlayerPrefs.GetInt(lKey, 0);
			// Stored counts never go below 0.
			m_PlayerPrefs.SetInt(lKey, Mathf.Max(0, lExisting + lCount));
			if(m_OnInventoryModified != null)
				m_OnInventoryModified();
			if(m_OnInventoryAdded != null)
				m_OnInventoryAdded(lType, lCount);
		}

		/// <summary>
		/// Removes from craftable inventory of player
		/// </summary>
		/// <param name="lType">L type.</param>
		/// <param name="lCount">L count.</param>
		public virtual void RemoveCraftableInventory(Craftable lType, int lCount) {
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			string lKey = GetCraftablePrefsKey(lType);
			int lExisting = m_PlayerPrefs.GetInt(lKey, 0);
			// Clamped at 0: removing 5 from a count of 2 stores 0, while the handlers below still
			// receive 5.
			m_PlayerPrefs.SetInt(lKey, Mathf.Max(0, lExisting - lCount));
			if(m_OnInventoryModified != null)
				m_OnInventoryModified();
			if(m_OnInventoryRemoved != null)
				m_OnInventoryRemoved(lType, lCount);
		}

		/// <summary>
		/// Gets the pending time remaining for pending craft objects.
		/// </summary>
		/// <returns>The pending time remaining.</returns>
		/// <param name="lPending">L pending.</param>
		public System.TimeSpan GetPendingTimeRemaining(PendingCraftable lPending) {
			if(m_EpochDelegate == null)
				throw new System.NullReferenceException("EpochDelegate must be provided via the Init function before time related methods can be called on the CraftingManager.");

			// The stored timestamp holds the delegate value plus seconds times 1000, and the
			// difference here is read as milliseconds. Past-due crafts give a negative span.
			return new System.TimeSpan(0, 0, 0, 0, (int) (lPending.CompletesTimeStamp - m_EpochDelegate()));
		}

		/// <summary>
		/// Completes a pending object immediately
		/// </summary>
		/// <param name="lPending">L pending.</param>
		public virtual void CompletePendingTime(PendingCraftable lPending) {
			// A timestamp of 0 is due at any non-negative epoch, so the next
			// CollectPendingCraftables hands it out.
			lPending.CompletesTimeStamp = 0;
			// The whole list is reserialized so prefs match the in-memory list after every change.
			m_PlayerPrefs.SetString(PENDING_KEY, MiniJSON.Json.Serialize(m_PendingCraftables));
		}

		/// <summary>
		/// Gets the crafting list player prefs key for a given item including the list prefix.
		/// </summary>
		/// <returns>The craftable prefs key.</returns>
		/// <param name="lCraftable">L craftable.</param>
		public string GetCraftablePrefsKey(Craftable lCraftable) {
			// Renaming an Identifier orphans its saved count: "Wood" is stored under
			// "Crafting_Wood".
			return PREFS_PREFIX + lCraftable.Identifier;
		}

		/// <summary>
		/// Gets the key in player prefs for whether a recipe has been crafted before or not
		/// </summary>
		/// <returns>The previously crafted prefs key.</returns>
		/// <param name="lRecipe">L recipe.</param>
		public string GetPreviouslyCraftedPrefsKey(CraftingRecipe lRecipe) {
			// E.g. recipe "Axe" is flagged under "Crafting_RecipeCrafted_Axe".
			return PREFS_PREFIX + "RecipeCrafted_" + lRecipe.Identifier;
		}

		/// <summary>
		/// If a lPending gets cancelled, we refund the ingredients and let the user try again... only refunds up to max ingredients of course, which is all that should 
		/// be deducted at the point of pending. Items aren't awarded for pending items that are cancelled.
		/// </summary>
		/// <param name="lPending">L pending.</param>
		public void CancelPendingCraftable(PendingCraftable lPending) {
			Debug.LogWarning("Warning cancelation of pending craftable will result in refund of ingredients, and will not give reward items.");
			// Refunds the recipe's full ingredient quantities, not the amounts stored on the
			// pending entry. If the name no longer resolves, nothing is refunded but the entry is
			// still removed.
			RecipeBook.RecipeLookupResult lResult = Recipes.FindRecipeByName(lPending.RecipeName);
			if(lResult != null && lResult.Recipe != null) {
				for(int t1 = 0; t1 < lResult.Recipe.Ingredients.Length; t1++) {
					AddCraftableInventory(lResult.Recipe.Ingredients[t1].Type, lResult.Recipe.Ingredients[t1].Quantity);
				}
			}
			m_PendingCraftables.Remove(lPending);
			m_PlayerPrefs.SetString(PENDING_KEY, MiniJSON.Json.Serialize(m_PendingCraftables));
		}

		/// <summary>
		/// Collects all pending craftables that have met the time needed to complete
		/// </summary>
		public virtual void CollectPendingCraftables() {
			// Every entry is compared against this single reading.
			long lEpochTime = m_EpochDelegate();
			// Iterates a copy because collecting removes entries from m_PendingCraftables.
			List<PendingCraftable> lPendingCopy = new List<PendingCraftable>(m_PendingCraftables);
			for (int t1 = 0; t1 < lPendingCopy.Count; t1++) {
				if(lPendingCopy[t1].CompletesTimeStamp <= lEpochTime) {
					CollectPendingCraftable(lPendingCopy[t1]);
				}
			}
		}

		/// <summary>
		/// Collects a pending craftable and gives the recipes rewards to the player inventory
		/// </summary>
		/// <param name="lPending">L pending.</param>
		public virtual void CollectPendingCraftable(PendingCraftable lPending) {
			GiveRecipeRewards(m_RecipeBook.FindRecipeByName(lPending.RecipeName).Recipe);
			m_PendingCraftables.Remove(lPending);
			m_PlayerPrefs.SetString(PENDING_KEY, MiniJSON.Json.Serialize(m_PendingCraftables));
		}

		/// <summary>
		/// Reloads our cached copy of pending crafts from player prefs
		/// </summary>
		public void ReloadPendingCraftables() {
			// Replaces the list object, so references taken earlier from PendingCraftables no
			// longer track it.
			m_PendingCraftables = _GetPendingList();
		}

		/// <summary>
		/// Take ingredients from inventory, as long as we have enough of them.
		/// </summary>
		/// <param name="lRecipe">L recipe.</param>
		protected void TakeIngredientsFromInventory(CraftingRecipe lRecipe) {
			for(int t1 = 0; t1 < lRecipe.Ingredients.Length; t1++) {
				RemoveCraftableInventory(lRecipe.Ingredients[t1].Type, lRecipe.Ingredients[t1].Quantity);
			}
		}

		/// <summary>
		/// Gives the recipe rewards to the players inventory
		/// </summary>
		/// <param name="lRecipe">L recipe.</param>
		protected void GiveRecipeRewards(CraftingRecipe lRecipe) {
			for(int t1 = 0; t1 < lRecipe.Rewards.Length; t1++) {
				AddCraftableInventory(lRecipe.Rewards[t1].Type, lRecipe.Rewards[t1].Quantity);
			}
		}

		/// <summary>
		/// Queue up some items that we will collect later - ingredients are still used, but
		/// </summary>
		/// <param name="lRecipe">L recipe.</param>
		private void _QueuePendingCraft(CraftingRecipe lRecipe, CraftableInstance[] lIngredients)
		{
			if(m_PlayerPrefs == null || m_EpochDelegate == null) {
				throw new System.NullReferenceException("Must call Init with valid values before you can use the crafting system.");
			}
			PendingCraftable lPending = new PendingCraftable();
			lPending.RecipeName = lRecipe.Identifier;
			// E.g. a 30 second recipe queued at delegate value 1000 completes at 31000.
			lPending.CompletesTimeStamp = m_EpochDelegate() + lRecipe.CraftingTimeSeconds * 1000;
			lPending.Ingredients = new List<PendingCraftableInstance>();
			for(int t1 = 0; t1 < lIngredients.Length; t1++)
				lPending.Ingredients.Add(new PendingCraftableInstance(){CraftableName =  lIngredients[t1].Type.Identifier, Quantity = lIngredients[t1].Quantity});
			m_PendingCraftables.Add(lPending);
			// Kept sorted earliest-first after each add.
			m_PendingCraftables.Sort(delegate(PendingCraftable a, PendingCraftable b) {
				// earliest times come first
				return a.CompletesTimeStamp.CompareTo(b.CompletesTimeStamp);
			});
			m_PlayerPrefs.SetString(PENDING_KEY, MiniJSON.Json.Serialize(m_PendingCraftables));

			Debug.Log(string.Format("Added pending craftable with completion timestamp of {0}, total pending craftables now {1}", lPending.CompletesTimeStamp, m_PendingCraftables.Count));
		}

		/// <summary>
		/// Gets the list of all pending crafts to be completed
		/// </summary>
		/// <returns>The pending list.</returns>
		private List<PendingCraftable> _GetPendingList()
		{
			List<PendingCraftable> lPendingList = new List<PendingCraftable>();
			string lJsonPending = m_PlayerPrefs.GetString(PENDING_KEY, "");
			// A missing or empty key yields an empty list; entries that fail to deserialize are
			// skipped.
			if(!string.IsNullOrEmpty(lJsonPending)) {
				List< object> lObjList = MiniJSON.Json.Deserialize(lJsonPending) as List<object>;
				if(lObjList != null) {
					for(int t1 = 0; t1 < lObjList.Count; t1++) {
						PendingCraftable lDeserialized = PendingCraftable.Deserialize(lObjList[t1]);
						if(lDeserialized != null) {
							lPendingList.Add(lDeserialized);
						}
					}
				}
			}
			// re-sort in case anything reloaded in a different order.
			lPendingList.Sort(delegate(PendingCraftable a, PendingCraftable b) {
				// earliest times come first
				return a.CompletesTimeStamp.CompareTo(b.CompletesTimeStamp);
			});
			Debug.Log(string.Format("{0} PendingCraftables loaded into list.", lPendingList.Count));
			return lPendingList;
		}
		/// <summary>
		/// All craftables in the recipe book
		/// </summary>
		/// <returns>The all craftables.</returns>
		private Craftable[] m_AllCraftableTypes;
		/// <summary>
		/// All ingredients in the recipe book
		/// </summary>
		/// <returns>The all ingredients.</returns>
		private Craftable[] m_AllIngredients;
		/// <summary>
		/// All rewards in the recipe book
		/// </summary>
		/// <returns>The all rewards.</returns>
		private Craftable[] m_AllRewards;
		/// <summary>
		/// The m_ player prefs.
		/// </summary>
		private IPlayerPrefsAdaptor m_PlayerPrefs;
		/// <summary>
		/// The m_ epoch delegate.
		/// </summary>
		private EpochSecondsDelegate m_EpochDelegate;
		private List<PendingCraftable> m_PendingCraftables;
	}
}
