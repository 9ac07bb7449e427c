/*
 * Serializable wrapper around the list of terrain patterns for unwalkable floor.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// 歩けない床のパターン群
    /// </summary>
    [System.Serializable]
    public struct NotWalkableFloorPatternPack
    {
        public List<Pattern> Pattern;
    }
}
