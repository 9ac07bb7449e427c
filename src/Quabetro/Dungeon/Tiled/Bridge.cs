/*
 * Map object for a bridge, using the palette's bridge prefab without an addressable path.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Bridge : Object
	{
		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (Prefab: palette.Bridge, Path: string.Empty);
		}
	}
}
