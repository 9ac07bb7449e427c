/*
 * Drives one camera event point: when played, it saves the current Cinemachine setup, switches the
 * driver to an event camera configured from the sibling CameraEventPointInfo, and later restores
 * the saved setup. Progress is kept as a state in the info component. PlayEvent sets OnStart,
 * Update moves to OnEventing once IsCameraEndBlending returns false, CancelEvent sets OnEndEvent,
 * and Update then calls endPointEvent to reach End. Play starts from AutoPlay in Start, from a
 * trigger entering, or from an outside caller, and only after Start or BindPlayerCamera has set
 * the init flag. Other code can await OnEventing or End through the two async waits.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Middleware;
using System.Threading;
using UnityEngine;

namespace Quabetro.CameraSystem
{
    /// <summary>
    /// ゲーム内のカメラの注目イベント動作
    /// </summary>
    public class CameraEventPointAction : MonoBehaviour, ICameraEventPointAction
    {
        /// <summary>
        /// Both are Time.time seconds. endTime_ is reused: PlayEvent sets it to start plus the
        /// brain's default blend time, the OnStart case in Update sets it to now plus ForceEndTime,
        /// and CancelEvent sets it again. For example, with ForceEndTime 3 and OnEventing reached
        /// at t=10, a non-forced cancel is refused until t passes 13.
        /// </summary>
        private float startTime_ = 0f;
        private float endTime_ = 0f;

        /// <summary>
        /// Set by Start or BindPlayerCamera; PlayEvent logs a warning and does nothing while it is
        /// false.
        /// </summary>
        [SerializeField]
        private bool isInit_ = false;

        CameraEventPointInfo info_;
        CameraEventPointInfo defaultInfo_;
        
        PlayerCamera playerCamera_;
        CinemachineCameraDriver cameraDriver_;

        /// <summary>
        /// Delayed-destroy helper. Unless it was already on a non-ActionByOther, non-Trigger
        /// object, it stays disabled until endPointEvent sets its time and enables it.
        /// </summary>
        SimpleAutoDestroyEffect SimpleAutoDestroyEffect_;

        /// <summary>
        /// Null means there is no distance-based cancel. Update checks it on every frame spent in
        /// OnEventing.
        /// </summary>
        AutoCancelWithDistanceInfo cancelData_ = null;

        public Transform Transform { get; set; }
        /// <summary>
        /// Reads info_, so it is valid only after Awake has fetched the info component.
        /// </summary>
        public EventPointType EventPointType => info_.EventType;

        public CinemachineCameraTypes CameraType => info_.CameraType;

        public void Awake()
        {
            Transform = transform;

            info_ = GetComponent<CameraEventPointInfo>();

            defaultInfo_ = info_.Clone();

            // This must run after info_ is assigned because it switches on EventPointType.
            AwakeDestroyCheck();

        }

        // Start is called before the first frame update
        public void Start()
        {
            playerCamera_ = GameManager.CameraHandler.PlayerCamera;
            isInit_ = playerCamera_ != null;
            if (playerCamera_ != null)
            {
                cameraDriver_ = playerCamera_.CameraDriver;
            }
            // Negates the offset's Y once per Start on the shared info component, so (0, 2, -5)
            // becomes (0, -2, -5) before PlayEvent passes it to SetCameraPositionOffset.
            info_.PointCameraOffset = Vector3.Scale(info_.PointCameraOffset, new Vector3(1f, -1f, 1f));

            // Runs after the camera lookup so that an AutoPlay point can pass PlayEvent's init
            // check.
            checkStartPlayEvent();
        }

        /// <summary>
        /// If the object already has a helper, ActionByOther disables it so it waits for
        /// endPointEvent, Trigger removes it, and other types leave it running. If there is no
        /// helper, only ActionByOther with a positive AutoDestroyAfterCancelByCallingTime gets a
        /// disabled one. Its 6 seconds is replaced by the configured time before endPointEvent
        /// enables it.
        /// </summary>
        private void AwakeDestroyCheck()
        {
            if(TryGetComponent<SimpleAutoDestroyEffect>(out var sade))
            {
                SimpleAutoDestroyEffect_ = sade;
                switch (EventPointType)
                {
                    case EventPointType.ActionByOther:
                        sade.enabled = false;
                        break;
                    case EventPointType.Trigger:
                        Destroy(sade);
                        break;
                }
            }
            else
            {
                switch (EventPointType)
                {
                    case EventPointType.ActionByOther:
                        if (info_.AutoDestroyAfterCancelByCallingTime > 0f)
                        {
                            SimpleAutoDestroyEffect_ = gameObject.AddComponent<SimpleAutoDestroyEffect>();
                            SimpleAutoDestroyEffect_.enabled = false;
                            SimpleAutoDestroyEffect_.DestroyAfterSeconds = 6f;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Completes when the state reaches OnEventing, which is after the start blend has settled.
        /// </summary>
        public async UniTask IsDonePlayCameraEvent(CancellationToken token)
        {
            await isReachTargetState(EventPointState.OnEventing, token);
            await UniTask.CompletedTask;
            Logger.Log("カメライベントは指定の場所に移動しました", nameof(CameraEventPointAction));
        }

        public async UniTask IsCameraEventEnd(CancellationToken token)
        {
            await isReachTargetState(EventPointState.End, token);
            await UniTask.CompletedTask;
            Logger.Log("カメラがEventの場所から元の場所に戻しました", nameof(CameraEventPointAction));
        }

        /// <summary>
        /// Polls once per frame at Update, so the state must equal the target at one of those
        /// checks. Cancelling the token ends the wait with an OperationCanceledException.
        /// </summary>
        private async UniTask isReachTargetState(EventPointState targetState, CancellationToken token)
        {
            await UniTask.WaitUntil(()=> info_.EventState == targetState, PlayerLoopTiming.Update, token);
            await UniTask.CompletedTask;
        }

        public bool IsOnEventingState()
        {
            return info_.EventState == EventPointState.OnEventing;
        }

        /// <summary>
        /// Lets a caller supply the camera directly. If this runs before Start, Start overwrites
        /// both fields and the flag from GameManager, so a null camera there clears the binding.
        /// </summary>
        public void BindPlayerCamera(PlayerCamera playerCamera)
        {
            playerCamera_ = playerCamera;
            cameraDriver_ = playerCamera.CameraDriver;
            isInit_ = true;
        }

        /// <summary>
        /// カメラVolumeイベント予定のが再生する
        /// </summary>
        public void PlayEvent()
        {
            if (!isInit_)
            {
                Logger.LogWarning("CameraEventPointAction が初期化されてない => " + gameObject.name, nameof(CameraEventPointAction));
                return;
            }
            // Guards against re-entry, for example a trigger being entered again. A point in
            // OnEndEvent or End can be played again.
            if (info_.EventState == EventPointState.OnStart || info_.EventState == EventPointState.OnEventing)
            {
                return;
            }
            startTime_ = Time.time;
            // This order matters. Debug mode is left and CreateCameraInfoCache runs before the
            // switch, because CancelEvent and the player-target options later read CacheCameraInfo
            // as the state to return to.
            playerCamera_.OnCameraEvent(this);
            if (cameraDriver_.Debug.IsDebugMode)
            {
                cameraDriver_.Debug.ExitDebugCameraMode();
            }
            cameraDriver_.CreateCameraInfoCache();
            // The old camera is read before PlayEventCamera so that the event camera starts from
            // its position.
            var currentCamra = cameraDriver_.CurrentCMCamera;
            var eventCamera = cameraDriver_.PlayEventCamera(info_.CameraType);
            eventCamera.transform.position = currentCamra.transform.position;
            // OnEvent either applies the Euler rotation locally or copies the old rotation.
            // OnEventRotation sets a heading from info or from the cache. Any other camera type
            // gets no rotation change here.
            switch (info_.CameraType)
            {
                case CinemachineCameraTypes.OnEvent:
                    if (info_.UseRotation)
                    {
                        eventCamera.transform.localRotation = Quaternion.Euler(info_.PointCameraRotation);
                    }
                    else
                    {
                        eventCamera.transform.rotation = currentCamra.transform.rotation;
                    }
                    break;
                case CinemachineCameraTypes.OnEventRotation:
                    float rotation = info_.UseRotation ? info_.CameraRotation : cameraDriver_.CacheCameraInfo.CameraRotation;
                    cameraDriver_.SetCameraHeadingRotation(rotation);
                    break;
            }
            if (info_.UseFov)
            {
                cameraDriver_?.SetCameraFOV(info_.PointCameraFov);
            }
            else
            {
                cameraDriver_?.SetCameraFOV(currentCamra.State.Lens.FieldOfView);
            }
            // Both targets are cleared first, so if no flag is set the event camera has neither.
            // The event point wins over the player when both flags are true.
            cameraDriver_.ClearCameraFollowTarget(false);
            cameraDriver_.ClearCameraLookAtTarget(false);
            if (info_.UseEventPointPositionAsTarget)
            {
                cameraDriver_.BindFollower(transform, true);
            }
            else if (info_.UsePlayerPositionAsTarget)
            {
                cameraDriver_.BindFollower(cameraDriver_.CacheCameraInfo.FollowTarget, true);
            }
            if (info_.UseLookAtEventPoint)
            {
                cameraDriver_.BindLookAt(transform, true);
            }
            else if (info_.UseLookAtPlayer)
            {
                cameraDriver_.BindLookAt(cameraDriver_.CacheCameraInfo.LookAtTarget, true);
            }

            cameraDriver_?.SetCameraPositionOffset(info_.PointCameraOffset);
            cameraDriver_.ChangeBlend(info_.StartEventBlend, true);
            cameraDriver_.ChangeBlendHint(info_.StartBlendHint, true);

            // Fog and view distance blend with StartEventBlend. The far clip, however, changes at
            // once, either to ViewDistance or back to the driver's default.
            if (info_.UseChangeFogEndDistance)
            {
                playerCamera_.CameraFogControlAction.BlendToNextFogEndDistance(info_.FogEndDistance, info_.StartEventBlend, true);
            }

            if (info_.UseChangeViewDistance)
            {
                playerCamera_.BlendToNextViewDistance(info_.ViewDistance, info_.StartEventBlend, true);
                cameraDriver_.SetCameraFarClip(info_.ViewDistance);
            }
            else
            {
                cameraDriver_.SetCameraFarClip(cameraDriver_.DefaultCameraFarClip);
            }

            if(info_.UseChangeVisibleFloor)
            {
                GameManager.FloorLayerManager?.FloorLayer.SetVisibleFloor(info_.VisibleFloor, false, true);
            }


            // CancelEvent unlocks under the same flag, so the flag must not change between play
            // and cancel.
            if (info_.NeedLockSwitchCamera)
            {
                cameraDriver_.LockSwitchCamera();
            }

            // The camera is activated only after everything above has configured it.
            eventCamera.gameObject.SetActive(true);

            // Uses the brain's default blend time, not the duration in StartEventBlend.
            endTime_ = startTime_ + cameraDriver_.CinemachineBrain.m_DefaultBlend.BlendTime;
            info_.ChangeState(EventPointState.OnStart);
        }
        /// <summary>
        /// カメラVolumeイベント予定のが終了する
        /// </summary>
        public void CancelEvent(bool forceCancel = true)
        {
            // A non-forced cancel is refused before OnEventing (this relies on the enum's order)
            // and while endTime_ has not passed. A forced cancel skips both checks and runs from
            // any state.
            if(info_.EventState < EventPointState.OnEventing && !forceCancel)
            {
                return;
            }
            if (Time.time <= endTime_ && !forceCancel)
            {
                return;
            }
            // Resets the timing so that the OnEndEvent case in Update waits at least the default
            // blend time before ending.
            startTime_ = Time.time;
            endTime_ = startTime_ + cameraDriver_.CinemachineBrain.m_DefaultBlend.BlendTime;
            // Works on a clone so that the end blend overrides do not alter the driver's cache.
            CmCameraInfo backInfo = cameraDriver_.CacheCameraInfo.Clone();
            if (info_.UseEndEventBlend)
            {
                backInfo.Blend = info_.EndEventBlend;
            }
            if (info_.UseEndEventBlendHint)
            {
                backInfo.BlendHint = info_.EndBlendHint;
            }

            // Each undo step is guarded by the same flag PlayEvent used, keeping each change and
            // its undo paired.
            if (info_.NeedLockSwitchCamera)
            {
                cameraDriver_.UnlockSwitchCamera();
            }

            if(info_.UseChangeFogEndDistance)
            {
                playerCamera_.CameraFogControlAction.TryBackToLastFogEndDistance();
            }

            if(info_.UseChangeViewDistance)
            {
                playerCamera_.TryBackToLastViewDistance();
            }

            if (info_.UseChangeVisibleFloor)
            {
                GameManager.FloorLayerManager?.FloorLayer.TryBackToLastVisibleFloor();
            }

            // Removes the point that the OnStart case in Update added.
            if(info_.UseEventPointPositionAsTarget)
            {
                FindObjectOfType<FadeObjectCollector>()?.RemovePointFromSubBounds(transform);
            }

            cameraDriver_.CancelCameraEvent(backInfo);
            info_.ChangeState(EventPointState.OnEndEvent);
        }

        /// <summary>
        /// Passing null turns the distance cancel off.
        /// </summary>
        public void SetAutoCancelWithDistance(AutoCancelWithDistanceInfo cancelData)
        {
            cancelData_ = cancelData;
        }

        /// <summary>
        /// Goes to End directly, so endPointEvent, the driver's EndCameraEvent and the delayed
        /// destroy do not run; the object is released at once.
        /// </summary>
        public void ForceDestroyEvent()
        {
            //まず停めてください
            CancelEvent(true);

            info_.ChangeState(EventPointState.End);
            Toybox.Release(gameObject);
        }

        /// <summary>
        /// 自動的にイベント開始ユーザがある場合再生し始まる
        /// </summary>
        private void checkStartPlayEvent()
        {
            if (info_.EventType != EventPointType.AutoPlay)
            {
                return;
            }
            if (playerCamera_ != null)
            {
                PlayEvent();
            }
        }

        /// <summary>
        /// No layer filter is applied, so any collider can start the event; PlayEvent's state guard
        /// stops repeats.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (info_.EventType != EventPointType.Trigger)
            {
                return;
            }
            PlayEvent();
        }

        /// <summary>
        /// For Trigger points this is the only path to End, because the OnEndEvent case in Update
        /// skips them. Neither this handler nor that case calls EndCameraEvent for them.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (info_.EventType != EventPointType.Trigger)
            {
                return;
            }

            info_.ChangeState(EventPointState.End);
            if (info_.AutoDestroyAfterEnd)
            {
                Toybox.Release(gameObject);
            }
        }

        /// <summary>
        /// カメラの変化一定に少ない時、ステータス変わる
        /// </summary>
        private void Update()
        {
            // The OnStart branch calls AddNewPointToSubBounds on every frame it spends in OnStart,
            // not once.
            switch (info_.EventState)
            {
                case EventPointState.OnStart:
                    //再生完了までは更新不要
                    //いま切り替わる瞬間に開始
                    if(info_.UseEventPointPositionAsTarget)
                    {
                        FindObjectOfType<FadeObjectCollector>()?.AddNewPointToSubBounds(transform);
                    }
                    if (!cameraDriver_.IsCameraEndBlending())
                    {
                        endTime_ = Time.time + info_.ForceEndTime;
                        info_.ChangeState(EventPointState.OnEventing);
                    }
                    break;
                // A CancelByCalling point stays here until outside code calls CancelEvent. Any
                // other point retries CancelEvent(false) every frame, which succeeds once endTime_
                // has passed.
                case EventPointState.OnEventing:
                    //距離は切断条件持っている場合
                    if(checkCancelData())
                    {
                        break;
                    }
                    if (!info_.CancelByCalling)
                    {
                        CancelEvent(false);
                    }
                    break;
                // For non-Trigger points, the camera rotation is pushed to GameMaster every frame
                // until the blend has stopped and endTime_ has passed.
                case EventPointState.OnEndEvent:
                    if(info_.EventType != EventPointType.Trigger)
                    {
                        GameMaster.Camera.UpdateRotation(cameraDriver_.CurrentCameraRotation);
                        //途切れた途中で戻ったら、エラーになってしまった（cameraDriver_.IsCameraEndBlending()がすぐ戻る）
                        //なので、今の時点からブレンドアウト終了までの時間にしました
                        if (!cameraDriver_.IsCameraEndBlending() && Time.time > endTime_)
                        {
                            endPointEvent();
                        }
                    }
                    break;
                case EventPointState.End:
                    break;
            }
        }

        /// <summary>
        /// カメライベント条件をチェックし、そして、条件が満たしたらキャンセルカメライベント
        /// </summary>
        /// <returns>条件値と条件を比較し、条件に満たしてる場合true、成立しない場合　false</returns>
        private bool checkCancelData()
        {
            if(cancelData_ != null)
            {
                if(cancelData_.Target != null)
                {
                    if((cancelData_.StartPosition - cancelData_.Target.position).sqrMagnitude >= cancelData_.CancelDistance * cancelData_.CancelDistance)
                    {
                        CancelEvent(false);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Delayed destroy and immediate release are separate checks, so with both set the Toybox
        /// release happens right away.
        /// </summary>
        private void endPointEvent()
        {
            cameraDriver_.EndCameraEvent();
            info_.ChangeState(EventPointState.End);
            if (info_.CancelByCalling)
            {
                if (info_.AutoDestroyAfterCancelByCallingTime > 0f)
                {
                    // A ActionByOther point normally has the helper from AwakeDestroyCheck when
                    // this time is above 0. Any other type with no helper on the object gets one
                    // added here.
                    if (SimpleAutoDestroyEffect_ == null)
                    {
                        SimpleAutoDestroyEffect_ = gameObject.AddComponent<SimpleAutoDestroyEffect>();
                    }
                    SimpleAutoDestroyEffect_.DestroyAfterSeconds = info_.AutoDestroyAfterCancelByCallingTime;
                    SimpleAutoDestroyEffect_.enabled = true;
                }
            }
            if (info_.AutoDestroyAfterEnd)
            {
                Toybox.Release(gameObject);
            }
        }

        /// <summary>
        /// With follow or look-at bound to this transform, moving it also moves the camera's
        /// target.
        /// </summary>
        public void SetTarget(Vector3 targetPos)
        {
            transform.position = targetPos;
        }
    }
}
