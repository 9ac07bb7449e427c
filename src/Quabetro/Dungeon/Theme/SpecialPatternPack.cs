using System;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// 特別な地形パック
    /// </summary>
    [System.Serializable]
    public struct SpecialPatternPack
    {
        /// <summary>
        /// Ｔ字路
        /// </summary>
        [Header("T字路")]
        public Pattern Troad;
        /// <summary>
        /// 交差点
        /// </summary>
        [Header("十字路")]
        [Space(15)]
        public Pattern Crossroad;
        /// <summary>
        /// タイル1枚の壁の角
        /// </summary>
        [Header("一タイルの壁の角")]
        [Space(15)]
        public Pattern WallGrid;
    }
}
