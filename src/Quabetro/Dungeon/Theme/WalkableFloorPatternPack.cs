/*
 * Serializable wrapper around the list of terrain patterns for walkable floor tiles.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// 通常の床のパターン
    /// </summary>
    [System.Serializable]
    public struct WalkableFloorPatternPack
    {
        public List<Pattern> Pattern;
    }
}
