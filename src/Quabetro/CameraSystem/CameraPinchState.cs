namespace Quabetro.CameraSystem
{
    /// <summary>
    /// カメラピンチのステート値
    /// </summary>
    public enum CameraPinchState
    {
        /// <summary>
        /// None means no pinch handling and Idle means waiting.
        /// </summary>
        None,
        Idle,
        /// <summary>
        /// Pinch In時のステート
        /// </summary>
        PinchIn,
        /// <summary>
        /// Pinch Out時のステート
        /// </summary>
        PinchOut,
        /// <summary>
        /// カメラの対象となるキャラをフォーカスするZoomInをした時のステート
        /// </summary>
        CameraFocusZoomIn,
        /// <summary>
        /// Matches the actions of the same names in CameraFollowState, but there are no End values
        /// here.
        /// </summary>
        OnEventPointAction,
        RemoveStateMachine,
        OnOotiiCameraTransition,
        OnBossHeadCameraAction,
    }
}
