/*
 * Returns the palette's Grass prefab together with a fixed addressable path, rather than an empty
 * or null path.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Grass : Object, IRoomGroup
    {
        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (palette.Grass, "Map/Object/1000_Grass");
        }
    }
}
