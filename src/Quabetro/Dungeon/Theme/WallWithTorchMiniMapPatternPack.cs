using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using DownPartData = Quabetro.Dungeon.Theme.DownPartData<string>;
using WallData = Quabetro.Dungeon.Theme.WallData<string>;
using PillarData = Quabetro.Dungeon.Theme.PillarData<string>;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// パターン情報（ミニマップ用）
    /// </summary>
    [System.Serializable]
    public struct WallWithTorchMiniMapPatternPack
    {
        /// <summary>
        /// 柱
        /// </summary>
        [Header("柱（松明付きかも）")]
        public List<PillarData> Pillar;
        /// <summary>
        /// 下部分
        /// </summary>
        [Header("下のパーツ")]
        public List<DownPartData> DownPart;
        /// <summary>
        /// 左右部品
        /// </summary>
        [Header("左右の壁")]
        public List<WallData> Wall;
    }
}
