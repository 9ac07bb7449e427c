/*
 * Serializable wrapper around the minimap patterns for walkable floor; the alias refers explicitly
 * to the Theme namespace's MiniMapPattern.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using MiniMapPattern = Quabetro.Dungeon.Theme.MiniMapPattern;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// 通常の床のパターン（ミニマップ用）
    /// </summary>
    [System.Serializable]
    public struct WalkableFloorMiniMapPatternPack
    {
        public List<MiniMapPattern> Pattern;
    }
}
