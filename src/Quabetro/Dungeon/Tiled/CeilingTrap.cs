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
			// The Id is 1-based within Count-1 and clamped at 0, the same rule as Barrel.
			int index = Mathf.Max(0, (this as IVariant).GetOrRandom(palette.CeilingTrap.Count - 1) - 1);
			return (palette.CeilingTrap[index], string.Empty);
		}
	}
}
