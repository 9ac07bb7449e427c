using System;
using UnityEngine;
using MiniMapPattern = Quabetro.Dungeon.Theme.MiniMapPattern;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// ミニマップ用の特別な地形パック（ミニマップ用）
    /// </summary>
    [System.Serializable]
    public struct SpecialMiniMapPatternPack
    {
        /// <summary>
        /// Ｔ字路
        /// </summary>
        [Header("T字路")]
        public MiniMapPattern Troad;
        /// <summary>
        /// 十字路
        /// </summary>
        [Header("十字路")]
        [Space(15)]
        public MiniMapPattern Crossroad;
        /// <summary>
        /// 一タイルあたりの壁四角状パターン
        /// </summary>
        [Header("一タイルの壁の角")]
        [Space(15)]
        public MiniMapPattern WallGrid;

    }
}
