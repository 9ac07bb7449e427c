/*
 * Read-write connection Direction, taken from the Tiled enums namespace.
 */
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// インターフェース
    /// 接続方向
    /// </summary>
    public interface IConnectionDir {
        Direction Connection { get; set; }
    }

}
