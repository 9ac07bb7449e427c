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
            // The variant is treated as starting at 1 and is moved to an index from 0, clamped at
            // 0.
            var v = ((IVariant)this).GetOrRandom(palette.GrassSpecs.Count) - 1;
            var id = Math.Max(0, v);

            return (palette.GrassSpecs[id], string.Empty);
        }

        /// <summary>
        /// 1,2,4,6 の配置数の割合
        /// </summary>
        public int Count { get; private set; } = 1;
    }
}
