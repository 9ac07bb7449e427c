namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// 範囲id
    /// </summary>
    public interface IAreaId {
        /// <summary>
        /// Id of the area an item belongs to.
        /// </summary>
        int AreaId { get; set; }
    }
}
