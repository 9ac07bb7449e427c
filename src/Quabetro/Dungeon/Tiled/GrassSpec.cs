/*
 * Chooses a prefab from the palette's GrassSpecs list through IVariant.GetOrRandom, with an empty
 * addressable path. Count starts at 1, and its private setter leaves only this class able to
 * change it.
 */
using System;
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
    public class GrassSpec : Object, IVariant, IMultipleSpec, IRandomPlace, IThemeMaker
    {
        int IVariant.Id { get; set; }

        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (((IVariant)this).GetOrRandom(palette.GrassSpecs), string.Empty);
        }

        /// <summary>
        /// 1,2,4,6 の配置数の割合
        /// </summary>
        public int Count { get; private set; } = 1;
    }
}
