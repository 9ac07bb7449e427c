using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using PatternDownPartData = Quabetro.Dungeon.Theme.DownPartData<UnityEngine.GameObject>;
using PatternWallData = Quabetro.Dungeon.Theme.WallData<UnityEngine.GameObject>;
using PatternPillarData = Quabetro.Dungeon.Theme.PillarData<UnityEngine.GameObject>;

namespace Quabetro.Dungeon.Theme {
     /// <summary>
     /// 壁に焚火がついているタイプに使われる壁パターン群
     /// </summary>
    [Serializable]
    public struct WallWithTorchPatternPack
    {
        /// <summary>
        /// 地形パーツ群の構造体
        /// </summary>
        [Header("構造体")]
        public GameObject Container;
        /// <summary>
        /// 柱
        /// </summary>
        [Header("柱（松明付きかも）")]
        public List<PatternPillarData> Pillar;
        /// <summary>
        /// 下部分の情報
        /// </summary>
        [Header("下のパーツ")]
        public List<PatternDownPartData> DownPart;
        /// <summary>
        /// 左右部分情報
        /// </summary>
        [Header("左右の壁")]
        public List<PatternWallData> Wall;
    }
}
