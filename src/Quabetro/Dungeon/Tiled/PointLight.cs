/*
 * Holds point light data (height, intensity, range and colour) and spawns the palette's single
 * PointLight prefab.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class PointLight : Object, ILight, IColor, IHeight
	{
		public float Height { get; set; }
		public int Intensity { get; protected set; }
		public float Range { get; protected set; }
		public Color Color { get; protected set; }
		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (palette.PointLight, string.Empty);
		}
	}
}
