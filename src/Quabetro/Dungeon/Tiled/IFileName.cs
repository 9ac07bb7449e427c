/*
 * Read-write file name property for objects in the Tiled namespace.
 */
namespace Quabetro.Dungeon.Tiled {
    public interface IFileName {
        /// <summary>
        /// ファイル名
        /// </summary>
        string FileName { get; set; }
    }
}
