namespace Quabetro.Dungeon.ObjectGroup {
    /// <summary>
    /// フェード情報を集める対象物のタイプ
    /// </summary>
    public enum FadeObjectCollectorTypes
    {
        /// <summary>
        /// 共通オブジェクト
        /// </summary>
        CommonObject = 0,
        /// <summary>
        /// 床
        /// </summary>
		Floor = 1,
        /// <summary>
        /// 単体指定
        /// </summary>
		Single = 2,
    }
}
