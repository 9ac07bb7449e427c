/*
 * Drives a Cinemachine camera rig. Each virtual camera under this object whose name starts with a
 * CinemachineCameraTypes value is registered once, and each switch deactivates the registered
 * cameras before activating the selected one for the brain to blend to. SwitchCamera moves between
 * registered cameras, while PlayEventCamera selects an event camera and clones it when the same
 * event type is asked for twice in a row. CreateCameraInfoCache snapshots targets, blend and
 * rotation beforehand, so CancelCameraEvent or EndCameraEvent can restore them. Update turns the
 * brain's IsBlending flag into started and finished events, and the finished event destroys
 * leftover event clones. Heading changes are wrapped to -180..180, and jumps over 45 degrees are
 * played as a DOTween sequence that takes the short way round; target groups, FOV, far clip and
 * impulse shakes are handled alongside.
 */
using CodeStage.AdvancedFPSCounter;
using Cinemachine;
using DG.Tweening;
using Quabetro;
using Quabetro.Middleware;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;

namespace Quabetro.CameraSystem
{
    /// <summary>
    /// Meant to sit at the root of the camera rig: setup searches only this object's children for
    /// virtual cameras and the target group, so cameras placed elsewhere are never registered.
    /// </summary>
    public sealed class CinemachineCameraDriver : MonoBehaviour, ILoggerExtension<CinemachineCameraDriver>
    {
        /// <summary>
        /// Created in setup with this driver; error and warning output from the null checks below
        /// goes through it.
        /// </summary>
        public CinemachineCameraErrorMessageHelper LogHelper;
        /// <summary>
        /// Because this field is named Debug, it hides UnityEngine.Debug inside this class, so
        /// every Debug.X call here reaches this helper rather than Unity's logger.
        /// </summary>
        public CinemachineCameraDebug Debug;

        /// <summary>
        /// Holds the brain's IsBlending value from the previous Update, so the started and finished
        /// events fire once per edge rather than every frame.
        /// </summary>
        private bool isBlendingLastFrame_ = false;
        /// <summary>
        /// A heading change whose wrapped difference exceeds this many degrees is blended by a
        /// tween in checkIsNeedJumpToNextRotation; smaller ones are written straight to the bias.
        /// </summary>
        public const float JUMP_CUT_ROTATION = 45f;


        //カメラ回転 -180～180
        public float CurrentCameraRotation => OrbitalTransposer != null ? OrbitalTransposer.m_Heading.m_Bias : lastCameraRotation_;
        //現在使用されるカメラの最大可視距離
        public float CurrentCameraFarClip => CurrentCMCamera != null ? CurrentCMCamera.GetComponent<CinemachineVirtualCamera>().m_Lens.FarClipPlane : Camera.main.farClipPlane;


        //カメラ遷移が開始したイベント
        public static event CameraBlendStarted OnCameraBlendStarted;
        //カメラ遷移が終了したイベント
        public static event CameraBlendFinished OnCameraBlendFinished;

        //デフォルトのカメラTransformOffset
        public Vector3 DefaultCameraOffset => allCmCameraBaseInfoDic_[CurrentCMCameraInfo.CMCameraType].DefaultOffset;
        //デフォルトのカメラFov
        public float DefaultCameraFov => allCmCameraBaseInfoDic_[CurrentCMCameraInfo.CMCameraType].DefaultCameraFov;
        //デフォルトのカメラ遠視距離
        public float DefaultCameraFarClip => allCmCameraBaseInfoDic_[CurrentCMCameraInfo.CMCameraType].DefaultCameraFarClip;


        //イベントカメラ再生前のカメラタイプをキャッシュ
        public void UpdateLastEventCameraType() => checkAndRemoveLaseEventTempCamera();

        //カメラはNullではないか
        public bool HasCMCamera => CurrentCMCamera != null;


        //カメラキーはイベントに設定されているか
        public bool HasCameraKeyInCmCameraDic( CinemachineCameraTypes target ) => allCmCameraDic_ != null && allCmCameraDic_.ContainsKey( target );


        /// <summary>
        /// カメラ機能に用いる全てのカメラのディクショナリー(CinemachineCameraTypes,CinemachineVirtualCameraBase)
        /// </summary>
        public Dictionary<CinemachineCameraTypes, CinemachineVirtualCameraBase> allCmCameraDic_ { get; private set; } = new Dictionary<CinemachineCameraTypes, CinemachineVirtualCameraBase>();

        /// <summary>
        /// 最初のカメラ機能に用いる全てのカメラのディクショナリー情報(CinemachineCameraTypes,CameraBaseInfo)
        /// </summary>
        public Dictionary<CinemachineCameraTypes, CameraBaseInfo> allCmCameraBaseInfoDic_ = new Dictionary<CinemachineCameraTypes, CameraBaseInfo>();

        /// <summary>
        /// CheckSwitchCameraBlend searches this list for the first entry whose type matches the
        /// camera being switched to. An empty list or no match leaves the brain's current default
        /// blend alone.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label( "デフォルトカメラの遷移情報" )]
        public List<CMCameraBlend> DefaultCmCameraBlendData = new List<CMCameraBlend>();

        /// <summary>
        /// Live record of type, targets, blend and hint for the active camera; SwitchCamera,
        /// PlayEventCamera and the Bind and Change methods mutate its members in place rather than
        /// replacing it. It starts as Default, which is why Awake's first switch relies on IsInited
        /// still being false.
        /// </summary>
        [field: SerializeField, NaughtyAttributes.Label( "現在使用中のカメラタイプ" )]
        public CmCameraInfo CurrentCMCameraInfo { get; private set; } = new CmCameraInfo()
        {
            CMCameraType = CinemachineCameraTypes.Default,
            FollowTarget = null,
            LookAtTarget = null,
            BlendHint = CinemachineVirtualCameraBase.BlendHint.None
        };

        /// <summary>
        /// Snapshot filled by CreateCameraInfoCache. CancelCameraEvent falls back to it when given
        /// no info, and EndCameraEvent restores from it and then replaces it with a fresh
        /// CmCameraInfo.
        /// </summary>
        [field: SerializeField, NaughtyAttributes.Label( "イベントカメラを再生する前のカメラデータキャッシュ" )]
        public CmCameraInfo CacheCameraInfo { get; private set; } = new CmCameraInfo()
        {
            CMCameraType = CinemachineCameraTypes.Default,
            FollowTarget = null,
            LookAtTarget = null,
            BlendHint = CinemachineVirtualCameraBase.BlendHint.None
        };

        /// <summary>
        /// The selected virtual camera, either a registered camera or a clone held in
        /// tempEventCameras_. Many methods dereference it without a check, so they need Awake's
        /// initial switch to have found a Default camera.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label( "現在使用中のカメラ" ), Space( 15 )]
        public CinemachineVirtualCameraBase CurrentCMCamera = null;

        /// <summary>
        /// Refreshed from UpdateCameraFollowOffset at the end of each successful SwitchCamera and
        /// PlayEventCamera.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label( "現在追跡のOffset" )]
        public Vector3 CurrentCameraFollowOffset = default;

