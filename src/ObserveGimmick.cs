/*
 * An interaction gimmick that switches the player into an observation-camera operation mode, shows
 * a room, boss or window view until the cancel input is pushed, then hands control back through
 * the battle operation mode. The legacy class picks its behaviour from Mode inside one onAct call,
 * while the two staging subclasses split the window or view-spot flow into a main step that places
 * a generated camera and plays its event, and an exit step that cancels that event before the base
 * exit runs. Both paths take the camera position from MoveCameraToPoint, create a camera from a
 * named setting, and store the returned event-point action in ActionPoint so that the later cancel
 * reaches the same object.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using RSG;
using UnityEngine;
using UnityEngine.Serialization;
using CameraSystem = Quabetro.CameraSystem;

[Obsolete("このクラスの使用は非推奨です")]
public class ObserveGimmickOld : BaseGimmick
{
    public enum ObservingMode
    {
        Room,
        Boss,
        Window
    }

    public enum Direction
    {
        Front,
        Back
    }

    [Header("観察モードの指定")] public ObservingMode Mode = ObservingMode.Room;

    /// <summary>
    /// Name of the camera setting passed to CreateCamera; if no camera comes back, moveCamera logs
    /// an error and returns null.
    /// </summary>
    [field: Header("カメラ設定")] 
    [field: SerializeField] public string CameraSetting { get; set; } = "014_WindowLookAtPoint";

    /// <summary>
    /// Zero or a negative value skips the delay entirely.
    /// </summary>
    [Header("インタラクションした後カメラを指定の場所に移動する前、暫く待機する時間（milliseconds）")]
    public int BeforeCameraMoveWaitTime = 0;

    /// <summary>
    /// Handed to the generated camera as its auto-cancel distance, measured against the acting
    /// figure.
    /// </summary>
    [Header("キャラとドアの距離はこの距離より離れるとカメラがキャラに戻す")]
    public float CallBackCameraWhenOutofDistance = 1;

    /// <summary>
    /// Used only when the computed camera position is local; the camera is re-parented here.
    /// </summary>
    [Header("ローカル生成するとき、カメラが生成した後置きたい場所")]
    public Transform LocalRootParent;

    [HideInInspector] 
    public IMoveCameraToPoint MoveCameraToPoint; //  窓のカメラステート情報

    public Direction FaceDirection = Direction.Front;

    /// <summary>
    /// Must be set for Room mode; in Window mode it is overwritten with the generated camera's
    /// action when MoveCameraToPoint is present.
    /// </summary>
    [SerializeField] 
    public CameraSystem.ICameraEventPointAction ActionPoint; //  フィールドにインスタンスを生成した （窓、室内）オブジェクト

    protected override void initByAwake()
    {
    }

    /// <summary>
    /// Room mode without an ActionPoint deactivates this gimmick and returns before the operation
    /// mode is switched, so the player's mode is left untouched.
    /// </summary>
    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        //対象が設定されていなかった場合無効とする
        if (Mode == ObservingMode.Room)
        {
            if (ActionPoint == null)
            {
                Debug.LogError("ActionPointが設定されていません、Tmxのデータを確認してみてください");
                gameObject.SetActiveEx(false);
                return;
            }
        }

        //ゲームモードを確認用切り替える
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.ObservationCamera);

        switch (Mode)
        {
            case ObservingMode.Room:
                // Room and Window snap the figure to this gimmick's position and rotation before
                // watching; Boss leaves the figure where it is.
                figure.Transform.position = transform.position;
                figure.Transform.rotation = transform.rotation;
                await watchRoom();
                break;

            case ObservingMode.Boss:
                await watchBoss();
                break;

            case ObservingMode.Window:
                figure.Transform.position = transform.position;
                figure.Transform.rotation = transform.rotation;
                await watchWindow(figure);
                break;
        }

        //ゲームモードを戻す
        GameMaster.Player.ChangeOperationModeByBattle();
    }

    /// <summary>
    /// Each read builds a new wait that finishes when Cancel is pushed and is cancelled when this
    /// object is destroyed.
    /// </summary>
    private UniTask waitInputCancel => 
        UniTask.WaitUntil(() => GameMaster.Player.Cancel.Pushed, cancellationToken: this.GetCancellationTokenOnDestroy());

    private async UniTask watchBoss()
    {
        // 入力を無視するようにする
        GameMaster.Camera.ChangeMode(Game.CameraInfo.CameraMode.BossHead);
        GameMaster.Camera.ModeChangeLock();
        // The finally block releases the lock and returns the camera to Player mode even if the
        // wait is cancelled by destruction.
        try
        {
            await waitInputCancel;
        }
        finally
        {
            GameMaster.Camera.ModeChangeUnlock();
            GameMaster.Camera.ChangeMode(Game.CameraInfo.CameraMode.Player);
        }
    }

    private async UniTask watchRoom()
    {
        ActionPoint?.PlayEvent();
        
        // The first child of ActionPoint, if any, and its collider are enabled only while
        // observing and are switched off again after cancel.
        var mapObjectTrigger = ActionPoint!.Transform.childCount > 0 ? ActionPoint.Transform.GetChild(0) : null;
        if (mapObjectTrigger)
        {
            mapObjectTrigger.gameObject.SetActiveEx(true);
        }

        var collider = ActionPoint.Transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = true;
        }
        await waitInputCancel;

        if (collider != null)
        {
            collider.enabled = false;
        }
        
        ActionPoint?.CancelEvent(true);

        if (mapObjectTrigger)
        {
            mapObjectTrigger.gameObject.SetActiveEx(false);
        }
    }

    private async UniTask watchWindow(IReadOnlyFigure figure)
    {
        GameMaster.Camera.AddMode(Game.CameraInfo.CameraMode.Window);
        GameMaster.Camera.ModeChangeLock();

        if (MoveCameraToPoint != null)
        {
            // The out value supplies the stop position and fixLook; a Front facing is passed as
            // true, and fixLook is forwarded as isLocalPosition.
            MoveCameraToPoint.CalculateMoveToPosition(figure.Transform, FaceDirection == Direction.Front, out var value);
            ActionPoint = await moveCamera(value.position, figure.Transform, value.fixLook);
        }

        ActionPoint?.PlayEvent();
        await waitInputCancel;
        ActionPoint?.CancelEvent(true);
        GameMaster.Camera.ModeChangeUnlock();
        GameMaster.Camera.RemoveMode(Game.CameraInfo.CameraMode.Window);
    }

    /// <summary>
    /// Waits the configured delay, creates the camera, attaches distance-based auto-cancel, places
    /// the camera, then returns its event-point action after the frame ends.
    /// </summary>
    private async UniTask<CameraSystem.ICameraEventPointAction> moveCamera(Vector3 cameraStopPosition,
        Transform figure, bool isLocalPosition = false)
    {
        //インタラクションした直後ちょっと待機、パフォーマンスクリアカメラ動かす
        if (BeforeCameraMoveWaitTime > 0)
        {
            await UniTask.Delay(BeforeCameraMoveWaitTime, cancellationToken: this.GetCancellationTokenOnDestroy());
        }

        var camera = await Singleton<Toybox>.Instance.CreateCamera(CameraSetting, this.GetCancellationTokenOnDestroy());

        if (camera == null)
        {
            Debug.LogError(CameraSetting + " のカメラ設定が見つかりませんでした！");
            return null;
        }

        camera.TryGetComponent(out CameraSystem.ICameraEventPointAction cameraEventPointAction);

        if (figure != null)
        {
            // The camera gets this gimmick's position as start, the figure as target and the
            // configured distance, for example 1, so it can cancel itself.
            cameraEventPointAction.SetAutoCancelWithDistance( new CameraSystem.AutoCancelWithDistanceInfo()
                {
                    StartPosition = transform.position,
                    Target = figure,
                    CancelDistance = CallBackCameraWhenOutofDistance
                }
            );
        }

        // Local placement parents the camera under LocalRootParent, resets its local rotation and
        // treats the position as relative; otherwise the position is world space.
        if (isLocalPosition)
        {
            camera.transform.SetParent(LocalRootParent);
            camera.transform.localRotation = Quaternion.identity;
            camera.transform.localPosition = cameraStopPosition;
        }
        else
        {
            camera.transform.SetPosition(cameraStopPosition);
        }

        await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
        return cameraEventPointAction;
    }
}

/// <summary>
/// Staging variant that moves a generated camera to the computed point and plays its event, then
/// cancels it on exit.
/// </summary>
public class ObserveGimmickWithViewSpot : ObserveGimmickStaging
{
    public override void InitBeforeProcess()
    {
    }

    public override async UniTask AsyncMainProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
        if (observeGimmick.OnObserveParamSetting.MoveCameraToPoint != null)
        {
            observeGimmick.OnObserveParamSetting.MoveCameraToPoint.CalculateMoveToPosition(figure.Transform, observeGimmick.ObjectParamSetting.FaceDirection == ObserveGimmick.Direction.Front, out var value);
            observeGimmick.OnObserveParamSetting.ActionPoint = await observeGimmick.MoveCamera(value.position, figure.Transform, value.fixLook);
        }
        
        observeGimmick.OnObserveParamSetting.ActionPoint?.PlayEvent();
    }

    /// <summary>
    /// The event is cancelled before the base exit process runs.
    /// </summary>
    public override async UniTask AsyncExitProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
        observeGimmick.OnObserveParamSetting.ActionPoint?.CancelEvent(true);
        await base.AsyncExitProcess(figure, observeGimmick, cancellationToken);
    }
}

/// <summary>
/// Same main and exit flow as the view-spot variant.
/// </summary>
public class ObserveGimmickWithWindow : ObserveGimmickStaging
{
    public override void InitBeforeProcess()
    {
    }

    public override async UniTask AsyncMainProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
        if (observeGimmick.OnObserveParamSetting.MoveCameraToPoint != null)
        {
            observeGimmick.OnObserveParamSetting.MoveCameraToPoint.CalculateMoveToPosition(figure.Transform, observeGimmick.ObjectParamSetting.FaceDirection == ObserveGimmick.Direction.Front, out var value);
            observeGimmick.OnObserveParamSetting.ActionPoint = await observeGimmick.MoveCamera(value.position, figure.Transform, value.fixLook);
        }

        observeGimmick.OnObserveParamSetting.ActionPoint?.PlayEvent();
    }

    public override async UniTask AsyncExitProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
        observeGimmick.OnObserveParamSetting.ActionPoint?.CancelEvent(true);
        await base.AsyncExitProcess(figure, observeGimmick, cancellationToken);
    }
}
