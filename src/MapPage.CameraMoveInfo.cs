/// <summary>
/// マップカメラの移動情報.
/// </summary>
public partial class MapPage
{
    /// <summary>
    /// 移動情報の初期化. initMapCamera が置いた位置を戻り先として覚える.
    /// </summary>
    private void initCameraMoveInfo()
    {
        cameraMoveInfo_ = new CameraMoveInfo { OriginalLocation = camera_.transform.position };
    }
}
