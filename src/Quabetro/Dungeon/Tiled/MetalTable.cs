/*
 * Picks the prefab from palette.MetalTables through GetOrRandom with this variant's Id, with an
 * empty addressable path, and also implements IThemeMaker.
 */
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
	public class MetalTable : Object, IVariant, IThemeMaker
	{
		int IVariant.Id { get; set; }

		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (((IVariant)this).GetOrRandom(palette.MetalTables), string.Empty);
		}
	}

}
