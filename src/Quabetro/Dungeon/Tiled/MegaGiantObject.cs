/*
 * Holds a large room object with a height and single-group settings, whose Id picks a palette
 * prefab by 0-based index.
 */
using UnityEngine;
using System;

namespace Quabetro.Dungeon.Tiled
{
	public class MegaGiantObject : Object, IHeight, ISingleGroup, IVariant, IRoomGroup
	{
		// ==================================================
		// IVariant
		// ==================================================
		int IVariant.Id { get; set; }

		// ==================================================
		// IHeight
		// ==================================================
		public float Height{ get; set; }

		// ==================================================
		// ISingleGroup
		// ==================================================
		public int SingleGroupId{ get; set; }
		public bool IsNeedUnlockCallingByPlayer{ get; set; }

		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			var id = ((IVariant)this).Id;
			// An Id at or past the palette count throws, such as Id 3 with a count of 3; a
			// negative Id passes and is clamped to index 0 below.
			if (!(id < palette.MegaGiantObject.Count))
			{
				throw new Exception(Game.Marker.D($"Id:{id}のオブジェクトはありません.\n{this}").Text);
			}

			var index = Math.Max(0, id);
			var prefab = palette.MegaGiantObject[index];
			return (prefab, string.Empty);
		}
	}

}
