using UnityEngine;

namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// three json と XMLファイルで実装しているのインターフェース
    /// </summary>
    public interface IPosition {
        /// <summary>
        /// Position as read from the data.
        /// </summary>
        Vector3 Position { get; }
    }
}
