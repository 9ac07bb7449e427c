namespace Quabetro.Dungeon.Theme
{
    /// <summary>
    /// Kinds of module in a theme.
    /// </summary>
    public enum ThemeModuleTypes
    {
        /// <summary>
        /// 歩ける床
        /// </summary>
        WalkableFloor,

        /// <summary>
        /// 歩けない床
        /// </summary>
        NotWalkableFloor,

        /// <summary>
        /// 壁
        /// </summary>
        Straight,

        /// <summary>
        /// 角
        /// </summary>
        Corner,

        /// <summary>
        /// イベント
        /// </summary>
        Special,

        /// <summary>
        /// イベント
        /// </summary>
        WallWithTorch,

        /// <summary>
        /// 扉や続く地面
        /// 装飾や特殊な設置物をグループとして扱うパーツ
        /// </summary>
        GroupPoint,

        /// <summary>
        /// 判別不能
        /// </summary>
        Unknown,
    }
}
