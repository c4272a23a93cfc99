/*
 * Defines a craftable item type as an asset whose Identifier also forms its saved-inventory key.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BrivaRo.Crafting
{
	[CreateAssetMenu(menuName = Craftable.CREATE_MENU_BASE + "/Basic Craftable")]
	public class Craftable : ScriptableObject {
		public const string CREATE_MENU_BASE = "Crafting";
	
		[FormerlySerializedAs("Name")]
		public string Identifier;
	}
}
