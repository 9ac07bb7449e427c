namespace Quabetro.Dungeon.ObjectGroup
{
    /// <summary>
    /// 追加で処理する情報
    /// </summary>
    public enum ExtraProcessCommands
    {
        /// <summary>
        /// No extra process is run.
        /// </summary>
        None,
        /// <summary>
        /// ドアのデフォルトロック状態(処理)コマンドの処理
        /// </summary>
        DoorDefaultOnLockProcess,
        /// <summary>
        /// ドアのかぎがかかったの時の処理
        /// </summary>
        DoorOnLockedProcess,
        /// <summary>
        /// ドアを開けている時の処理
        /// </summary>
        DoorOpenedProcess,
        /// <summary>
        /// シャッターのデフォルトロック状態(処理)コマンドの処理
        /// </summary>
        ShutterDefaultOnLockProcess,
        /// <summary>
        /// シャッターのかぎがかかったの時の処理
        /// </summary>
        ShutterOnLockedProcess,
        /// <summary>
        /// シャッターが開かれているときの処理
        /// </summary>
        ShutterOpenProcess,

        /// <summary>
        /// Changes the settings of the floor layer.
        /// </summary>
        ChangeFloorLayerSettingProcess
    }
}
