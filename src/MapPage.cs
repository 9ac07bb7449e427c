/*
 * A full-screen map page that swaps the player camera for a dedicated orthographic map camera
 * while it is active. Activation places the camera over the player and starts a loop that runs
 * once per frame. The loop pans from the left stick, zooms from the triggers and handles debug
 * pointer input. The input callbacks only record state (the stick vector and button flags), and
 * the loop reads that state. The East and Select buttons end the pause and open the empty page,
 * while deactivation restores the player camera and the default UI setting.
 */
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine;

using Ui.UiMediator.UiSetting;
using Quabetro.Dungeon.Map;
using Quabetro.Middleware;
using System;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;

/// <summary>
/// マップの各Fの画面.
/// </summary>
public partial class MapPage : Page, UiSettingTarget
{

    [Label("DMP通用設定")]
    [SerializeField]
    private QuabetroUiSettingHolder settingHolder_;
    public QuabetroUiSettingHolder SettingHolder => settingHolder_;
    /// <summary>
    /// This value is multiplied by the stick vector on every loop iteration, so it is world units
    /// per frame at full deflection.
    /// </summary>
    [Label("マップの移動速度")]
    [SerializeField]
    private float mapMoveSpeed_;
    [SerializeField]
    [Label("カメラのサイズ調整設定")]
    private ChangeCameraSizeInfo changeCameraSizeInfo_;
    private CameraMoveInfo cameraMoveInfo_;
    /// <summary>
    /// Holds the latest left-stick vector after the dead zone is applied; zero means no panning.
    /// </summary>
    private Vector2 padDisplacement_;

    /// <summary>
    /// Panning and zoom act directly on this camera, which belongs to UiMapCamera.
    /// </summary>
    private Camera camera_ => GameManager.CameraHandler.UiMapCamera.Camera;

    private bool isPushingRTrigger_ { get; set; }
    private bool isPushingLTrigger_ { get; set; }

