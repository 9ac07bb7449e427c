/*
 * Chooses a prefab from the palette's LandMarks with IVariant.GetOrRandom and an empty addressable
 * path; the variant Id is explicit, so only an IVariant reference can reach it.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
    public class LandMark : Object, IVariant
    {
        int IVariant.Id { get; set; }

        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (((IVariant)this).GetOrRandom(palette.LandMarks), string.Empty);
        }
    }
}
