namespace Quabetro.Dungeon.ObjectGroup {
    /// <summary>
    /// ポイントのタイプ
    /// </summary>
    public enum PointTypes
    {
        /// <summary>
        /// No point type is set.
        /// </summary>
        None,

        /// <summary>
        /// A point where processing is broken off.
        /// </summary>
        BreakPoint,

        /// <summary>
        /// 共通オブジェクト
        /// </summary>
        Normal,

        /// <summary>
        /// 指定されたタイプ（ドア、ゲート）
        /// </summary>
        Single,

        /// <summary>
        /// ドア
        /// </summary>
        Door,

        /// <summary>
        /// ゲート
        /// </summary>
        Gate,

        /// <summary>
        /// 角
        /// </summary>
        Corner,

        /// <summary>
        /// T字道
        /// </summary>
        TCorner,

        /// <summary>
        /// 床
        /// </summary>
        Floor,
    }

}
