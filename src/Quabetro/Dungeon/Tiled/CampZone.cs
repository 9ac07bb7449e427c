/*
 * Map object for a camp zone, using the palette's single camp zone prefab.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class CampZone : Object
	{
		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (palette.CampZone, string.Empty);
		}
	}
}
