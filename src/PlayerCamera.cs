using System.Collections.Generic;
using Cinemachine;
using Cysharp.Threading.Tasks;
using Quabetro.CameraSystem;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;

/// <summary>
/// The player's game camera rig: the Unity camera, the Cinemachine driver and the fog control. It
/// registers itself as GameManager.CameraHandler.PlayerCamera in Awake (before any Start, since
/// GameManager.Start uses it first), initialises the follow/pinch camera state machines found below
/// it and runs them every LateUpdate. The driver follows the player, takes its heading from the
/// field's camera (CameraManager, which the right stick turns), and shakes, looks at a focused
/// figure and is set to a position on CameraManager's requests. The view distance is the camera's
/// far clip: it is blended and each change can be cached so TryBackToLastViewDistance returns to
/// the value before it.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    [SerializeField] private Camera gameCamera_;
    [SerializeField] private CinemachineCameraDriver cameraDriver_;
    [SerializeField] private CameraFogControlAction cameraFogControlAction_;

    public GameObject LabyrinthSnowParticleSystem_;

    public Camera GameCamera => gameCamera_;
    public CinemachineCameraDriver CameraDriver => cameraDriver_;
    public CameraFogControlAction CameraFogControlAction => cameraFogControlAction_;

    private readonly Stack<KeyValuePair<float, CinemachineBlendDefinition>> lastViewDistance_ = new Stack<KeyValuePair<float, CinemachineBlendDefinition>>();
    private float blendFrom_, blendTo_, blendTime_, blendElapsed_;
    private bool isBlending_;
    private CameraEventPointAction currentEventPoint_;
    private ICameraStateMachine<CameraFollowState> followState_;
    private ICameraStateMachine<CameraPinchState> pinchState_;

    private void Awake()
    {
        if (gameCamera_ == null) gameCamera_ = GetComponentInChildren<Camera>(true);
        if (cameraDriver_ == null) cameraDriver_ = GetComponentInChildren<CinemachineCameraDriver>(true);
        if (cameraFogControlAction_ == null) cameraFogControlAction_ = GetComponentInChildren<CameraFogControlAction>(true);
        GameManager.CameraHandler.PlayerCamera = this;
    }

    private void Start()
    {
        followState_ = GetComponentInChildren<ICameraStateMachine<CameraFollowState>>(true);
        pinchState_ = GetComponentInChildren<ICameraStateMachine<CameraPinchState>>(true);
        followState_?.Init(this);
        pinchState_?.Init(this);
        // The driver's camera follows the player and shakes as CameraManager asks (camera inputs and skills go through it).
        GameManager.GameBoard.OnCreatePlayer.Subscribe(player =>
        {
            cameraDriver_.BindFollower(player.Transform);
            cameraDriver_.BindLookAt(player.Transform);
        }).AddTo(this);
        GameMaster.Camera.OnShake.Subscribe(res => cameraDriver_.CameraShake(res.DurationFrame / GameSetting.Frame, res.ShakePower)).AddTo(this);
        // A focus (a skill's camera event) looks at a figure for a while; a position (after a warp) is set on the camera.
        GameMaster.Camera.OnFocus.Subscribe(res => focus(res).Forget()).AddTo(this);
        GameMaster.Camera.OnSetPosition.Subscribe(pos => cameraDriver_.SetCameraPosition(pos.ToUnity())).AddTo(this);
    }

    /// <summary>After the focus's delay the camera looks at its figure for its duration, then at what it looked at before.</summary>
    private async UniTaskVoid focus(Command.CameraFocusResponse res)
    {
        var token = this.GetCancellationTokenOnDestroy();
        await UniTask.DelayFrame(res.DelayFrame, cancellationToken: token);
        if (!GameManager.GameBoard.TryGetFigure(res.FocusFigureId, out var figure)) return;
        var last = cameraDriver_.CurrentCMCameraInfo.LookAtTarget;
        cameraDriver_.BindLookAt(figure.Transform);
        await UniTask.DelayFrame(res.DurationFrame, cancellationToken: token);
        cameraDriver_.BindLookAt(last);
    }

    private void LateUpdate()
    {
        runState(followState_);
        runState(pinchState_);
        // The camera turns about the player as the field's camera turns; the right stick's velocity (CameraManager.UpdateVelocity)
        // turns the field's camera as RotateCamera does.
        if (GameMaster.Instance && GameMaster.Instance.GameStarted)
        {
            float x = GameMaster.ReadField.Camera.Velocity.X;
            if (x > 0) GameMaster.Camera.RightRotation(x);
            else if (x < 0) GameMaster.Camera.LeftRotation(-x);
            cameraDriver_.SetCameraHeadingRotation(GameMaster.ReadField.Camera.Rotation);
        }

        if (!isBlending_) return;
        blendElapsed_ += Time.deltaTime;
        float rate = blendTime_ <= 0f ? 1f : Mathf.Clamp01(blendElapsed_ / blendTime_);
        gameCamera_.farClipPlane = Mathf.Lerp(blendFrom_, blendTo_, rate);
        isBlending_ = rate < 1f;
    }

    private void OnDestroy()
    {
        if (MonoSingleton<GameManager>.HasInstance && GameManager.CameraHandler.PlayerCamera == this)
        {
            GameManager.CameraHandler.PlayerCamera = null;
        }
    }

    private static void runState<T>(ICameraStateMachine<T> state)
    {
        if (state == null || !state.isInited_) return;
        state.CoreCameraAction();
        state.UpdateState();
        state.PostUpdate();
    }

    public void DisableCamera() => gameCamera_.enabled = false;

    public void EnableCamera() => gameCamera_.enabled = true;

    /// <summary>
    /// Blends the view distance to distance over the blend's time; with doCache the distance before
    /// the change is kept for TryBackToLastViewDistance.
    /// </summary>
    public void BlendToNextViewDistance(float distance, CinemachineBlendDefinition blend, bool doCache)
    {
        float current = gameCamera_.farClipPlane;
        if (doCache)
        {
            lastViewDistance_.Push(new KeyValuePair<float, CinemachineBlendDefinition>(current, blend));
        }
        blendFrom_ = current;
        blendTo_ = distance;
        blendTime_ = blend.BlendTime;
        blendElapsed_ = 0f;
        isBlending_ = true;
    }

    /// <summary>
    /// Blends back to the last cached view distance with the blend it was left with; nothing when
    /// none is cached.
    /// </summary>
    public void TryBackToLastViewDistance()
    {
        if (lastViewDistance_.TryPop(out var last))
        {
            BlendToNextViewDistance(last.Key, last.Value, false);
        }
    }

    /// <summary>
    /// An event point starts playing. Only one plays at a time, so one still on its event is
    /// cancelled first: the driver then caches the normal camera, not the other event's.
    /// </summary>
    public void OnCameraEvent(CameraEventPointAction eventPoint)
    {
        if (currentEventPoint_ != null && currentEventPoint_ != eventPoint && currentEventPoint_.IsOnEventingState())
        {
            currentEventPoint_.CancelEvent(true);
        }
        currentEventPoint_ = eventPoint;
    }
}
