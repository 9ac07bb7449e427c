/*
 * Pairs a corner's terrain pattern and orientation with its minimap pattern, so both travel
 * together as one serialized value.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
    [Serializable]
    public struct CornerCallBackData
    {
        /// <summary>
        /// 角パターン
        /// </summary>
        public CornerPattern Corner;
        /// <summary>
        /// ミニマップ用パターン
        /// </summary>
        public MiniMapPattern MiniMap;
    }
}