        /// <summary>
        /// Found under this object in setup when not assigned; the target group methods log an
        /// error and do nothing while it is null.
        /// </summary>
        [field: SerializeField, NaughtyAttributes.Label( "複数ターゲットの追跡グループ" ), Space( 15 )]
        public CinemachineTargetGroup TargetGroup { get; private set; } = null;
        /// <summary>
        /// Maps figure ids to the transforms added through AddTargetToTargetGroup, so targets can
        /// be removed by id and the master figure can survive ClearTargetGroupTargets(true).
        /// </summary>
        [field: SerializeField, NaughtyAttributes.Label( "現在追跡中のターゲット" ), Space( 15 )]
        public Dictionary<int, Transform> AddedTargetDic { get; private set; } = new Dictionary<int, Transform>();
        /// <summary>
        /// Stays -1 until BindMasterFigureId is called; binding does not add the figure to the
        /// group by itself.
        /// </summary>
        [field: SerializeField, NaughtyAttributes.Label( "メインの注目ターゲットのId" )]
        public int MasterFigureId { get; private set; } = -1;

        //カメラシェーク
        [field: SerializeField, NaughtyAttributes.Label( "カメラシェークの発信器" )]
        public CinemachineImpulseSource CameraImpulseSource { get; private set; } = null;

        //カメラキーの遷移
        [field: SerializeField, NaughtyAttributes.Label( "Cinemachineの遷移管理" )]
        public CinemachineBrain CinemachineBrain { get; private set; } = null;

        //カメラ回転用
        [field: SerializeField, NaughtyAttributes.Label( " カメラ回転のコンポーネント" )]
        public CinemachineOrbitalTransposer OrbitalTransposer { get; private set; } = null;

        //最後に使用されたイベントカメラのキータイプをキャッシュ
        private List<CinemachineVirtualCameraBase> tempEventCameras_ = new List<CinemachineVirtualCameraBase>();

        /// <summary>
        /// Last heading bias written by the rotation paths. CurrentCameraRotation falls back to it
        /// when no orbital transposer exists, and inheritHeadingBias reapplies it to the next
        /// camera.
        /// </summary>
        public float lastCameraRotation_ = 0f;
        /// <summary>
        /// Type of the most recent event camera. PlayEventCamera clones when asked for this same
        /// type, and the blend-finished handler resets it to the current type.
        /// </summary>
        public CinemachineCameraTypes lastEventCameraType_ = CinemachineCameraTypes.Default;

        /// <summary>
        /// Seconds for a heading blend. When the blend crosses the ±180 seam, each of the two legs
        /// gets half of this, so 0.4 gives two 0.2 second legs.
        /// </summary>
        [SerializeField, NaughtyAttributes.Label( "回転位置に移動するときBlendで必要な時間" )]
        public float RotationBlendDuration = 0.4f;

        /// <summary>
        /// Set at the end of Awake; until then SwitchCamera skips its same-type early return.
        /// </summary>
        [field: SerializeField, NaughtyAttributes.Label( "機能の初期化が完了か？" )]
        public bool IsInited { get; private set; } = false;

        /// <summary>
        /// Set true when a heading tween starts and composer damping is zeroed, and false on
        /// completion. It starts true, so the first small heading change resets damping to 1 when
        /// the camera has a composer. While it is true and GameMaster reports rotation locked,
        /// heading requests are ignored.
        /// </summary>
        public bool normalRotationDumping_ = true;
        /// <summary>
        /// Blocks SwitchCamera only; PlayEventCamera does not read it.
        /// </summary>
        public bool IsLockedSwitchCamera = false;

        /// <summary>
        /// Null check for TargetGroup that logs an error each time it fails, so a target group call
        /// made without a group still produces a log line.
        /// </summary>
        private bool hasTargetGroup_
        {
            get
            {
                var hasTargetGroup = TargetGroup != null;
                if ( hasTargetGroup == false )
                {
                    LogHelper.LogError( CinemachineCameraErrorMessageHelper.MsgTexts.NullTargetGroup );
                }
                return hasTargetGroup;
            }
        }

        /// <summary>
        /// Same pattern for the impulse source used by both shake paths.
        /// </summary>
        private bool hasCameraImpulseSource_
        {
            get
            {
                var hasCameraImpulseSource = CameraImpulseSource != null;
                if ( hasCameraImpulseSource == false )
                {
                    LogHelper.LogError( CinemachineCameraErrorMessageHelper.MsgTexts.NullCinemachineImpulseSource );
                }
                return hasCameraImpulseSource;
            }
        }

        /// <summary>
        /// Uses UnityEngine.Object's null comparison, so a destroyed object fails as well;
        /// processName goes into the log so the message names the rejecting call.
        /// </summary>
        private bool isValidValue( Object obj, string processName )
        {
            var isValid = obj != null;
            if ( isValid == false )
            {
                LogHelper.LogError( CinemachineCameraErrorMessageHelper.MsgTexts.NullInputValue, processName );
            }
            return isValid;
        }

        /// <summary>
        /// Per-type offset and lens values read once in setupCameraDictionary; the Default*
        /// properties return these even after the live camera has been changed.
        /// </summary>
        public struct CameraBaseInfo
        {
            public Vector3 DefaultOffset;
            public float DefaultCameraFov;
            public float DefaultCameraFarClip;
        }

        public delegate void CameraBlendStarted();
        public delegate void CameraBlendFinished();

        /// <summary>
        /// The single heading-blend sequence; checkIsNeedJumpToNextRotation checks IsActive on it
        /// so that a second blend does not start while one is playing.
        /// </summary>
        private DG.Tweening.Sequence rotationBlendManager_ = null;

        #region Debug用変数(デバッグシーンのみ使用)
        /// <summary>
        /// Static and read in Awake, so a DebugCameraFov set before this component awakes is added
        /// once to the starting camera's FOV.
        /// </summary>
        public static Vector3 DebugFollowOffset = Vector3.zero;
        public static float DebugCameraFov = 0;
        #endregion

        #region Engine method

        /// <summary>
        /// Order matters here. setup must fill the camera dictionary before the first switch, and
        /// the FOV adjustment must follow the switch so that it lands on the chosen camera's lens.
        /// </summary>
        public void Awake()
        {
            setup();

            // IsInited is still false here, so the switch to Default proceeds even though
            // CurrentCMCameraInfo already says Default; otherwise the driver would start with no
            // CurrentCMCamera.
            SwitchCamera( CinemachineCameraTypes.Default, false, false, false, false, false );

            // Adds the static debug FOV offset to the lens of whichever camera Default resolved to.
            // If there is none, it goes to Camera.main.
            ChangeCameraFOV( DebugCameraFov );

            // After each blend finishes, leftover event camera clones are destroyed and
            // lastEventCameraType_ is reset to the current type.
            OnCameraBlendFinished += UpdateLastEventCameraType;

            // From here on, a switch to the type already in use returns without doing anything.
            IsInited = true;
        }
        /// <summary>
        /// Edge detector on CinemachineBrain.IsBlending; the brain must be assigned, or bound
        /// through BindCinemachineBrain, before the first frame.
        /// </summary>
        private void Update()
        {
            if ( CinemachineBrain.IsBlending )
            {
                if ( isBlendingLastFrame_ == false )
                {
                    OnCameraBlendStarted?.Invoke();
                }

                isBlendingLastFrame_ = true;
            }
            else
            {
                // Fires the finish event on the first polled frame that is no longer blending; a
                // blend that starts and ends between two Update calls is never reported.
                if ( isBlendingLastFrame_ == true )
                {
                    OnCameraBlendFinished?.Invoke();

                    isBlendingLastFrame_ = false;
                }
            }
        }

