/*
 * Each frame, builds a set of boxes spanning the cameras, the player and extra positions, then
 * hands them to every fade collector so they can hide objects that come between. CreateCache fills
 * FadeObjectCollectors with a floor, a common and a single collector fed from GroupPoint data.
 * LateUpdate calls DoRefresh, which first gathers party and look-ahead positions, then builds and
 * sorts the boxes, flags a forced update when the player's floor changed, and updates each
 * collector. Adding or removing sub-points re-evaluates the camera-event state, and the collectors
 * are unlocked when that state ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.ObjectGroup.InsideCheck;
using Quabetro.Middleware;
using Game;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    public class FadeObjectCollector : MonoBehaviour
    {
        /// <summary>
        /// Updated in list order by DoRefresh. Each CreateCache call appends three more collectors
        /// without clearing the list.
        /// </summary>
        [SerializeField]
        [Label("オブジェクトを消える処理")]
        public List<FadeObjectCollectorBase>
            FadeObjectCollectors = new List<FadeObjectCollectorBase>();

        /// <summary>
        /// Transforms registered through AddNewPointToSubBounds. Each frame their positions plus
        /// CameraBoundOffset are copied into PositionForBoundCheckList, and destroyed entries are
        /// skipped.
        /// </summary>
        [Label("他の一緒に計算して欲しいポイント")]
        public List<Transform> PointForBoundCheckList = new List<Transform>();

        /// <summary>
        /// Cleared and refilled on every DoRefresh, so values set in the inspector do not survive
        /// the first frame.
        /// </summary>
        [Label("他の一緒に計算して欲しい位置")]
        public List<Vector3> PositionForBoundCheckList = new List<Vector3>();

        [Label("カメラBoundのサイズ")]
        public Vector3 CameraBoundSize = new Vector3(8, 10, 8);

        /// <summary>
        /// Added to the camera-side box centre and to every sub-point position. The default lowers
        /// them by 6 units.
        /// </summary>
        [Label("カメラBoundのOffset")]
        public Vector3 CameraBoundOffset = new Vector3(0, -6f, 0f);

        /// <summary>
        /// Added to the player and party positions. The default raises them one unit above the
        /// figure's position.
        /// </summary>
        [Label("キャラクターBoundのOffset")]
        public Vector3 CharacterBoundOffset = new Vector3(0, 1f, 0f);

        /// <summary>
        /// Rebuilt every frame and sorted largest first. Its first entry is the player box.
        /// </summary>
        private List<Bounds> bounds_ = new List<Bounds>();
        private Bounds playerBounds_ = new Bounds();

        private FadeObjectCollectorUpdateEntity
            entity_ = new FadeObjectCollectorUpdateEntity();

        private InsideCheckDataEntity
            insideCheckDataEntity_ = new InsideCheckDataEntity();

        /// <summary>
        /// Start builds collectors only when this is false, and CreateCache sets it to true, so
        /// collectors already held are not rebuilt.
        /// </summary>
        public bool useCache = false;

        public bool OnCameraEvent = false;

        [Label("仲間の位置を利用するか？")]
        public bool IncludeNpcPositions = false;

        [Label("向き先の位置の追加判定を利用するか？")]
        public bool UseMoveForwardOffset = false;

        [Label("向き先の距離")]
        [ShowIf(nameof(UseMoveForwardOffset))]
        public float MoveForwardOffsetDistance = 5f;

        private Vector3 lastPlayerPosition_ = Vector3.zero;
        /// <summary>
        /// Starts at 0, so the first frame forces a fade update unless the player begins on floor
        /// 0.
        /// </summary>
        private int lastPlayerFloorIndex_ = 0;
        protected PlayerCamera PlayerCamera
        {
            get => GameManager.CameraHandler.PlayerCamera;
        }

        private void Start()
        {
            if (!useCache)
            {
                CreateCache();
            }
        }

        [Button]
        public void CreateCache(
            IEnumerable<GroupPoint> normalPoints = null,
            IEnumerable<GroupPoint> floorPoints = null,
            IEnumerable<GroupPoint> singlePoints = null)
        {
            var floorObjectCollector = FadeObjectCollectorFactory
                .Create(FadeObjectCollectorTypes.Floor);

            var objectCollector = FadeObjectCollectorFactory
                .Create(FadeObjectCollectorTypes.CommonObject);

            var singleCollector = FadeObjectCollectorFactory
                .Create(FadeObjectCollectorTypes.Single);

            // When either sequence counts as empty, all three collectors take this object's child
            // GroupPoints, split by type into Floor, Single and everything else, and singlePoints
            // is ignored.
            if (normalPoints.IsEmpty() || floorPoints.IsEmpty())
            {
                var points = GetComponentsInChildren<GroupPoint>();

                floorObjectCollector.Init(points
                    .Where(i => i.PointType == PointTypes.Floor)
                );
                objectCollector.Init(points
                    .Where(i => i.PointType != PointTypes.Floor
                        && i.PointType != PointTypes.Single)
                );
                singleCollector.Init(points
                    .Where(i => i.PointType == PointTypes.Single)
                );
            }
            else
            {
                floorObjectCollector.Init(floorPoints);
                objectCollector.Init(normalPoints);
                singleCollector.Init(singlePoints);
            }

            FadeObjectCollectors.Add(floorObjectCollector);
            FadeObjectCollectors.Add(objectCollector);
            FadeObjectCollectors.Add(singleCollector);

            useCache = true;
        }

        public void LateUpdate()
        {
            if (!GameMaster.Instance.GameStarted) { return; }
            if (!MonoSingleton<GameManager>.HasInstance) { return; }

            DoRefresh();
        }

        public void DoRefresh()
        {
            // Two camera positions are used: the current CM camera's transform and the game
            // camera, which can differ during blends or events.
            var cameraPosition = PlayerCamera
                .CameraDriver.CurrentCMCamera.transform.position;
            var mainCamera = this.PlayerCamera.GameCamera;
            var playerPosition = GameMaster.Player.Figure.Position.ToUnity()
                + CharacterBoundOffset;

            // The order matters: both lists are emptied first, party and look-ahead positions are
            // added next, and updateBounds then appends sub-points and builds one box per
            // position.
            bounds_.Clear();
            PositionForBoundCheckList.Clear();

            checkPartyMemberPosition();

            checkIsUsingMoveForwardOffset(playerPosition);

            // プレイヤーのposition等に応じたBoundsを作成する
            playerPosition = updateBounds(
                playerPosition,
                mainCamera.transform.position,
                cameraPosition);

            // Compared before the collectors run and saved only after, so the forced update is
            // seen for exactly one frame per floor change.
            bool forceUpdate = lastPlayerFloorIndex_
                != GameManager.FloorLayerManager.FloorLayer.PlayerFloor;

            // The same two entities are reused each frame and are given the lists themselves, not
            // copies.
            entity_.Bounds = bounds_;
            entity_.PlayerPosition = playerPosition;
            entity_.PositionForBoundCheckList = PositionForBoundCheckList;
            entity_.ForceUpdateFadeOut = forceUpdate;
            entity_.MainCamera = mainCamera;

            insideCheckDataEntity_.PlayerPosition = playerPosition;
            insideCheckDataEntity_.SubCheckPositions = PositionForBoundCheckList;

            // オブジェクトの更新
            for (int index = 0; index < FadeObjectCollectors.Count();
                index++)
            {
                FadeObjectCollectors[index]
                    .DoUpdate(entity_, insideCheckDataEntity_);
            }

            if (forceUpdate)
            {
                lastPlayerFloorIndex_ = GameManager.FloorLayerManager
                    .FloorLayer.PlayerFloor;
            }
        }

        private void checkPartyMemberPosition()
        {
            // Adds a party member only if its offset position lies inside the game camera's
            // frustum and the member is alive.
            if (!IncludeNpcPositions) { return; }

            var checkPlanes = GeometryUtility
                .CalculateFrustumPlanes(PlayerCamera.GameCamera);

            for (int i = 0; i < GameMaster.Player.Party.Members.Count(); i++)
            {
                var member = GameMaster.Player.Party.Members.ElementAt(i);

                var positionForBoundCheck = member.Position.ToUnity()
                    + CharacterBoundOffset;
                if (!GeometryUtility.TestPlanesAABB(
                    checkPlanes,
                    new Bounds(positionForBoundCheck, Vector3.zero)))
                {
                    continue;
                }

                // 折れて判定外に行くときはボックスを作らない
                if (!member.IsAlive) { continue; }

                PositionForBoundCheckList.Add(positionForBoundCheck);
            }
        }

        private void checkIsUsingMoveForwardOffset(Vector3 playerPosition)
        {
            // 移動方向に沿った追加Boundを作るタイプの場合
            if (!GameMaster.Player.Figure.CanMoving) { return; }

            if (UseMoveForwardOffset
                && GameManager.GameBoard.TryGetFigure(
                    GameMaster.Player.Figure.Id,
                    out var selfFigure))
            {
                // 前方約５ｍぐらいの位置で、かつNavMeshが上にあればそこに新しいPositionを追加する
                var forwardPos = playerPosition + GameMaster.Player
                    .Figure.Forward.ToUnity() * MoveForwardOffsetDistance;

                // 計算上のズレを補正し、NavMesh上の位置に近づける
                var forwardPosOnNavmesh = NavmeshUtility
                    .GetNearest(
                        forwardPos,
                        selfFigure)
                    .position;

                var upOffset = Vector3.up;

                // 前に壁がなければポジション追加する
                if (!Physics.Linecast(
                    playerPosition + upOffset,
                    forwardPosOnNavmesh + upOffset,
                    LayerTagPack.FieldLayerMask))
                {
                    PositionForBoundCheckList.Add(forwardPosOnNavmesh);
                }
            }
        }

        private Vector3 updateBounds(
            Vector3 playerPosition,
            Vector3 mainCameraPosition,
            Vector3 cmCameraPosition)
        {
            // カメラの位置から追加ポジションを作って判定対象に入れる
            var cameraBounds = new Bounds(
                (cmCameraPosition
                    + playerPosition
                    + mainCameraPosition) / 3.0f,
                Vector3.zero);

            cameraBounds.Encapsulate(new Bounds(
                (mainCameraPosition - playerPosition).normalized
                    * 5.0f + mainCameraPosition + CameraBoundOffset,
                CameraBoundSize));

            cameraBounds.Encapsulate(new Bounds(
                cmCameraPosition,
                CameraBoundSize));

            // extents times two equals size, so this copies cameraBounds before the player point
            // is added to it.
            playerBounds_ = new Bounds(
                cameraBounds.center,
                cameraBounds.extents * 2.0f);

            for (int i = 0; i < PointForBoundCheckList.Count; i++)
            {
                if (PointForBoundCheckList[i].IsNull()) { continue; }

                PositionForBoundCheckList.Add(
                    PointForBoundCheckList[i].position + CameraBoundOffset);
            }

            // プレイヤーのポジションを追加
            playerBounds_.Encapsulate(new Bounds(playerPosition, Vector3.zero));
            bounds_.Add(playerBounds_);

            // ほかのポイントやカメラも追加
            for (int i = 0;
                i < PositionForBoundCheckList.Count();
                i++)
            {
                // Sub-point boxes follow the camera box, but they take in the CM camera only as a
                // point and also include the sub-point itself.
                var bounds = new Bounds(
                    (cmCameraPosition
                        + PositionForBoundCheckList[i]
                        + mainCameraPosition) / 3.0f,
                    Vector3.zero);

                bounds.Encapsulate(new Bounds(
                    (mainCameraPosition - PositionForBoundCheckList[i])
                        .normalized * 5.0f
                            + mainCameraPosition
                            + CameraBoundOffset,
                    CameraBoundSize));

                bounds.Encapsulate(new Bounds(
                    cmCameraPosition,
                    Vector3.zero));

                bounds.Encapsulate(new Bounds(
                    PositionForBoundCheckList[i],
                    Vector3.zero));

                bounds_.Add(bounds);
            }

            // Sorted by squared size in descending order, so collectors meet the largest box
            // first.
            bounds_.Sort((a, b) => b.size.sqrMagnitude.CompareTo(
                a.size.sqrMagnitude));

            // Returned unchanged. DoRefresh stores it back into its local variable.
            return playerPosition;
        }

        public void AddNewPointToSubBounds(Transform target)
        {
            // Duplicates are ignored, and each real change re-evaluates the camera-event state.
            if (PointForBoundCheckList.Contains(target)) { return; }

            PointForBoundCheckList.Add(target);

            checkIsOnCameraEvent();
        }

        public void RemovePointFromSubBounds(Transform target)
        {
            if (!PointForBoundCheckList.Contains(target)) { return; }

            PointForBoundCheckList.Remove(target);

            checkIsOnCameraEvent();
        }

        private void checkIsOnCameraEvent()
        {
            // A camera event counts as active while any live sub-point's name contains "OnEvent".
            // Collectors are unlocked only on the change from active to inactive, not on every
            // removal.
            bool isCameraEvent = false;

            for (int i = 0; i < PointForBoundCheckList.Count; i++)
            {
                if (PointForBoundCheckList[i].IsNull()) { continue; }

                if (!PointForBoundCheckList[i].name.Contains("OnEvent"))
                {
                    continue;
                }

                isCameraEvent = true;
                break;
            }

            if (OnCameraEvent && !isCameraEvent)
            {
                for (int i=0; i< FadeObjectCollectors.Count(); i++)
                {
                    FadeObjectCollectors[i].DoUnlockAfterEventCameraProcessList();
                }
            }

            OnCameraEvent = isCameraEvent;
        }

        private void OnDrawGizmosSelected()
        {
            // Draws the boxes from the most recent refresh.
            if (bounds_ is not null)
            {
                Gizmos.matrix = Matrix4x4.identity;
                Gizmos.color = Color.red;
                foreach (var i in bounds_)
                {
                    Gizmos.DrawWireCube(i.center, i.extents * 2.0f);
                }
            }
        }
    }
}
