/*
 * Map object for a ceiling trap that belongs to a single group, sits at ceiling height by default,
 * and takes its prefab from palette.CeilingTrap.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class CeilingTrap : Object, IHeight, IVariant, ISingleGroup
	{
		public int SingleGroupId { get; set; } = 0;

		public bool IsNeedUnlockCallingByPlayer { get; set; } = false;
		int IVariant.Id { get; set; }
		public float Height { get; set; } = Layer.CeilingHeight;

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			// The Id is 1-based, the same rule as Barrel.
			return ((this as IVariant).GetOrRandom(palette.CeilingTrap), string.Empty);
		}
	}
}
