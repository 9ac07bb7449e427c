namespace Quabetro.Dungeon.ObjectGroup {
    /// <summary>
    /// ポイントのタイプ方向
    /// </summary>
    public enum PointTypeDirection {
        /// <summary>
        /// 指定ない
        /// </summary>
        None,

        /// <summary>
        /// 左
        /// </summary>
        Left,
        /// <summary>
        /// 右
        /// </summary>
        Right,
        /// <summary>
        /// 前
        /// </summary>
        Forward,
        /// <summary>
        /// 後
        /// </summary>
        Back

    }
}
