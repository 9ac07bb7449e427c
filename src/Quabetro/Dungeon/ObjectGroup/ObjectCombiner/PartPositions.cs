namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    /// <summary>
    /// たて方向のパーツ位置
    /// </summary>
    public enum PartPositions
    {
        /// <summary>
        /// 上
        /// </summary>
        Up,

        /// <summary>
        /// 中間
        /// </summary>
        Mid,

        /// <summary>
        /// 下
        /// </summary>
        Down,

        /// <summary>
        /// 個別
        /// </summary>
        Ind,

        /// <summary>
        /// あい
        /// </summary>
        None
    }
}
