namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 生成処理が始まったときに呼ばれるルール
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// 脱落枠
        /// true が脱落枠を意味する
        /// </summary>
        bool IsLoser { get; set; }
    }
}
