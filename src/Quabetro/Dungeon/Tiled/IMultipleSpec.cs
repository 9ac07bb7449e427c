namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 複数の指定がされている
    /// </summary>
    public interface IMultipleSpec
    {
        /// <summary>
        /// 個数
        /// </summary>
        int Count { get; }
    }
}