    /// <summary>
    /// カメラのデフォルトサイズ
    /// </summary>
    private float defaultCameraSize_ => (changeCameraSizeInfo_.MinSize + changeCameraSizeInfo_.MaxSize) / 2;
    public override void OnActivatePage(PageOption opt)
    {
        // The setting is switched to MiniMap and the player camera is disabled before the map
        // camera is enabled. OnDeactivatePage undoes these steps in reverse order.
        GameManager.Ui.SetCurrentSetting(UiMediatorSettingType.MiniMap);

        GameManager.CameraHandler.PlayerCamera.DisableCamera();
        GameManager.CameraHandler.UiMapCamera.SetCameraActive(true);

        settingHolder_.SetTitle(GameMaster.ReadField.Map.FloorName);

        //カメラの設定
        initMapCamera();

        //初期情報の設定
        initCameraMoveInfo();

        // The loop is not awaited. Only this object's destroy token stops it, not deactivation.
        updateMapCamera().Forget();
    }
    public override UniTask OnDeactivatePage()
    {
        GameManager.CameraHandler.UiMapCamera.SetCameraActive(false);
        GameManager.CameraHandler.PlayerCamera.EnableCamera();

        GameManager.Ui.SetCurrentSetting(UiMediatorSettingType.Default);

        return UniTask.CompletedTask;
    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            close();
        }
    }

    /// <summary>
    /// ページを閉じる.
    /// </summary>
    private void close()
    {
        // Ends the game pause and returns the player to the battle-driven operation mode before
        // the empty page is opened.
        GameMaster.Instance.GamePauseEnd();
        GameMaster.Player.ChangeOperationModeByBattle();
        GameManager.Ui.OpenPage<EmptyPage>().Forget();

    }

    public override void OnSelectButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            close();
        }
    }
    public override void OnLeftStickMove(InputAction.CallbackContext context)
    {
        updateMapCameraMoveSpeed(context);
    }

    public override void OnLeftStickPress(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            // Pressing the stick moves the camera back to cameraMoveInfo_.OriginalLocation and
            // leaves the zoom unchanged.
            resetMapCameraPosition();
        }
    }

    public override void OnLTriggerButtonClick(InputAction.CallbackContext context)
    {
        //決定ボタンを押した
        if (context.started)
        {
            // Each trigger flag stays true from started until canceled, and updateCameraSize reads
            // both flags every frame.
            isPushingLTrigger_ = true;
        }
        //決定ボタンを離した
        if (context.canceled)
        {
            isPushingLTrigger_ = false;
        }
    }

    public override void OnRTriggerButtonClick(InputAction.CallbackContext context)
    {
        //決定ボタンを押した
        if (context.started)
        {
            isPushingRTrigger_ = true;
        }
        //決定ボタンを離した
        if (context.canceled)
        {
            isPushingRTrigger_ = false;
        }
    }

    public override void OnDpadUpButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            // FindObjectOfType searches the scene for the UiMap on every press.
            UnityEngine.Object.FindObjectOfType<Quabetro.Dungeon.Map.UiMap>().UpHeightMap();
        }
    }


    public override void OnDpadDownButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            UnityEngine.Object.FindObjectOfType<Quabetro.Dungeon.Map.UiMap>().DownHeightMap();
        }
    }

    public override void OnLShoulderButtonClick(InputAction.CallbackContext context)
    {
        //決定ボタンを押した
        if (context.started)
        {
            // While this flag is held, debugUpdate takes its pointer position from the debug
            // virtual mouse.
            isLShoulderButton_ = true;
        }
        //決定ボタンを離す
        if (context.canceled)
        {
            isLShoulderButton_ = false;
        }
    }
    private bool isLShoulderButton_ = false;

    /// <summary>
    /// 方倍率パッド操作を押したときの処理
    /// </summary>
    /// <param name="context"></param>
    public override void OnWestButtonClick(InputAction.CallbackContext context)
    {
        //決定ボタンを押した
        if (context.started)
        {
            // debugUpdate clears this flag after it toggles the debug icons, so one press toggles
            // them once.
            isWestButton_ = true;
        }
    }
    private bool isWestButton_ = false;

    /// <summary>
    /// マップカメラ初期化
    /// </summary>
    private void initMapCamera()
    {
        // Puts the camera 35 units along +X, 50 up and 35 along -Z from the player. It is pitched
        // down 45 degrees with a -45 degree yaw, so it looks back roughly at the player. The size
        // starts halfway between MinSize and MaxSize; for example, 10 and 30 give 20.
        GameManager.CameraHandler.UiMapCamera.transform.SetPositionAndRotation
        (
            GameMaster.Player.Figure.Position.ToUnity() + new Vector3(35, 50, -35)
            , Quaternion.Euler(45, -45, 0)
        );
        GameManager.CameraHandler.UiMapCamera.Camera.orthographicSize = defaultCameraSize_;
    }

    /// <summary>
    /// 十字キーの入力実行処理.
    /// </summary>
    /// <param name="context"></param>
    private void updateMapCameraMoveSpeed(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            var stickInput = context.ReadValue<Vector2>();
            // Stick input with a magnitude at or below DeadZone counts as zero. For example, (0.1,
            // 0.15) has a magnitude of about 0.18 and is ignored, while (0.3, 0) pans. Releasing
            // the stick (canceled) clears the vector.
            if (stickInput.magnitude <= DeadZone)
            {
                stickInput = Vector2.zero;
            }
            padDisplacement_ = stickInput;
        }
        if (context.canceled)
        {
            padDisplacement_ = Vector2.zero;
        }
    }

    /// <summary>
    /// マップのカメラ
    /// </summary>
    private async UniTask updateMapCamera()
    {
        while (true)
        {

            // Each frame, position and size are updated before the debug step, and the loop then
            // waits for the next TimeUpdate. The destroy token ends it by throwing out of that
            // wait.
            updateCameraPosition();
            updateCameraSize();
            //デバッグ用
            await debugUpdate();
            await UniTask.NextFrame(PlayerLoopTiming.TimeUpdate, cancellationToken: this.GetCancellationTokenOnDestroy());
        }
    }

    /// <summary>
    /// This threshold is static, so every instance shares it.
    /// </summary>
    public static float DeadZone = 0.2f;


    private async UniTask debugUpdate()
    {
        // The scene's UiMap is found every frame and its icons are re-parented before any debug
        // input is checked.
        var uiMap = UnityEngine.Object.FindObjectOfType<Quabetro.Dungeon.Map.UiMap>();
        await uiMap.MiniMapIconSetParent();
        if (isWestButton_)
        {
            await uiMap.DebugIconChangeActive();
            isWestButton_ = false;
        }
        Vector3 screenPoint = Vector3.zero;
        if (Input.GetMouseButton(0))
        {
            screenPoint = Input.mousePosition;
        }
        // When both pointers are active, the virtual mouse position takes precedence over the real
        // mouse.
        if (isLShoulderButton_ && DebugVirtualMouse.Instance.IsActive)
        {
            screenPoint = DebugVirtualMouse.Instance.MousePosition();
        }
        // A zero point means there was no pointer input this frame, so a click exactly at the
        // screen origin is ignored too.
        if (screenPoint == Vector3.zero) { return; }
        var ray = camera_.ScreenPointToRay(screenPoint);
        // The third argument is a layer mask built from the MiniMap layer.
        var hits = Physics.RaycastAll(ray, Mathf.Infinity, LayerMask.GetMask("MiniMap"));
        if (hits.Count() > 0)
        {
            //タグがMapGroundだったら何かする。
            var hit = hits.FirstOrDefault(h => h.collider.tag == "MapGround");

            // A default RaycastHit has a null collider, so when no hit is tagged MapGround the
            // method returns here.
            if (hit.collider == null) { return; }
            // The player's id comes from the debug view models, and the Figure in the scene with
            // that id is moved to the hit point. First throws if no player is found. The game
            // camera is then centred on the player and the page closes.
            var playerId = GameMaster.GameDebug.FigureViewModels.First(v => v.Value.Figure.IsPlayer).Value.Figure.Id;
            var player = GameObject.FindObjectsOfType<Figure>().First(v => v.GetId() == playerId);
            player.transform.position = hit.point;
            GameMaster.Camera.SetPosition(player.transform.position.ToQuabetro());//カメラ位置調整
            close();
        }
    }

    /// <summary>
    /// カメラの位置座標を更新を実行する.
    /// </summary>
    /// <remarks>コントローラー等の表示移動</remarks>
    private void updateCameraPosition()
    {
        // For example, a stick value of (1, 0) with mapMoveSpeed_ 0.5 moves the camera 0.5 units
        // along its right vector this frame.
        if (padDisplacement_ != Vector2.zero)
        {
            var displacement = padDisplacement_ * mapMoveSpeed_;
            moveMapCameraObject(displacement);
        }
    }

    /// <summary>
    /// カメラの比率を更新する.
    /// </summary>
    /// <remarks>マップ上にあるので注意.</remarks>
    private void updateCameraSize()
    {
        var currentSize = camera_.orthographicSize;
        // Holding both triggers resets the size to the default. RT alone shrinks the orthographic
        // size (zooms in) and LT alone grows it, by ChangeSpeed per frame. The result is then
        // clamped, so size 11 with ChangeSpeed 2 and MinSize 10 ends at 10.
        if (isPushingLTrigger_ && isPushingRTrigger_)
        {
            currentSize = defaultCameraSize_;
        }
        else if (isPushingRTrigger_)
        {
            currentSize -= changeCameraSizeInfo_.ChangeSpeed;
        }
        else if (isPushingLTrigger_)
        {
            currentSize += changeCameraSizeInfo_.ChangeSpeed;
        }
        camera_.orthographicSize = Math.Clamp(currentSize, changeCameraSizeInfo_.MinSize, changeCameraSizeInfo_.MaxSize);
    }

    /// <summary>
    /// マップのカメラオブジェクトの座標を移動する.
    /// </summary>
    /// <param name="displacement"></param>
    private void moveMapCameraObject(Vector2 displacement)
    {
        // Forward is flattened onto the ground plane and renormalised, so pushing the stick up
        // pans across the map at constant height despite the 45 degree pitch.
        camera_.transform.position += camera_.transform.right * displacement.x;

        var forward = camera_.transform.forward;
        forward.y = 0;
        forward.Normalize();
        camera_.transform.position += forward * displacement.y;
    }


    private void resetMapCameraPosition()
        => camera_.transform.SetPosition(cameraMoveInfo_.OriginalLocation);


    /// <summary>
    /// These are serialized zoom limits. The midpoint of MinSize and MaxSize is also the default
    /// size.
    /// </summary>
    [System.Serializable]
    private struct ChangeCameraSizeInfo
    {
        [Label("最大値")]
        [AllowNesting]
        public float MaxSize;
        [Label("最小値")]
        [AllowNesting]
        public float MinSize;
        [Label("調整速度 (value/秒)")]
        [AllowNesting]
        public float ChangeSpeed;
    }

    private struct CameraMoveInfo
    {
        public Vector3 OriginalLocation;
        public float MovableMinX;
        public float MovableMinZ;
        public float MovableMaxX;
        public float MovableMaxZ;
    }
}