        /// <summary>
        /// Debug mode is polled every frame, after all Update calls.
        /// </summary>
        private void LateUpdate()
        {
            Debug.CheckIsDebugMode();
        }

        #endregion

        #region Core method
        /// <summary>
        /// Fills in missing references and builds the camera dictionaries; it is called only from
        /// Awake.
        /// </summary>
        private void setup()
        {
            // The true argument includes inactive children, so a disabled target group is still
            // found.
            if ( TargetGroup == null )
            {
                TargetGroup = GetComponentInChildren<CinemachineTargetGroup>( true );
            }

            if ( CameraImpulseSource == null )
            {
                CameraImpulseSource = this.gameObject.AddComponentSingle<CinemachineImpulseSource>();
            }

            // Must run before any switch, because SwitchCamera and PlayEventCamera accept only the
            // types registered here.
            setupCameraDictionary();

            LogHelper = new CinemachineCameraErrorMessageHelper( this );
            Debug = new CinemachineCameraDebug( this );
        }

        /// <summary>
        /// Registers each child virtual camera whose name begins with an enum name. A camera named
        /// "Default (1)" splits at the space to "Default" and parses; Enum.TryParse also accepts a
        /// numeric token. A second camera of an already registered type is skipped with a warning,
        /// so the first one found wins.
        /// </summary>
        private void setupCameraDictionary()
        {
            var cameras = GetComponentsInChildren<CinemachineVirtualCameraBase>(true);
            foreach ( var c in cameras )
            {
                var nameStr = c.Name.Split( ' ' ).First();
                if ( System.Enum.TryParse( nameStr, out CinemachineCameraTypes type ) )
                {
                    if ( HasCameraKeyInCmCameraDic( type ) )
                    {
                        LogHelper.LogWarning( CinemachineCameraErrorMessageHelper.MsgTexts.FoundSameCameraTypes, c.Name );
                        continue;
                    }

                    // Both dictionaries get the same keys, so the Default* properties work for any
                    // type that SwitchCamera accepts.
                    allCmCameraDic_.Add( type, c );

                    var offset = Vector3.zero;

                    // The base offset is taken from a CinemachineCameraOffset whatever stage it
                    // applies after, unlike UpdateCameraFollowOffset, which counts only Body-stage
                    // offsets.
                    if ( c.TryGetComponent<CinemachineCameraOffset>( out var offsetComponent ) )
                    {
                        offset = offsetComponent.m_Offset;
                    }

                    // Lens values come from the camera state at setup time, before any FOV or far
                    // clip change, so they serve as the defaults to restore to.
                    allCmCameraBaseInfoDic_.Add( type, new CameraBaseInfo() { DefaultOffset = offset, DefaultCameraFov = c.State.Lens.FieldOfView, DefaultCameraFarClip = c.State.Lens.FarClipPlane } );
                }
            }
        }

        /// <summary>
        /// A null brain is refused with an error and the previous brain is kept; Update, the blend
        /// methods and the info caches all read this brain.
        /// </summary>
        public void BindCinemachineBrain( CinemachineBrain cinemachineBrain )
        {
            if ( cinemachineBrain == null )
            {
                LogHelper.LogError( CinemachineCameraErrorMessageHelper.MsgTexts.NullCinemachineBrain );
                return;
            }

            CinemachineBrain = cinemachineBrain;
        }
        #endregion

        #region MoveCamera

        /// <summary>
        /// CurrentCMCameraの座標系でカメラの位置を取得する
        /// </summary>
        /// <returns></returns>
        public Vector3 UpdateCameraFollowOffset()
        {
            //カメラが存在しないのでOffsetをVector.Zeroで返却
            if ( CurrentCMCamera == null == true )
            {
                return Vector3.zero;
            }

            //特殊なステージを指定しているのでOffsetをVector.Zeroで返却
            else if ( CurrentCMCamera.m_LockStageInInspector.AnyFast( i => !( i.Equals( CinemachineCore.Stage.Body ) ) ) == true )
            {
                // A camera that has any stage other than Body locked in the inspector reports a
                // zero offset.
                return Vector3.zero;
            }

            // The result is a CinemachineCameraOffset applied after Body, plus the Transposer's
            // follow offset, or the OrbitalTransposer's when there is no Transposer. An offset of
            // (0,1,0) with a follow offset of (0,3,-8) gives (0,4,-8).
            var cameraOffset = Vector3.zero;

            if ( CurrentCMCamera.VirtualCameraGameObject.TryGetComponent<CinemachineCameraOffset>( out var offsetComponent ) )
            {
                if ( offsetComponent.m_ApplyAfter == CinemachineCore.Stage.Body )
                {
                    cameraOffset += offsetComponent.m_Offset;
                }
            }

            if ( CurrentCMCamera.TryGetComponent<CinemachineVirtualCamera>( out var vCamera ) )
            {
                var transposer = vCamera.GetCinemachineComponent<CinemachineTransposer>();
                if ( transposer != null )
                {
                    cameraOffset += transposer.m_FollowOffset;
                    return cameraOffset;
                }

                var orbitalTransposer = vCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
                if ( orbitalTransposer != null )
                {
                    cameraOffset += orbitalTransposer.m_FollowOffset;
                    return cameraOffset;
                }
            }

            return cameraOffset;
        }

        /// <summary>
        /// Like UpdateCameraFollowOffset, but for any camera and without the
        /// CinemachineCameraOffset term, so it returns only the transposer follow offset.
        /// </summary>
        private Vector3 getCameraFollowOffset( CinemachineVirtualCameraBase targetVMCamera )
        {
            //カメラが存在しないのでOffsetをVector.Zeroで返却
            if ( targetVMCamera == null == true )
            {
                return Vector3.zero;
            }

            //特殊なステージを指定しているのでOffsetをVector.Zeroで返却
            else if ( targetVMCamera.m_LockStageInInspector.AnyFast( i => !( i.Equals( CinemachineCore.Stage.Body ) ) ) == true )
            {
                return Vector3.zero;
            }

            var cameraOffset = Vector3.zero;

            if ( targetVMCamera.TryGetComponent<CinemachineVirtualCamera>( out var vCamera ) )
            {
                var transposer = vCamera.GetCinemachineComponent<CinemachineTransposer>();
                if ( transposer != null )
                {
                    cameraOffset += transposer.m_FollowOffset;
                    return cameraOffset;
                }

                var orbitalTransposer = vCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
                if ( orbitalTransposer != null )
                {
                    cameraOffset += orbitalTransposer.m_FollowOffset;
                    return cameraOffset;
                }
            }

            return cameraOffset;
        }

