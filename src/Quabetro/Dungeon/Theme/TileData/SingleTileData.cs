using UnityEngine;

namespace Quabetro.Dungeon.Theme.TileData
{
    /// <summary>
    /// One map cell: its look pattern, its position, and whether it has been used yet.
    /// </summary>
    public class SingleTileData
    {
        /// <summary>
        /// 見た目のパターンID
        /// </summary>
        public int PatternId;
        
        /// <summary>
        /// タイル座標
        /// </summary>
        public Vector2Int TilePosition;
        
        /// <summary>
        /// 使用されたか
        /// </summary>
        public bool isUsed = false;
    }
}
