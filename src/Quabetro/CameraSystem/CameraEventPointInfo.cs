/*
 * Inspector settings for one camera event point, together with its current state, all read by
 * CameraEventPointAction. Most values take effect only when their matching Use* flag is true. The
 * event type is fixed by serialization, and the state changes only through ChangeState. Clone
 * makes a memberwise copy.
 */
using Cinemachine;
using Quabetro.Dungeon;
using UnityEngine;
using NaughtyAttributes;

namespace Quabetro.CameraSystem
{
    /// <summary>
    /// カメライベント情報
    /// </summary>
    public class CameraEventPointInfo : MonoBehaviour, ICloneable<CameraEventPointInfo>
    {
        [SerializeField]
        [Header("イベントカメラの種類")]
        public CinemachineCameraTypes CameraType = CinemachineCameraTypes.OnEvent;

        /// <summary>
        /// Private with a getter only, so code cannot change the type at runtime.
        /// </summary>
        [SerializeField]
        [Header("イベント動作の種類")]
        private EventPointType eventPointType_ = EventPointType.ActionByOther;

        /// <summary>
        /// Euler degrees, applied as a local rotation only for OnEvent with UseRotation on.
        /// </summary>
        [Header("カメラ予定回転数値(OnEvent専用)")]
        public Vector3 PointCameraRotation;

        [Header("カメラ予定回転数値(OnEventRotation専用)")]
        public float CameraRotation;

        /// <summary>
        /// Start negates its Y before the offset is used.
        /// </summary>
        [Header("カメラずれる程度")]
        public Vector3 PointCameraOffset;

        [Header("カメラFOV")]
        public float PointCameraFov;

        [Header("新しいカメラの最大限レンダリン距離")]
        public float ViewDistance;

        [Header("新しい霧のEndDistance")]
        public float FogEndDistance;

        [Header("新しい階層の見える幅")]
        public Vector2 VisibleFloor;

        [Header("開始Blendのカーブ")]
        public CinemachineBlendDefinition StartEventBlend;

        [Header("イベント開始ときカメラの回転遷移の処理パターン")]
        public CinemachineVirtualCameraBase.BlendHint StartBlendHint;

        [Header("終了Blendのカーブ")]
        public CinemachineBlendDefinition EndEventBlend;

        [Header("イベント終了ときカメラの回転遷移の処理パターン")]
        public CinemachineVirtualCameraBase.BlendHint EndBlendHint;

        /// <summary>
        /// Read-only in the inspector and changed through ChangeState. CancelEvent compares states
        /// with &lt;, so the numeric order of EventPointState matters.
        /// </summary>
        [SerializeField]
        [Header("現在イベントのState")]
        [ReadOnly]
        private EventPointState eventPointState_ = EventPointState.Idle;

        [Header("イベントが終わった後自動的に削除するかどうか")]
        public bool AutoDestroyAfterEnd = true;

        /// <summary>
        /// Seconds after reaching OnEventing before a non-forced cancel is accepted.
        /// </summary>
        [Header("演出が終わった後待つ時間")]
        public float ForceEndTime;

        [Header("条件でカメラの戻り処理を呼ぶかどうか")]
        public bool CancelByCalling = false;

        /// <summary>
        /// A value of 0 or below turns the delayed destroy off.
        /// </summary>
        [Header("条件でカメラの戻り処理が終わった後X時間あと自動的に削除するかどうか（0以上有効）")]
        public float AutoDestroyAfterCancelByCallingTime = 0f;

        [Header("カメラの回転を利用するかどうか")]
        public bool UseRotation = false;

        [Header("カメラのFOVを利用するかどうか")]
        public bool UseFov = true;

        /// <summary>
        /// If both this and UsePlayerPositionAsTarget are true, the event point is followed.
        /// </summary>
        [Header("このプレハブの位置に移動するかどうか")]
        public bool UseEventPointPositionAsTarget = false;

        [Header("プレイヤーの位置に移動するかどうか")]
        public bool UsePlayerPositionAsTarget = false;

        /// <summary>
        /// If both look-at flags are true, the event point wins.
        /// </summary>
        [Header("このプレハブの位置を注目するかどうか")]
        public bool UseLookAtEventPoint = true;

        [Header("プレイヤーの位置を注目するかどうか")]
        public bool UseLookAtPlayer = false;

        [Header("イベントからデフォルトに戻すときの遷移を使うか？")]
        public bool UseEndEventBlend = false;

        [Header("イベントからデフォルトに戻すときカメラの回転遷移のパターンを使うか？")]
        public bool UseEndEventBlendHint = false;

        [Header("カメラの描写距離をかわるか？")]
        public bool UseChangeViewDistance = false;

        [Header("グローバルFogのEnd距離をかわるか？")]
        public bool UseChangeFogEndDistance = false;

        [Header("階層の見える幅をかわるか？")]
        public bool UseChangeVisibleFloor = false;

        [Header("カメラをロックにするか？（ロックの内容は詳細をご覧ください）")]
        [Tooltip("ロックすると一時的にカメラの切り替えができない")]
        public bool NeedLockSwitchCamera = false;

        public EventPointType EventType=> eventPointType_;
        public EventPointState EventState=>eventPointState_;

        public void ChangeState(EventPointState newState)
        {
            eventPointState_ = newState;
        }

        /// <summary>
        /// A shallow copy, so reference-type members are shared with the source.
        /// </summary>
        public CameraEventPointInfo Clone()
        {
            return (CameraEventPointInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// Measures from a fixed StartPosition to the Target's current position. CancelDistance is in
    /// world units and is compared squared, and a null Target never cancels.
    /// </summary>
    public class AutoCancelWithDistanceInfo {
        public Vector3 StartPosition;
        public Transform Target;
        public float CancelDistance;
    }
}
