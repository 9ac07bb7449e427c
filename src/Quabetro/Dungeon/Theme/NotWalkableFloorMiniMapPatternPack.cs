/*
 * Serializable wrapper around the list of minimap patterns for unwalkable floor tiles.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// 歩けない床のパターン群
    /// ミニマップ情報
    /// </summary>
    [System.Serializable]
    public struct NotWalkableFloorMiniMapPatternPack
    {
        public List<MiniMapPattern> Pattern;
    }
}
