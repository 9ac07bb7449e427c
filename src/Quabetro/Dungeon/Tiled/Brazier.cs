/*
 * Map object for a brazier variant whose lit state decides which of the prefab's two
 * ActiveController groups is shown.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Brazier : Object, IVariant
	{
		int IVariant.Id { get; set; }
		public bool IsLightOn { get; set; } = false;

		public override void Setup(GameObject g)
		{
			var comp = g.GetComponent<ActiveController>();
			// Prefabs without an ActiveController keep their default look. Lit shows group A only,
			// and unlit shows group B only.
			if (comp == null) return;

			if (IsLightOn)
			{
				comp.SetActiveGroupA(true);
				comp.SetActiveGroupB(false);
			}
			else
			{
				comp.SetActiveGroupA(false);
				comp.SetActiveGroupB(true);
			}
		}

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (Prefab: (this as IVariant)?.GetOrRandom(palette.Brazier), Path: string.Empty);
		}
	}
}
