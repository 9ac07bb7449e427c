/*
 * Resolves to the palette's single MattePaint prefab, with no variant and no addressable path.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class MattePaint : Object
	{
		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (palette.MattePaint, string.Empty);
		}
	}

}
