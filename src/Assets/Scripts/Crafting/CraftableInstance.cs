/*
 * Pairs a craftable type with a quantity and hidden flag for recipe ingredients, rewards and
 * inventory counts.
 */
using System;
using UnityEngine;

namespace BrivaRo.Crafting
{
	[Serializable]
	public class CraftableInstance
	{
		public Craftable Type;
		public int Quantity;
		public bool Hidden;

		public CraftableInstance() { }
		
		public CraftableInstance(Craftable lType, int lCount = 0, bool lHidden = false)
		{
			Type = lType;
			Quantity = lCount;
			Hidden = lHidden;
		}
	}
}
