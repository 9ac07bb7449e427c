/*
 * Returns the palette's single JumpRamp prefab with an empty addressable path; it has no variants
 * or setup of its own.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class JumpRamp : Object
    {
        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (palette.JumpRamp, string.Empty);
        }
    }
}
