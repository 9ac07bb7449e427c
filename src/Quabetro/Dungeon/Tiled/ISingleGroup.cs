namespace Quabetro.Dungeon.Tiled {

    /// <summary>
    /// 単体で使われるグループのインターフェース
    /// （単体なので、特別な意図が含まれているという前提のもと）
    /// </summary>
    public interface ISingleGroup {
        /// <summary>
        /// 単体でのグループID
        /// </summary>
        int SingleGroupId { get; set; }

        /// <summary>
        /// 呼び出す予定があるかどうか
        /// 呼び出す予定はないけど出すかどうか
        /// </summary>
        bool IsNeedUnlockCallingByPlayer { get; set; }
    }
}
