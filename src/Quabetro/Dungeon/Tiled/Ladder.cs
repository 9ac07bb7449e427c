/*
 * Picks a Ladder prefab from the palette through IVariant.GetOrRandom, keeping the variant Id in
 * an explicit interface property, and returns a null addressable path rather than an empty string.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
    public class Ladder : Object, IVariant
    {

        int IVariant.Id { get; set; }

        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (((IVariant)this).GetOrRandom(palette.Ladder), null);
        }
    }

}
