/*
 * Gate picks its palette prefab by Length, accepting 2, 4, 6 or 8 and throwing for any other
 * length with a message holding its name, tile type and position. Through IMappable it reports
 * height 0 for lengths under 6, and 1 otherwise.
 */
using System;
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled
{
	public class Gate : Door, IMappable
	{
		#region プロパティ
		#region 権限
		int IMappable.Height => (Length < 6) ? 0 : 1;
		#endregion
		#endregion

		//------------------------------------------------------------
		#region メソッド
		#region 公開メソッド
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return Length switch
			{
				2 => (palette.Gate2m, null),
				4 => (palette.Gate4m, null),
				6 => (palette.Gate6m, null),
				8 => (palette.Gate8m, null),
				_ => throw new Exception(Game.Marker.D($"[{Name}] {Length}m の{(TileTypes)Gid}はありません{OriginalPosition}.\n{this}").Text)
			};
		}
		#endregion
		#endregion
	}
}
