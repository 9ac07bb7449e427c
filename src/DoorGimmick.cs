/*
 * Runs a door that opens when a figure interacts with it, and also through map events, an owner it
 * is paired with, external events or a per-frame lock check, keeping an Open/Close state next to
 * the animator clips. onAct works out which side the figure stands on and plays the matching open
 * clip. It then places and turns the figure, can start an event camera and can walk the figure
 * through. Last, it fires the once-only completion event and the open or close callback. Map
 * events, Enable/Disable and Update change the same state_ and mini-map gate without passing
 * through onAct. After SetPair stores an owner, direct interaction is refused, and openShutter
 * toggles the door only when it is called with that same owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterSystem;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.CameraSystem;
using Quabetro.Dungeon;
using Quabetro.Gimmick;
using Quabetro.Middleware;
using Quabetro.MiniMap;
using Game;
using Master;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UniRx;

public class DoorGimmick : BaseGimmick, IEventInvokable, IMoveCameraToPoint, IWorker, ILockableByFigure, IHasFigureHash
{

    /// <summary>
    /// Shared by every door. When it is true at Awake, each door acts for the player figure at game
    /// start, and onAct neither teleports the figure nor creates the event camera.
    /// </summary>
    public static bool OpenDoor;

    [field: SerializeField]
    [field:Header("タイムライン使用するカメラ設定")]
    public string CameraSetting { get; set; } = "004_DoorOpenFocus";
    /// <summary>
    /// Passed to moveCamera as CancelDistance, with the door position as the start point and the
    /// figure as the target.
    /// </summary>
    [Header("キャラとドアの距離はこの距離より離れるとカメラがキャラに戻す")]
    public float CallBackCameraWhenOutofDistance = 1;

    [field: SerializeField]
    [field: Header("カメラはキャラの前方にXm先に移動する距離")]
    public float MoveCameraDistance { get; set; } = 8;

    [field:SerializeField]
    [field:Header("Front ドアを開ける時、カメラはキャラの前方にXm先に移動する距離")]
    public Vector3 MoveCameraToTargetPointFront { get; set; } = Vector3.zero;
    
    [field:SerializeField]
    [field:Header("Back ドアを開ける時、カメラはキャラの前方にXm先に移動する距離")]
    public Vector3 MoveCameraToTargetPointBack { get; set; } = Vector3.zero;

    /// <summary>
    /// Awaited in moveCamera before the camera is created.
    /// </summary>
    [Header("ドアを開ける時カメラを指定の場所に移動する前、暫く待機する時間（milliseconds）")]
    public int BeforeCameraMoveWaitTime = 120;
        
    /// <summary>
    /// After the open/close handling of a map event, every entry whose Type is contained in that
    /// event has its Action invoked.
    /// </summary>
    [SerializeField]
    [Header("MapEventの追加処理")]
    private List<GimmickMapEventExtendedData> GimmickMapEventExtendedData = new List<GimmickMapEventExtendedData>();

    /// <summary>
    /// The figure is placed on the far side: BackStandPosition when the door opens to the front,
    /// FrontStandPosition otherwise.
    /// </summary>
    [Header("正面の立ち位置")]
    public Transform FrontStandPosition;

    [Header("背面の立ち位置")]
    public Transform BackStandPosition;

    [Header("キャラクターのアニメーション(指定が無ければ、DoorPushOpen になる)")]
    public string CharacterAnimationName = null;

    [Header("通過後に自動で閉まる")]
    public bool AutoClose = false;

    [Header("正面からしか開けることが出来ない")]
    public bool FrontOnly = false;

    /// <summary>
    /// Zero or less skips the walk. Otherwise it is split two-thirds then one-third; for example 3
    /// walks 2, then 1.
    /// </summary>
    [Header("ドアを開けた後、歩く距離")]
    public float WalkingDistanceByAfterOpenDoor = 0;

    /// <summary>
    /// Set to null right after its first invoke, so later acts skip it through the null-conditional
    /// call.
    /// </summary>
    [Header("完了時に一度だけ実行されるイベント")]
    public UnityEvent OnCompletedOnce;

    /// <summary>
    /// The default of (-1,-1) means moveCamera leaves the camera's visible floor unchanged.
    /// </summary>
    public Vector2 ViewRange { get; set; } = -Vector2.one;
    public bool CannotInteract { get; set; } = false;
    /// <summary>
    /// Any entry here makes onAct fail.
    /// </summary>
    public List<int> TargetIds { get; } = new List<int>();
    public List<int> hashCodes { get; } = new List<int>();

    private Animator animator_;
    private PlayableDirector playableDirector_;
    /// <summary>
    /// Starts as Open but is set to Close at the end of initByAwake. Update, openShutter and the
    /// callback choice all branch on it.
    /// </summary>
    private DoorState state_ = DoorState.Open;
    /// <summary>
    /// Set by onAct from the figure's side, and reused by openShutter as its toggle flag.
    /// </summary>
    private bool isOpenToFront_;
    private bool isMapEventOpen_;
    private IOwner pair_;

    [SerializeField]
    [Header("ドアが開いた時のコールバック")]
    private UnityEvent onOpen_;

    [SerializeField]
    [Header("ドアが閉じた時のコールバック")]
    private UnityEvent onClose_;

    protected override string defaultMessageWhenDontHaveRequireItem => "鍵がかかっている";
    
    [field: SerializeField]
    public IEventInvokable.SerialInfo Serial { get; set; }

    #region 実装メソッド

    protected override void initByAwake()
    {
        interactionEntity_.EntityInfo.IgnoreWall = true;
        animator_ = gameObject.GetComponent<Animator>();
        playableDirector_ = gameObject.GetComponent<PlayableDirector>();
        
        // The subscriber ignores the emitted id and acts for the player's figure, looked up on the
        // board. AddTo ties the subscription to this GameObject's lifetime.
        if(OpenDoor) 
            GameMaster.Instance.OnGameStart.Subscribe(figureId =>
                onAct(gameBoard_.GetFigure(GameMaster.Player.Figure.Id))).AddTo(gameObject);

        ((IHasFigureHash)this).Init(gameObject);
        // If Init leaves hash entries, the gimmick is marked used already at Awake.
        if (hashCodes.Count > 0)
            useGimmick();
        state_ = DoorState.Close;
    }

    protected override void initByStart()
    {
        if (CannotInteract)
        {
            interactionEntity_.DisableInteraction();
        }
    }

    public override UniTask ActGimmickFailed(IReadOnlyFigure figure)
    {
        showMessage("通ることができないようだ");
        return UniTask.CompletedTask;
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        // A paired door or one with TargetIds is refused with the failure message.
        if (isMonopolized_ || TargetIds.Count > 0)
        {
            ActGimmickFailed(figure).Forget();
            return;
        }

        // Heights are dropped, so only the horizontal side counts. A figure standing one unit
        // behind the door along -forward gives a direction equal to forward and a dot of 1, so
        // isOpenToFront_ is true. On the forward side the dot is -1. A dot of exactly 0 (side-on)
        // counts as front.
        var direction = (new Vector3(transform.position.x, 0, transform.position.z) - new Vector3(figure.Transform.position.x, 0, figure.Transform.position.z)).normalized;
        var dot = Vector3.Dot(transform.forward, direction);
        
        isOpenToFront_ = dot >= 0;
        // This rejects the back side before useGimmick, so the door stays usable.
        if (FrontOnly && !isOpenToFront_)
        {
            showMessage("こちらからは開かないようだ");
            return;
        }
        
        // With AutoClose the interaction stays enabled, so the door can be used again after it
        // closes.
        useGimmick();
        if(!AutoClose)
            interactionEntity_.DisableInteraction();
        
        log($"Dot: {dot}, {transform.forward}");
        // Captured before the figure is moved so LookAt faces the door's position.
        var myPosition = transform.position;
        var moveToPosition = isOpenToFront_ ? BackStandPosition.position : FrontStandPosition.position;

        if (isOpenToFront_)
        {
            Open();
            // Only the front path resets the mini-map action.
            MiniMapAction?.SetToDefault();
        }
        else
            Open(false);

        if (!OpenDoor)
        {
            figure.Transform.position = moveToPosition;
        }

        if (playableDirector_ != null)
        {
            playableDirector_.Play();
        }

        figure.Transform.LookAt(myPosition);

        if (!string.IsNullOrEmpty(CameraSetting) && !OpenDoor)
        {
            log("Create camera: " + CameraSetting);
            var moveCameraToXm = this as IMoveCameraToPoint;
            if (moveCameraToXm != null)
            {
                // The result's first item is the camera stop position and the second chooses local
                // placement in moveCamera. The camera task is not awaited, so the figure animation
                // runs alongside it.
                moveCameraToXm.CalculateMoveToPosition(figure.Transform, isOpenToFront_, out var moveToPositionResult);
                moveCamera(moveToPositionResult.Item1, figure.Transform, moveToPositionResult.Item2)
                    .Forget();
            }
        }
        
        var anime = string.IsNullOrEmpty(CharacterAnimationName) ? "DoorPushOpen" : CharacterAnimationName;
        // A figure with this status skips its own emotion clip. After a frame it waits until the
        // door animator's current state finishes, and the wait is cancelled if the door is
        // destroyed.
        if(figure.Data.Status.HasStatusActive("CollaboOwner"))
        {
            await UniTask.WaitForEndOfFrame();

            // 待機アニメーションまで切り替えるよ。
            await UniTask.WaitUntil(() => animator_.IsCurrentStateFinished(),PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
        }
        else
        {
            await figure.CharaAnime.Ex.PlayEmotionAsync(anime,0.25f);
            figure.CharaAnime.PlayWithIdle();
        }
        
        if (WalkingDistanceByAfterOpenDoor > 0)
        {
            float walkingDistance = WalkingDistanceByAfterOpenDoor * 2 / 3;
            await moveFigure(figure, walkingDistance);
            // AutoClose starts after the first walk segment. A door opened to the back plays
            // OpenAsync with its default OpenToFront clip instead of CloseAsync.
            if (AutoClose)
            {
                if (isOpenToFront_)
                    CloseAsync().Forget();
                else
                    OpenAsync().Forget();
            }

            await moveFigure(figure, WalkingDistanceByAfterOpenDoor - walkingDistance);
            if (figure.Data.IsPlayer)
            {
                // The wait for Close is requested only when CloseAsync was started above, since
                // only that path will set state_ to Close.
                sendEnterRoomAmbientEvent(AutoClose && isOpenToFront_).Forget();
            }
        }
        OnCompletedOnce?.Invoke();
        OnCompletedOnce = null;
        
        // This reads state_ as it is now. A CloseAsync still playing its clip has not changed it
        // yet and fires its own onClose_ when it finishes.
        if(state_ == DoorState.Open)
            onOpen_.Invoke();
        else
            onClose_.Invoke();
    }

    #endregion

    #region internal

    /// <summary>
    /// メッセージを表示する
    /// </summary>
    /// <param name="message"></param>
    private void showMessage(string message)
    {
        // Shows the text for 3 seconds, small, at the bottom.
        GameManager.Ui.CommonMessage(message, 3f,"", ShowMessageResponse.Types.MessageLocation.Bottom, ShowMessageResponse.Types.MessageSize.Small);
    }

    /// <summary>
    /// キャラを移動させる (ドア開ける後のアニメーションとして)
    /// </summary>
    /// <param name="figure"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    private async UniTask moveFigure(IReadOnlyFigure figure, float distance)
    {
        figure.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Walk);
        var startPos = figure.Transform.position;
        var walkSpeed = Vector3.forward * 1.5f;
        var progress = 0f;
        // Moves the figure along its local forward at 1.5 units per second and measures
        // straight-line progress from the start. For distance 2 this runs about 1.33 seconds and
        // stops on the first frame past the target.
        while (progress <= 1)
        {
            figure.Transform.Translate(walkSpeed * Time.deltaTime);
            progress = Vector3.Distance(startPos, figure.Transform.position) / distance;
            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
        }
        
        figure.CharaAnime.Param.SetWalk(CharacterAnimator.Parameter.WalkValueType.Idle);
    }

    /// <summary>
    /// FloorEnter のAmbientEvent を送る
    /// </summary>
    /// <param name="waitClose"></param>
    /// <returns></returns>
    private async UniTask sendEnterRoomAmbientEvent(bool waitClose)
    {
        if(waitClose)
            await UniTask.WaitUntil(() => state_ == DoorState.Close);
        GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnPlayerEnteredRoom);
    }
    
    /// <summary>
    /// isLocalPosition = true でカメラを相対位置で（transform.local.position) で移動----SDイベントカメラ位置用
    /// </summary>
    /// <param name="cameraStopPosition"></param>
    /// <param name="figure"></param>
    /// <param name="isLocalPosition"></param>
    /// <returns></returns>
    private async UniTask moveCamera(Vector3 cameraStopPosition, Transform figure, bool isLocalPosition = false)
    {
        // All awaits here are cancelled when the door is destroyed.
        await UniTask.Delay(BeforeCameraMoveWaitTime, false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
        var camera = await Toybox.Instance.CreateCamera(CameraSetting, this.GetCancellationTokenOnDestroy());
        camera.TryGetComponent(out ICameraEventPointAction cameraEventPointAction);
        if(figure != null)
        {
            // The camera returns to the character once the figure is farther than
            // CallBackCameraWhenOutofDistance from the door.
            cameraEventPointAction.SetAutoCancelWithDistance(new AutoCancelWithDistanceInfo()
            {
                StartPosition = transform.position,
                Target = figure,
                CancelDistance = CallBackCameraWhenOutofDistance,
            });
        }
        if (isLocalPosition)
        {
            // Parenting to the door's parent with identity local rotation makes cameraStopPosition
            // relative to that parent.
            camera.transform.SetParent(transform.parent);
            camera.transform.localRotation = Quaternion.identity;
            camera.transform.localPosition = cameraStopPosition;
        }
        else
        {
            camera.transform.SetPosition(cameraStopPosition);
        }
        
        //　違うフロアにいる時だけ、実行する
        if (ViewRange != -Vector2.one && camera.TryGetComponent(out CameraEventPointInfo cameraEventPointInfo))
        {
            cameraEventPointInfo.VisibleFloor = ViewRange;
            cameraEventPointInfo.UseChangeVisibleFloor = true;
        }
        
        // Waits a frame end so the placement and floor settings are applied before the event
        // plays.
        await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
        cameraEventPointAction.PlayEvent();
        
        await UniTask.CompletedTask;
    }

    /// <summary>
    /// MapEvent 時に処理
    /// </summary>
    protected override UniTaskVoid onExecuteMapEvent(MapEventInfo mapEvent)
    {
        // OpenDoor opens to the front, turns interaction off and unlocks the mini-map gate.
        // CloseDoor closes, turns interaction back on and locks the gate.
        if (mapEvent.ContainsEventType(MapEventInfo.Types.EventType.OpenDoor))
        {
            Open(true);
            isMapEventOpen_ = true;
            interactionEntity_.DisableInteraction();
            unlockMiniMapGate();
        }
        else if (mapEvent.ContainsEventType(MapEventInfo.Types.EventType.CloseDoor))
        {
            Close();
            interactionEntity_.EnableInteraction();
            
            isMapEventOpen_ = true;
            lockMiniMapGate();
        }

        foreach (var action in GimmickMapEventExtendedData.Where(i => mapEvent.ContainsEventType(i.Type)))
        {
            action.Action.Invoke();
        }

        if(state_ == DoorState.Open)
            onOpen_.Invoke();
        else
            onClose_.Invoke();

        return default;
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    /// <param name="animationName"></param>
    private void playAnimation(string animationName)
    {
        // Without an Animator, clips are skipped, but Open/Close still update state_.
        if(animator_ == null)
        {
            return;
        }

        animator_.Play(animationName);
    }
    
    
    /// <summary>
    /// アニメーション再生
    /// </summary>
    /// <param name="animationName"></param>
    private async UniTask playAnimationAsync(string animationName)
    {
        if(animator_ == null)
        {
            return;
        }

        await animator_.PlayAsync(animationName);
    }

    #endregion

    #region other

    public void CloseFromBack()
    {
        // Acts only on a used front-only door. It makes the door usable again without playing a
        // clip or changing state_.
        if (gimmickData_.Used && FrontOnly)
        {
            resetGimmick();
            interactionEntity_.EnableInteraction();
        }
    }

    public async void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
        switch (eventName)
        {
            case "KilledMonseterEvent":
                SetMapEvent("KilledMonseterEvent");
                break;
            case "KilledBossMonsterEvent":
                SetMapEvent("KilledBossMonsterEvent");
                break;
            // The sender's IOwner comes from `by` as a GameObject. Any other event name throws.
            case "OpenShutter": await openShutter((by as GameObject)?.GetComponent<IOwner>()); break;
            default: throw new Exception($"[{name}] Undefined Event Name: {eventName}".D().Text );
        }
    }

    void IEventInvokable.Enable()
    {
        resetGimmick();
        unlockMiniMapGate();
    }

    void IEventInvokable.Disable()
    {
        useGimmick();
        isMapEventOpen_ = true;
        lockMiniMapGate();
    }
    
    /// <summary>
    /// ドアを開けた場合は、MiniMap解除する
    /// </summary>
    private void unlockMiniMapGate()
    {
        // Only an explored or locked icon is switched to used.
        if (MiniMapIcon.IsNull()) return;
        if (MiniMapIcon.IsExplored || MiniMapIcon.IsOnLocked)
        {
            MiniMapIcon.SetToUsed();
        }
    }

    /// <summary>
    /// ドアを閉じた場合は、MiniMapロックする
    /// </summary>
    private void lockMiniMapGate()
    {
        MiniMapAction?.SetToLock();
    }

    /// <summary>
    /// スロットシャッター
    /// </summary>
    /// <param name="pair">押したなら、ペアを渡せ</param>
    private async UniTask openShutter(IOwner pair)
    {
        // A different owner is ignored. The toggle follows isOpenToFront_ rather than state_.
        if (pair_ == pair)
        {
            if (isOpenToFront_)
            {
                Close();
                isOpenToFront_ = false;
            }
            else
            {
                animator_.speed = 2.0f;
                playAnimationAsync("FastOpen").Forget();
                animator_.speed = 1.0f;;
                state_ = DoorState.Open;
                isOpenToFront_ = true;
            }
        
            if(state_ == DoorState.Open)
                onOpen_.Invoke();
            else
                onClose_.Invoke();
        }
    }

    public void SetPair(IOwner pair)
    {
        // Only the first owner is kept, because an already paired door ignores later calls.
        if (!isMonopolized_)
        {
            pair_ = pair;
            disableInteraction().Forget();
        }
    }

    private async UniTask disableInteraction()
    {
        // Polls every frame until the interaction entity is assigned, so pairing may happen before
        // it exists.
        await UniTask.WaitUntil(() => interactionEntity_ != null);
        interactionEntity_.DisableInteraction();
    }

    private bool isMonopolized_ => pair_ != null;

    void IWorker.Pairing(IOwner owner) => SetPair(owner);

    public bool Match(IReadOnlyFigure figure)
    {
        // A figure matches only when it is dead.
        return figure.Data.IsDeath;
    }

    private void Update()
    {
        // Checked every frame. Opening sets state_ to Open, so this fires once until the door is
        // closed again.
        if (((ILockableByFigure)this).AllMatch() && state_ == DoorState.Close)
        {
            resetGimmick();
            Open();
            onOpen_.Invoke();
            useGimmick();
            interactionEntity_.DisableInteraction();
        }
    }

    private enum DoorState
    {
        Open,
        Close
    }

    /// <summary>
    /// Sets state_ at once without waiting for the clip and leaves the callbacks to the caller.
    /// </summary>
    private void Open(bool openToFront = true)
    {
        if (openToFront)
            playAnimation("OpenToFront");
        else
            playAnimation("OpenToBack");

        state_ = DoorState.Open;
    }

    private void Close()
    {
        playAnimation("CloseFromFront");
        state_ = DoorState.Close;
    }

    /// <summary>
    /// Unlike Open, this waits for the clip before setting state_ and firing onOpen_.
    /// </summary>
    private async UniTaskVoid OpenAsync(bool openToFront = true)
    {
        if (openToFront)
            await playAnimationAsync("OpenToFront");
        else
            await playAnimationAsync("OpenToBack");
        state_ = DoorState.Open;
        onOpen_.Invoke();
    }
    
    private async UniTaskVoid CloseAsync(Action afterClose = null)
    {
        await playAnimationAsync("CloseFromFront");
        state_ = DoorState.Close;
        onClose_.Invoke();
    }
    #endregion
}
