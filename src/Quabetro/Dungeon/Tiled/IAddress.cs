/*
 * Exposes a read-only string saying where the implementer is written.
 */
namespace Quabetro.Dungeon.Tiled
{
    public interface IAddress
    {
        /// <summary>
        /// 記述場所
        /// </summary>
        string Address { get; }
    }
}
