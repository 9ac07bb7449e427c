namespace Quabetro.CameraSystem
{
    /// <summary>
    /// 使っているシネマシーンカメラの種類
    /// </summary>
    public enum CinemachineCameraTypes
    {
        /// <summary>
        /// 普通の最初にキャラを中心にしているカメラ
        /// </summary>
        Default,
        /// <summary>
        /// グループで管理するカメラ
        /// </summary>
        GroupFollowing,
        /// <summary>
        /// エイムするときに動かせるカメラ
        /// </summary>
        Aiming,
        /// <summary>
        /// イベント情報
        /// </summary>
        OnEvent,
        /// <summary>
        /// イベント情報から回転描くカメラ
        /// </summary>
        OnEventRotation,
        /// <summary>
        /// デバッグ、フリールック
        /// </summary>
        DebugFreeLook,
        /// <summary>
        /// A camera held on one figure. None of this type is set up; EmoteMessagePool stops
        /// following while it is active.
        /// </summary>
        Figure,
    }
}
