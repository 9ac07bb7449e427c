/*
 * Picks the prefab from palette.MetalStatues through GetOrRandom with this variant's Id, with an
 * empty addressable path.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class MetalStatues : Object, IVariant
	{
		int IVariant.Id { get; set; }
		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (((IVariant)this).GetOrRandom(palette.MetalStatues), string.Empty);
		}
	}

}
