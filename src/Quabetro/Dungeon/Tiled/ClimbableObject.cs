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
			// The range is the full Count, then minus one, clamped at 0.
			var index = System.Math.Max(0, (this as IVariant).GetOrRandom(palette.ClimbableObject.Count) - 1);
			return (palette.ClimbableObject[index], string.Empty);
		}
	}
}
