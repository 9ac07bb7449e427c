/*
 * Map object for a carpet whose prefab is a variant from palette.Carpets, chosen by Id.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Carpet : Object, IVariant
	{
		int IVariant.Id { get; set; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (Prefab: (this as IVariant).GetOrRandom(palette.Carpets), Path: string.Empty);
		}
	}
}
