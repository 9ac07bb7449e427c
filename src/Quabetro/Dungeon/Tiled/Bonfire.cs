/*
 * Map object for a bonfire that uses the palette's single bonfire prefab with no addressable path.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Bonfire : Object
	{
		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (Prefab: palette.Bonfire, Path: string.Empty);
		}
	}
}
