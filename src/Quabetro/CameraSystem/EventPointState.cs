namespace Quabetro.CameraSystem
{
    /// <summary>
    /// イベントポイントのステート
    /// </summary>
    public enum EventPointState
    {
        /// <summary>
        /// 待機中
        /// </summary>
        Idle,
        /// <summary>
        /// イベント開始時
        /// </summary>
        OnStart,
        /// <summary>
        /// イベント中
        /// </summary>
        OnEventing,
        /// <summary>
        /// イベント終了時
        /// </summary>
        OnEndEvent,
        /// <summary>
        /// 終了
        /// </summary>
        End,
    }
}
