/*
 * A Structure that reports height 0 to IMappable and has only one prefab, WallArch4m with a null
 * string, for Length 4; any other Length throws.
 */
using System;
using Game;
using UnityEngine;


namespace Quabetro.Dungeon.Tiled
{
    public class WallArch : Structure, IMappable
    {
        int IMappable.Height => default;

        public override (GameObject, string) UnityPrefab(Palette palette)
        {
            return Length switch
            {
                4 => (palette.WallArch4m, default),
                _ => throw new Exception($"{Length} m の画廊の壁は存在しません.\n{this}".D().Text)
            };
        }
    }
}
