namespace Quabetro.CameraSystem
{
    /// <summary>
    /// イベントポイントのタイプ
    /// </summary>
    public enum EventPointType
    {
        /// <summary>
        /// 条件を満たしたら自動でイベント開始
        /// </summary>
        ActionByOther,
        /// <summary>
        /// 条件を満たしたら即座にイベント開始
        /// </summary>
        AutoPlay,
        /// <summary>
        /// トリガーを踏んだら開始
        /// </summary>
        Trigger,
    }
}
