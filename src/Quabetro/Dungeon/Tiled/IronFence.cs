/*
 * Maps Length to the palette's 4 m or 8 m iron fence wall prefab, paired with an empty addressable
 * path. Any other length throws an exception whose message includes FileName and the length.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class IronFence : Structure, IRoomGroup, IMappable
    {
        //=================================================
        // IMappable
        //=================================================
        /// <summary>
        /// Y軸の成長起点
        /// </summary>
        int IMappable.Height { get; }


        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            // A length of 6 throws rather than falling back to a nearby size.
            return Length switch
            {
                4 => (palette.IronFenceWall4m, string.Empty),
                8 => (palette.IronFenceWall8m, string.Empty),
                _ => throw new Exception(Game.Marker.D($"[{FileName}] {Length}m の幅の鉄格子は存在しません\n{this}").Text),
            };
        }

    }
}
