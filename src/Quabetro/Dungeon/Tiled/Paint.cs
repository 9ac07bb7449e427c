/*
 * Picks the prefab from palette.Paints through GetOrRandom with this variant's Id, with no
 * addressable path.
 */
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
	public class Paint : Object, IVariant, IRoomGroup, IThemeMaker
	{
		int IVariant.Id { get; set; }

		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (((IVariant)this).GetOrRandom(palette.Paints), string.Empty);
		}
	}

}
