/*
 * Map object for a climbable prop: a variant from palette.ClimbableObject that also carries a list
 * of bool switches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class ClimbableObject : Object, IVariant, IVariable, IParser
	{
		int IVariant.Id { get; set; }
		List<bool> IVariable.Switches { get; } = new List<bool>();

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return ((this as IVariant).GetOrRandom(palette.ClimbableObject), string.Empty);
		}
	}
}
