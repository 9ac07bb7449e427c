namespace Quabetro.Dungeon.ObjectGroup.InsideCheck {
    /// <summary>
    /// チェックのタイプ（これを使って内外判定を行うクラスを生成する）
    /// </summary>
    public enum InsideCheckTypes
    {
        /// <summary>
        /// 単純な内外判定
        /// </summary>
        SimpleContains,

        /// <summary>
        /// 上下のY軸にあたるをリンクした内外判定
        /// </summary>
        LinkYWihPlayerPosition,

        /// <summary>
        /// プレイヤーと連動する内外判定
        /// </summary>
        LinkAllWithPlayerPosition,

        /// <summary>
        /// フロアのタイルで判断する内外どちらか判定
        /// </summary>
        FloorCheck,

        /// <summary>
        /// フロアの端で判断する内外どちらか判定
        /// </summary>
        EdgeCheck
    }
}
