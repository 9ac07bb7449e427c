/*
 * Camera follow states. Several of the later members come in pairs, an action and its matching
 * End, as with the event-point, right-stick, Ootii-transition and boss-head actions. Others, such
 * as pause or reset, have no End partner.
 */
namespace Quabetro.CameraSystem
{
    /// <summary>
    /// カメラ追跡のステート値
    /// </summary>
    public enum CameraFollowState
    {
        /// <summary>
        /// カメラ追跡が無いステート
        /// </summary>
        None,
        /// <summary>
        /// 主人公を追跡するステート
        /// </summary>
        Idle,
        /// <summary>
        /// 指定したオブジェクトを追跡するステート
        /// </summary>
        Following,
        ResetToTargetPosition,
        OnEventPointAction,
        OnEventPointActionEnd,
        OnPauseCameraAction,
        OnRightStickMoveCameraAction,
        OnRightStickMoveCameraActionEnd,
        RemoveStateMachine,
        OnOotiiCameraTransition,
        OnOotiiCameraTransitionEnd,
        OnBossHeadCameraAction,
        OnBossHeadCameraActionEnd,
    }
}