        /// <summary>
        /// Copies sourceCamera's transposer follow offset onto setCamera. Nothing happens if either
        /// camera is null or has a non-Body stage locked. If setCamera has neither kind of
        /// transposer, the copy is dropped.
        /// </summary>
        public void SetCameraFollowOffset( CinemachineVirtualCameraBase sourceCamera, CinemachineVirtualCameraBase setCamera )
        {
            if ( sourceCamera.IsNull() || setCamera.IsNull() )
            {
                return;
            }
            //特殊なステージを指定しているので処理しない
            if ( sourceCamera.m_LockStageInInspector.AnyFast( i => !( i.Equals( CinemachineCore.Stage.Body ) ) ) == true )
            {
                return;
            }
            //特殊なステージを指定しているので処理しない
            if ( setCamera.m_LockStageInInspector.AnyFast( i => !( i.Equals( CinemachineCore.Stage.Body ) ) ) == true )
            {
                return;
            }
            var followOffset = getCameraFollowOffset( sourceCamera );

            // The Transposer takes priority, and the OrbitalTransposer is written only when no
            // Transposer is found, matching the read order in getCameraFollowOffset.
            if ( setCamera.TryGetComponent<CinemachineVirtualCamera>( out var vCamera ) )
            {
                var transposer = vCamera.GetCinemachineComponent<CinemachineTransposer>();
                if ( transposer != null )
                {
                    transposer.m_FollowOffset = followOffset;
                }
                else
                {
                    var orbitalTransposer = vCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
                    if ( orbitalTransposer != null )
                    {
                        orbitalTransposer.m_FollowOffset = followOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Sets an absolute FOV on the current virtual camera's lens, or on Camera.main when no
        /// virtual camera is selected; a selected camera that is not a CinemachineVirtualCamera is
        /// left unchanged.
        /// </summary>
        public void SetCameraFOV( float fov )
        {
            if ( CurrentCMCamera != null )
            {
                if ( CurrentCMCamera.TryGetComponent<CinemachineVirtualCamera>( out var virtualCamera ) )
                {
                    virtualCamera.m_Lens.FieldOfView = fov;
                }
            }
            else
            {
                Camera.main.fieldOfView = fov;
            }
        }
        //FOVの値を変更させる
        public void ChangeCameraFOV( float value )
        {
            // Relative form of SetCameraFOV: a lens at 40 with value 5 becomes 45, and a negative
            // value narrows it.
            if ( CurrentCMCamera != null )
            {
                if ( CurrentCMCamera.TryGetComponent<CinemachineVirtualCamera>( out var virtualCamera ) )
                {
                    virtualCamera.m_Lens.FieldOfView += value;
                }
            }
            else
            {
                Camera.main.fieldOfView += value;
            }
        }

        //カメラが描画される最大距離
        public void SetCameraFarClip( float farClipDistance )
        {
            // Follows the same target rules as SetCameraFOV; CurrentCameraFarClip reads the value
            // back.
            if ( CurrentCMCamera != null )
            {
                if ( CurrentCMCamera.TryGetComponent<CinemachineVirtualCamera>( out var virtualCamera ) )
                {
                    virtualCamera.m_Lens.FarClipPlane = farClipDistance;
                }
            }
            else
            {
                Camera.main.farClipPlane = farClipDistance;
            }
        }

        //複数対象追跡グループの対象数を取得
        public int GetTargetGroupTargetsCount()
        {
            // Returns 0, after logging an error, when no target group exists.
            if ( hasTargetGroup_ == false )
            {
                return 0;
            }
            return TargetGroup.m_Targets.Length;
        }

        //ブレンディング中かチェックする
        public bool IsCameraEndBlending()
        {
            // Returns false when no camera is selected; otherwise returns true while the brain is
            // still blending.
            if ( CurrentCMCamera == null )
            {
                return false;
            }

            return CinemachineBrain.IsBlending;
        }

        //カメラのスイッチを出来ないようにする
        public void LockSwitchCamera() => IsLockedSwitchCamera = true;
        //カメラのスイッチを出来るようにする
        public void UnlockSwitchCamera() => IsLockedSwitchCamera = false;

        //CinemachineCameraTypesの値を変えると、使用するカメラを変更する
        public void SwitchCamera( 
            CinemachineCameraTypes nextCameraType, 
            bool bindCurrentFollower = false, 
            bool bindCurrentLookAt = false,
            bool changeBlendBefore = false,
            bool inheritHeadingBias = false,
            bool checkBlend = false
            )
        {
            // The blend lookup runs before the early returns, so a matching entry changes the
            // brain's default blend even when the switch itself is skipped for being the same type
            // or locked.
            if ( checkBlend )
            {
                CheckSwitchCameraBlend( nextCameraType );
            }

            if ( CurrentCMCameraInfo.CMCameraType == nextCameraType && IsInited == true )
            {
                return;
            }

            if ( IsLockedSwitchCamera )
            {
                return;
            }

            // An unknown type leaves every camera as it was and only logs a warning.
            if ( HasCameraKeyInCmCameraDic( nextCameraType ) )
            {
                // Every registered camera and every surviving event clone is deactivated first, so
                // the camera activated below is the only one left live for the brain.
                foreach ( var cmVCamera in allCmCameraDic_.Values )
                {
                    cmVCamera.VirtualCameraGameObject.SetActive( false );
                }

                foreach ( var tempVCamera in tempEventCameras_ )
                {
                    if(tempVCamera.IsNull() )
                    {
                        continue;
                    }
                    tempVCamera.VirtualCameraGameObject.SetActive( false );
                }


                Vector3 currentOffset = Vector3.zero;
                // The new camera is moved to the old one's world position before activation, so it
                // starts from where the previous camera was. On the first switch there is no old
                // camera, and the new one keeps its own position.
                var useOffset = CurrentCMCamera.IsNull() == false;
                if(useOffset == true)
                {
                    currentOffset =  CurrentCMCamera.VirtualCameraGameObject.transform.position;
                }

                CurrentCMCameraInfo.CMCameraType = nextCameraType;
                CurrentCMCamera = allCmCameraDic_[ nextCameraType ];

                if ( useOffset == true )
                {
                    CurrentCMCamera.VirtualCameraGameObject.transform.position = currentOffset;
                }

                // Must follow the CurrentCMCamera assignment, because it looks up the orbital
                // transposer on the new camera and applies either the stored heading or the
                // camera's own.
                ResetOrbitalTransposer(inheritHeadingBias);

                CurrentCMCamera.VirtualCameraGameObject.SetActive( true );

                // Rebinding uses the targets stored in CurrentCMCameraInfo, so targets set on the
                // previous camera carry over; without these flags the new camera keeps whatever
                // Follow and LookAt it already had.
                if ( bindCurrentFollower == true )
                {
                    BindFollower( CurrentCMCameraInfo.FollowTarget, true );
                }

                if ( bindCurrentLookAt == true )
                {
                    BindLookAt( CurrentCMCameraInfo.LookAtTarget, true );
                }

                // Read after activation and rebinding, so the cached offset belongs to the new
                // camera.
                CurrentCameraFollowOffset = UpdateCameraFollowOffset();
            }
            else
            {
                LogHelper.LogWarning( CinemachineCameraErrorMessageHelper.MsgTexts.NotFoundTargetCameraType, nextCameraType );
            }
        }

        //直前のイベントカメラと同じイベントカメラ隔壁があったら、クリアする
        private void checkAndRemoveLaseEventTempCamera()
        {
            // Destroys every live clone except the current camera, clearing its Follow and LookAt
            // first, then drops null and destroyed entries from the list. The current clone is
            // skipped, so the camera in use is not removed here; it goes on a later finished blend
            // once another camera is current.
            foreach ( var i in tempEventCameras_ )
            {
                if(i.IsNull())
                {
                    continue;
                }

                if(CurrentCMCamera == i)
                {
                    continue;
                }

                CleanCameraTarget( i );

                UnityExtensions.Destroy( i.VirtualCameraGameObject, 0f );
            }

            tempEventCameras_.RemoveAll( i => i.IsNull() );

            // Recording the current type means the next PlayEventCamera call for this same type
            // will clone.
            lastEventCameraType_ = CurrentCMCameraInfo.CMCameraType;
        }

        /// <summary>
        /// Requires CurrentCMCamera to be set. The reference is cleared first, so a camera without
        /// an orbital transposer leaves rotation disabled rather than pointing at the previous
        /// camera's component.
        /// </summary>
        public void ResetOrbitalTransposer(bool inheritHeadingBias)
        {
            OrbitalTransposer = null;
            if ( CurrentCMCamera.VirtualCameraGameObject.TryGetComponent<CinemachineVirtualCamera>( out var vCamera ) )
            {
                OrbitalTransposer = vCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
                if ( OrbitalTransposer == null )
                {
                    //カメラ回転ができない
                    return;
                }

                // Both paths go through SetCameraHeadingRotation, which wraps the bias. Reapplying
                // the camera's own bias gives a difference of 0, so it never starts the heading
                // tween. Inheriting a stored heading that differs from the new camera's by more
                // than 45 degrees does start it.
                if ( inheritHeadingBias == true )
                {
                    SetCameraHeadingRotation( lastCameraRotation_ );
                }
                else
                {
                    SetCameraHeadingRotation( OrbitalTransposer.m_Heading.m_Bias );
                }
            }
        }
        /// <summary>
        /// カメラ状態をキャッシュする
        /// </summary>
        public void CreateCameraInfoCache()
        {
            // Snapshot of the current state, taken before an event camera plays. The blend is read
            // from the brain rather than from CurrentCMCameraInfo, and rotation and far clip come
            // from the live camera.
            CacheCameraInfo = new CmCameraInfo()
            {
                CMCameraType = CurrentCMCameraInfo.CMCameraType,
                FollowTarget = CurrentCMCameraInfo.FollowTarget,
                LookAtTarget = CurrentCMCameraInfo.LookAtTarget,
                Blend = CinemachineBrain.m_DefaultBlend,
                BlendHint = CurrentCMCameraInfo.BlendHint,
                CameraRotation = CurrentCameraRotation,
                CameraFarClip = CurrentCameraFarClip
            };
        }

        /// <summary>
        /// Writes the same snapshot into a caller-owned variable, so a caller can keep its own
        /// restore point and pass it to CancelCameraEvent.
        /// </summary>
        public void CreateCameraInfoCache( ref CmCameraInfo targetData )
        {
            targetData = new CmCameraInfo()
            {
                CMCameraType = CurrentCMCameraInfo.CMCameraType,
                FollowTarget = CurrentCMCameraInfo.FollowTarget,
                LookAtTarget = CurrentCMCameraInfo.LookAtTarget,
                Blend = CinemachineBrain.m_DefaultBlend,
                BlendHint = CurrentCMCameraInfo.BlendHint,
                CameraRotation = CurrentCameraRotation,
                CameraFarClip = CurrentCameraFarClip
            };
        }


        /// <summary>
        /// Selects an event camera and returns it, or returns null for an unregistered type. Asking
        /// for the same type as the previous event instantiates a copy of the registered camera
        /// under the same parent and makes the copy current, so it is a different virtual camera
        /// from the one last used. With autoPlay false, the camera is selected but left inactive
        /// for the caller to activate.
        /// </summary>
        public CinemachineVirtualCameraBase PlayEventCamera( CinemachineCameraTypes eventCameraType, bool autoPlay = false, bool inheritHeadingBias = false )
        {
            if ( HasCameraKeyInCmCameraDic( eventCameraType ) )
            {
                foreach ( var cmVCamera in allCmCameraDic_.Values )
                {
                    cmVCamera.VirtualCameraGameObject.SetActive( false );
                }

                // Kept so that its targets can be cleared when autoPlay activates the new camera.
                var lastCamera = CurrentCMCamera;

                if( lastEventCameraType_ == eventCameraType )
                {
                    var newCamera = Instantiate( allCmCameraDic_[eventCameraType].VirtualCameraGameObject, allCmCameraDic_[eventCameraType].VirtualCameraGameObject.transform.parent );

                    // Clones are tracked so that checkAndRemoveLaseEventTempCamera can destroy
                    // them after a later finished blend.
                    tempEventCameras_.Add( newCamera.GetComponent<CinemachineVirtualCameraBase>() );

                    CurrentCMCamera = tempEventCameras_.Last();
                }
                else
                {
                    CurrentCMCamera = allCmCameraDic_[eventCameraType];
                }

                lastEventCameraType_ = eventCameraType;
                // The clone reports the registered type, so the Default* properties treat it as
                // that type.
                CurrentCMCameraInfo.CMCameraType = eventCameraType;

                ResetOrbitalTransposer(inheritHeadingBias);
                if ( autoPlay == true )
                {
                    CleanCameraTarget( lastCamera );
                    CurrentCMCamera.VirtualCameraGameObject.SetActive( true );
                }

                CurrentCameraFollowOffset = UpdateCameraFollowOffset();

                return CurrentCMCamera;
            }
            else
            {
                LogHelper.LogWarning( CinemachineCameraErrorMessageHelper.MsgTexts.NotFoundTargetCameraType, eventCameraType );
                return null;
            }
        }

        /// <summary>
        /// Returns from an event to cmCameraInfo, or to CacheCameraInfo when the argument is null.
        /// The targets go into CurrentCMCameraInfo first; BindFollower and BindLookAt ignore null
        /// targets and keep the previous ones. The event camera's targets are then cleared, and
        /// SwitchCamera rebinds them to the restored camera while inheriting the heading. If the
        /// restored type equals the current type, or switching is locked, SwitchCamera returns
        /// early and no camera change happens.
        /// </summary>
        public void CancelCameraEvent(CmCameraInfo cmCameraInfo = null)
        {
            if ( Debug.IsDebugMode == true )
            {
                Debug.ExitDebugCameraMode();
            }

            if(cmCameraInfo == null )
            {
                cmCameraInfo = CacheCameraInfo;
            }
            BindFollower( cmCameraInfo.FollowTarget, true );
            BindLookAt( cmCameraInfo.LookAtTarget, true );

            // Must come after the Bind calls, which also set Follow and LookAt on this event
            // camera; clearing afterwards leaves it detached from the targets.
            CleanCameraTarget( CurrentCMCamera );

            ChangeBlend( cmCameraInfo.Blend, true );
            ChangeBlendHint( cmCameraInfo.BlendHint, true );
            SwitchCamera( cmCameraInfo.CMCameraType, true, true, true, true, false );
        }

        /// <summary>
        /// Restores targets, blend and hint from the cache without switching cameras, then discards
        /// the cache, so a later CancelCameraEvent with no argument no longer has this snapshot.
        /// </summary>
        public void EndCameraEvent()
        {
            //設定を戻す
            BindFollower( CacheCameraInfo.FollowTarget, true );
            BindLookAt( CacheCameraInfo.LookAtTarget, true );

            ChangeBlend( CacheCameraInfo.Blend, true );
            ChangeBlendHint( CacheCameraInfo.BlendHint, true );

            //キャッシュを消す
            CacheCameraInfo = new CmCameraInfo();
        }

        /// <summary>
        /// Clears Follow on the current camera, which must exist. With includeCurrentCache, the
        /// stored target is cleared as well, so a later rebind in SwitchCamera does not restore it.
        /// </summary>
        public void ClearCameraFollowTarget(bool includeCurrentCache = false)
        {
            if(includeCurrentCache == true )
            {
                CurrentCMCameraInfo.FollowTarget = null;
            }

            CurrentCMCamera.Follow = null;
        }

        /// <summary>
        /// LookAt counterpart of ClearCameraFollowTarget.
        /// </summary>
        public void ClearCameraLookAtTarget( bool includeCurrentCache = false )
        {
            if ( includeCurrentCache == true )
            {
                CurrentCMCameraInfo.LookAtTarget = null;
            }

            CurrentCMCamera.LookAt = null;
        }
        /// <summary>
        /// カメラFollower設定
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="autoBindToCurrentCamera">updateCurrentCmCameraをonにするのか</param>
        public void BindFollower( Transform target, bool autoBindToCurrentCamera = true )
        {
            // A null target is ignored, so this cannot clear a target; ClearCameraFollowTarget
            // does that. With autoBindToCurrentCamera false, only the stored info changes, and the
            // next SwitchCamera with bindCurrentFollower applies it.
            if ( target == null )
            {
                return;
            }

            CurrentCMCameraInfo.FollowTarget = target;

            if ( autoBindToCurrentCamera == true && HasCMCamera )
            {
                CurrentCMCamera.Follow = CurrentCMCameraInfo.FollowTarget;
            }
        }

        /// <summary>
        /// カメラのLookAtとしてターゲットを設定する
        /// </summary>
        /// <param name="target">ターゲット</param>
        public void BindLookAt( Transform target, bool autoBindToCurrentCamera = true )
        {
            // Same rules as BindFollower, for the LookAt target.
            if ( target == null )
            {
                return;
            }

            CurrentCMCameraInfo.LookAtTarget = target;

            if ( autoBindToCurrentCamera == true && HasCMCamera )
            {
                CurrentCMCamera.LookAt = CurrentCMCameraInfo.LookAtTarget;
            }
        }

        //Target の解除
        public void CleanCameraTarget( CinemachineVirtualCameraBase camera )
        {
            // Clears both targets on the given camera only; CurrentCMCameraInfo keeps them, so
            // they can be rebound later.
            RemoveFollower( camera );
            RemoveLookAt( camera );
        }

        //Follow解除
        public void RemoveFollower( CinemachineVirtualCameraBase target )
        {
            // A null camera is ignored here and in RemoveLookAt.
            if ( target == null )
            {
                return;
            }

            target.Follow = null;
        }

        //LookAt解除
        public void RemoveLookAt( CinemachineVirtualCameraBase target )
        {
            if ( target == null )
            {
                return;
            }

            target.LookAt = null;
        }

        /// <summary>
        /// Takes the first matching entry in DefaultCmCameraBlendData and applies it to the brain
        /// at once.
        /// </summary>
        public void CheckSwitchCameraBlend( CinemachineCameraTypes nextCameraType )
        {
            if ( DefaultCmCameraBlendData.IsEmpty() )
            {
                return;
            }

            var blend = DefaultCmCameraBlendData.FindIndex( i => i.CMCameraType == nextCameraType );

            if ( blend < 0 )
            {
                return;
            }

            ChangeBlend( DefaultCmCameraBlendData[blend].Blend, true );
        }

        /// <summary>
        /// カメラの遷移をチェンジする
        /// </summary>
        /// <param name="blend">遷移</param>
        /// <param name="autoBindToCinemachineBrain">遷移Brainへ適応するか</param>
        public void ChangeBlend( CinemachineBlendDefinition blend, bool autoBindToCinemachineBrain = true )
        {
            // The blend is always stored in CurrentCMCameraInfo; the brain's default blend is set
            // only when autoBindToCinemachineBrain is true.
            CurrentCMCameraInfo.Blend = blend;
            if ( autoBindToCinemachineBrain == true )
            {
                CinemachineBrain.m_DefaultBlend = blend;
            }
        }

        /// <summary>
        /// Stored in CurrentCMCameraInfo and, when requested, applied to the current camera's
        /// transitions if it is a CinemachineVirtualCamera. A current camera must exist when
        /// autoBindToCurrentCamera is true.
        /// </summary>
        public void ChangeBlendHint( CinemachineVirtualCameraBase.BlendHint blendHit, bool autoBindToCurrentCamera = true )
        {
            CurrentCMCameraInfo.BlendHint = blendHit;

            if ( autoBindToCurrentCamera == true )
            {
                if ( CurrentCMCamera.TryGetComponent<CinemachineVirtualCamera>( out var vCamera ) )
                {
                    vCamera.m_Transitions.m_BlendHint = blendHit;
                }
            }
        }

        /// <summary>
        /// カメラのFollowを中心とした位置補正
        /// </summary>
        /// <param name="offset"></param>
        public void SetCameraPositionOffset(Vector3 offset)
        {
            if ( HasCMCamera )
            {
                if(CurrentCMCamera.VirtualCameraGameObject.TryGetComponent<CinemachineCameraOffset>(out var cmOffset))
                {
                    // The sign is inverted, so an offset of (0,1,0) becomes an m_Offset of
                    // (0,-1,0). A camera without a CinemachineCameraOffset only logs a warning.
                    cmOffset.m_Offset = -offset;
                }
                else
                {
                    LogHelper.LogWarning( CinemachineCameraErrorMessageHelper.MsgTexts.NullCinemachineCameraOffset, CurrentCMCamera.Name );
                }
            }
        }

        /// <summary>
        /// Followを中心とした角度補正
        /// </summary>
        /// <param name="rotation"></param>
        public void SetCameraHeadingRotation(float rotation)
        {
            // Without an orbital transposer the call does nothing. Otherwise the angle is wrapped
            // to -180..180 and compared with the current bias to choose between a direct write and
            // a tween.
            if(OrbitalTransposer == null )
            {
                return;
            }

            rotationToCinemachineBias( ref rotation );

            checkIsNeedJumpToNextRotation( OrbitalTransposer.m_Heading.m_Bias, rotation );
        }

        /// <summary>
        /// Wraps the difference into -180..180 and returns its size, which is the shorter way round
        /// for inputs already in -180..180. For 170 and -170, the raw difference 340 becomes -20,
        /// giving 20.
        /// </summary>
        public float GetAngleDifference(float angle1, float angle2)
        {
            float difference = angle1 - angle2;

            if ( difference > 180 )
            {
                difference -= 360;
            }
            else if ( difference < -180 )
            {
                difference += 360;
            }

            return Mathf.Abs(difference);
        }

        /// <summary>
        /// Chooses how a new heading reaches the orbital transposer. When GameMaster's field and
        /// camera exist, requests are dropped while the flag is set and GameMaster reports rotation
        /// locked; a jump over JUMP_CUT_ROTATION plays a tween, and smaller changes restore damping
        /// and write the bias directly. Without GameMaster's camera, the bias is written directly.
        /// </summary>
        private void checkIsNeedJumpToNextRotation( float lastRotation, float rotation )
        {
            if ( GameMaster.ReadField != null && GameMaster.ReadField.Camera != null )
            {
                if ( normalRotationDumping_ == true && GameMaster.Camera.Info.RotationLocked == true )
                {
                    return;
                }
                // lastRotation is the bias the transposer holds now; rotation is the wrapped
                // target.
                if ( GetAngleDifference( lastRotation, rotation ) > JUMP_CUT_ROTATION )
                {
                    // A blend starts when damping is in its normal state (false) or no blend is
                    // running. The flag flips to true before the sequence is built so that
                    // re-entrant calls hit the guard above.
                    if ( normalRotationDumping_ == false || rotationBlendManager_.IsActive() == false )
                    {
                        // GameMaster's lock taken here is released only in OnComplete, after
                        // damping has been restored.
                        GameMaster.Camera.RotationLock();
                        normalRotationDumping_ = true;
                        //すり替える
                        var startValue = OrbitalTransposer.m_Heading.m_Bias;
                        // The signed raw difference decides whether the tween has to cross the
                        // ±180 seam.
                        var diffValue = lastRotation - rotation;
                        // The transposer is captured, so the tween keeps writing to the component
                        // it started on even if ResetOrbitalTransposer later replaces
                        // OrbitalTransposer.
                        var blendTransposer = OrbitalTransposer;


                        rotationBlendManager_ = DOTween.Sequence();

                        // Composer damping is zeroed for the length of the tween, so the aim
                        // follows the changing heading without lag; OnComplete sets it back to 1.
                        tryChangeCameraAimDumping( 0, 0 );

                        //方向変換
                        if ( diffValue == 270 )
                        {
                            // A raw difference of exactly ±270 is a 90 degree turn the other way.
                            // For 170 to -100, the difference 270 moves the start to -190 and
                            // falls through to a single tween from -190 to -100.
                            startValue -= 360;
                            diffValue = -90;
                        }
                        else if ( diffValue == -270 )
                        {
                            startValue += 360;
                            diffValue = 90;
                        }

                        // Differences over 180 cross the seam in two linear legs. For 150 to -60
                        // (difference 210), the first leg runs from 150 to 180 and the second from
                        // -180 to -60, 150 degrees in total instead of 210.
                        if ( diffValue > 180 )
                        {
                            rotationBlendManager_.Append
                            (
                                DOTween.To(
                                    () => startValue, 
                                    (x) => startValue = x, 
                                    180,
                                    RotationBlendDuration / 2
                                )
                                .SetEase( Ease.Linear )
                            );

                            // The getter returns a constant, so this leg starts at -180 whatever
                            // startValue holds when it begins.
                            rotationBlendManager_.Append
                            (
                                DOTween.To(
                                    () => -180f,
                                    (x) => startValue = x,
                                    rotation,
                                    RotationBlendDuration / 2
                                )
                                .SetEase( Ease.Linear )
                            );
                        }
                        else if( diffValue < -180 )
                        {
                            // Mirror case: for -150 to 60 (difference -210), the legs run from
                            // -150 to -180 and from 180 to 60.
                            rotationBlendManager_.Append
                            (
                                DOTween.To(
                                    () => startValue,
                                    (x) => startValue = x,
                                    -180,
                                    RotationBlendDuration / 2
                                )
                                .SetEase( Ease.Linear )
                            );

                            rotationBlendManager_.Append
                            (
                                DOTween.To(
                                    () => 180f,
                                    (x) => startValue = x,
                                    rotation,
                                    RotationBlendDuration / 2
                                )
                                .SetEase( Ease.Linear )
                            );
                        }
                        else
                        {
                            // A turn that needs no seam crossing uses one eased tween over the
                            // full duration.
                            rotationBlendManager_.Append
                            (
                                DOTween.To(
                                    () => startValue,
                                    (x) => startValue = x,
                                    rotation,
                                    RotationBlendDuration
                                )
                                .SetEase( Ease.OutQuart )
                            );
                        }

                        // The tweens write only the local startValue; this callback copies it to
                        // the bias on every update and keeps lastCameraRotation_ in step.
                        rotationBlendManager_.OnUpdate
                        (
                            () =>
                            {
                                blendTransposer.m_Heading.m_Bias = startValue;
                                lastCameraRotation_ = blendTransposer.m_Heading.m_Bias;
                            }
                        );

                        // Completion clears the flag, restores damping to 1 and releases
                        // GameMaster's lock, so the guard no longer blocks new requests.
                        rotationBlendManager_.OnComplete
                        (
                            () =>
                            {
                                normalRotationDumping_ = false;
                                tryChangeCameraAimDumping( 1, 1 );
                                GameMaster.Camera.RotationUnlock();
                            }
                        );
                        rotationBlendManager_.Play();
                    }
                }
                else
                {
                    //dump消去
                    if ( normalRotationDumping_ == true )
                    {
                        // The flag is cleared only when a composer was found, so on a camera
                        // without one it stays true.
                        if ( tryChangeCameraAimDumping( 1, 1 ) == true )
                        {
                            normalRotationDumping_ = false;
                        }
                    }

                    OrbitalTransposer.m_Heading.m_Bias = rotation;
                    lastCameraRotation_ = OrbitalTransposer.m_Heading.m_Bias;
                }
            }
            else
            {
                OrbitalTransposer.m_Heading.m_Bias = rotation;
                lastCameraRotation_ = OrbitalTransposer.m_Heading.m_Bias;
            }
        }

        private void checkIsNeedJumpCutRotation( float lastRotation, float rotation)
        {
            if(GetAngleDifference(lastRotation, rotation) > JUMP_CUT_ROTATION )
            {
                if ( normalRotationDumping_ == false )
                {
                    if ( tryChangeCameraAimDumping( 0, 0 ) == true )
                    {
                        normalRotationDumping_ = true;
                    }
                }
            }
            else
            {
                if ( normalRotationDumping_ == true )
                {
                    if ( tryChangeCameraAimDumping( 1, 1 ) == true )
                    {
                        normalRotationDumping_ = false;
                    }
                }
            }

            OrbitalTransposer.m_Heading.m_Bias = rotation;
            lastCameraRotation_ = OrbitalTransposer.m_Heading.m_Bias;
        }

        /// <summary>
        /// Writes both composer dampings on the current camera and reports whether a
        /// CinemachineComposer existed; it also returns false when the camera is not a
        /// CinemachineVirtualCamera.
        /// </summary>
        private bool tryChangeCameraAimDumping(float horizontalDamping, float verticalDamping)
        {
            if ( CurrentCMCamera.TryGetComponent<CinemachineVirtualCamera>( out var vCamera ) )
            {
                var composer = vCamera.GetCinemachineComponent<CinemachineComposer>();
                if ( composer != null )
                {
                    composer.m_HorizontalDamping = horizontalDamping;
                    composer.m_VerticalDamping = verticalDamping;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// カメラの位置を絶対位置で設定する関数
        /// この処理は、対象のVMCameraに反映する値を直接書き換える
        /// </summary>
        /// <param name="pos">絶対位置</param>
        public void SetCameraPosition(Vector3 pos)
        {
            // Writes the current virtual camera's transform directly; CurrentCMCamera must be set,
            // as in the three methods below.
            CurrentCMCamera.transform.position = pos;
        }

        /// <summary>
        /// カメラの角度を絶対位置で設定する関数
        /// この処理は、対象のVMCameraに反映する値を直接書き換える
        /// </summary>
        /// <param name="rotation">絶対位置</param>
        public void SetCameraRotation( Quaternion rotation )
        {
            CurrentCMCamera.transform.rotation = rotation;
        }

        /// <summary>
        /// カメラの位置を"現在に"値を足して動かす
        /// この処理は、対象のVMCameraに反映する値を直接書き換える
        /// </summary>
        /// <param name="pos">位置</param>
        public void MoveCamera(Vector3 pos, Space relativeTo = Space.Self)
        {
            CurrentCMCamera.transform.Translate(pos, relativeTo);
        }

        /// <summary>
        /// カメラの位置を"現在に"値を足して回転させる
        /// この処理は、対象のVMCameraに反映する値を直接書き換える
        /// </summary>
        /// <param name="pos">位置</param>
        public void RotateCamera(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            CurrentCMCamera.transform.Rotate(axis, angle, relativeTo);
        }

        /// <summary>
        /// direction is scaled by Time.deltaTime, so it is in degrees per second: 90 over a 0.02
        /// second frame adds 1.8 degrees. The result is wrapped in place and never goes through the
        /// jump-cut tween.
        /// </summary>
        public void RotationCamera( float direction )
        {
            if ( OrbitalTransposer == null )
            {
                //この場合、回転機能が使用できないカメラを使っているのでなにもしない
                return;
            }
            OrbitalTransposer.m_Heading.m_Bias += direction * Time.deltaTime;

            rotationToCinemachineBias( ref OrbitalTransposer.m_Heading.m_Bias );
            lastCameraRotation_ = OrbitalTransposer.m_Heading.m_Bias;
        }
        /// <summary>
        /// Wraps an angle into -180..180 using C#'s remainder, which keeps the dividend's sign. 190
        /// gives (370 % 360) - 180 = -170, and -190 gives (-370 % 360) + 180 = 170; values already
        /// in range are untouched.
        /// </summary>
        private void rotationToCinemachineBias(ref float rotation)
        {
            if ( rotation > 180f )
            {
                // 1回回るから分ければ360を加える必要はない
                rotation = ((rotation + 180f) % 360f) - 180f;
            }
            else if ( rotation < -180f )
            {
                rotation = ( ( rotation - 180f ) % 360f ) + 180f;
            }
        }

        /// <summary>
        /// 注目対象グループの全部のターゲットを消去する
        /// </summary>
        /// <param name="keepMasterFigure">メインのキャラは消去しないのか</param>
        public void ClearTargetGroupTargets(bool keepMasterFigure = false)
        {
            // Both paths empty the group's member array directly.
            if ( hasTargetGroup_ == false )
            {
                return;
            }

            // Keeps only the master id in AddedTargetDic and re-adds its transform; if the master
            // id was never added, the group ends up empty.
            if(keepMasterFigure == true)
            {
                TargetGroup.m_Targets = new CinemachineTargetGroup.Target[0];

                foreach(var key in AddedTargetDic.Keys.ToArray() )
                {
                    if(key == MasterFigureId)
                    {
                        continue;
                    }

                    AddedTargetDic.Remove( key );
                }

                if ( AddedTargetDic.TryGetValue( MasterFigureId, out var masterTarget ) )
                {
                    AddTargetToTargetGroup( masterTarget, MasterFigureId );
                }
            }
            else
            {
                TargetGroup.m_Targets = new CinemachineTargetGroup.Target[0];
                AddedTargetDic = new Dictionary<int, Transform>();
            }
        }

        /// <summary>
        /// Only records the id. The figure must also be added through AddTargetToTargetGroup under
        /// this id to be kept by ClearTargetGroupTargets(true).
        /// </summary>
        public void BindMasterFigureId(int figureId)
        {
            MasterFigureId = figureId;
        }

        //注目対象を複数に追跡するのグループから対象を登録する
        public void AddTargetToTargetGroup(Transform target, int figureId = -999, float weight = 1f, float radius = 1f)
        {
            // Logs and returns when there is no group or no target. figureId -999 adds the target
            // without an id mapping; any other id is stored in AddedTargetDic or overwrites the
            // existing entry.
            if ( hasTargetGroup_ == false )
            {
                return;
            }
            if ( isValidValue( target, "AddTargetToTargetGroup" ) == false )
            {
                return;
            }

            // The id mapping is updated even when the transform is already in the group and the
            // add below only warns. Reusing an id for a new transform replaces the mapping, while
            // the old transform stays in the group.
            if(figureId != -999 )
            {
                if ( AddedTargetDic.ContainsKey( figureId ) == false )
                {
                    AddedTargetDic.Add( figureId, target );
                }
                else
                {
                    AddedTargetDic[figureId] = target;
                }
            }


            if ( TargetGroup.FindMember( target ) == -1 )
            {
                TargetGroup.AddMember( target, weight, radius );
            }
            else
            {
                LogHelper.LogWarning( CinemachineCameraErrorMessageHelper.MsgTexts.SameMemberAtTargetGroup, target );
            }
        }

        //注目対象を複数に追跡するのグループから対象を消去する
        public void RemoveTargetFromTargetGroup(int figureId)
        {
            // Removes by id from both the group and the dictionary; an unknown id, or one mapped
            // to a null transform, is left as it is.
            if ( hasTargetGroup_ == false )
            {
                return;
            }

            if(AddedTargetDic.ContainsKey( figureId ) && AddedTargetDic[figureId] != null )
            {
                if(TargetGroup.FindMember(AddedTargetDic[figureId]) >= 0 )
                {
                    TargetGroup.RemoveMember( AddedTargetDic[figureId] );
                }

                AddedTargetDic.Remove( figureId );
            }
        }

        /// <summary>
        /// Removes by transform from the group only. Any id in AddedTargetDic that maps to it is
        /// kept, so ClearTargetGroupTargets(true) can add it back if it is the master.
        /// </summary>
        public void RemoveTargetFromTargetGroup(Transform target)
        {
            if ( hasTargetGroup_ == false )
            {
                return;
            }
            if ( isValidValue( target, "RemoveTargetFromTargetGroup" ) == false )
            {
                return;
            }

            if( TargetGroup.FindMember(target) >= 0 )
            {
                TargetGroup.RemoveMember( target );
            }
        }

        //カメラシェーク
        public void CameraShake(float duration, float shakePower)
        {
            // Shakes straight down with a velocity scaled by the power: a power of 2 gives
            // (0,-2,0).
            CameraShake( duration, shakePower, Vector3.down * shakePower );
        }
        public void CameraShake(float duration, float shakePower, Vector3 velocity)
        {
            if ( hasCameraImpulseSource_ == false )
            {
                return;
            }

            // The duration is divided by GameSetting.Frame before being stored; a zero or negative
            // duration keeps the duration already in the definition.
            if ( duration > 0 )
            {
                CameraImpulseSource.m_ImpulseDefinition.m_ImpulseDuration = duration / GameSetting.Frame;
            }

            CameraImpulseSource.m_DefaultVelocity = velocity;
            CameraImpulseSource.GenerateImpulse( shakePower );
        }

        /// <summary>
        /// Replaces the source's definition with the given object and fires with the default force;
        /// later CameraShake calls with a positive duration then write into that same definition.
        /// </summary>
        public void CameraShakeWithCustomData(CinemachineImpulseDefinition cinemachineImpulseDefinition)
        {
            if ( hasCameraImpulseSource_ == false )
            {
                return;
            }

            CameraImpulseSource.m_ImpulseDefinition = cinemachineImpulseDefinition;

            CameraImpulseSource.GenerateImpulse();
        }

        #endregion
    }
}
