namespace Quabetro.Dungeon.Tiled {
    /// <summary>
    /// グループの名前
    /// </summary>
    public interface IGroupName {
        /// <summary>
        /// Name of the group.
        /// </summary>
        string GroupName { get; }
    }
}
