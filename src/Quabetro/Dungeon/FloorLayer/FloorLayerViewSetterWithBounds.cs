/*
 * Switches which dungeon floors are visible while a target is inside a box built from a set of
 * points, and restores the default view when it leaves. Points come from this object's children at
 * Start when UseChildeAsPoints is set, or from SetPoints and AddNewPointToBounds.
 * RecalculateBounds turns the points into the box. LateUpdate tests the box every frame and calls
 * EnterProcess or ExitProcess only when the inside state changes. EnterProcess stores the layer's
 * reset method in exitEvent, and ExitProcess runs and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Middleware;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.FloorLayer
{
    public class FloorLayerViewSetterWithBounds : FloorLayerViewSetterStaging
    {
        /// <summary>
        /// When true, the test uses the player figure's position from GameMaster instead of
        /// CheckTarget, but CheckTarget is still what gets passed to EnterProcess and ExitProcess.
        /// </summary>
        [Label("プレイヤーはターゲットとして使うか？")]
        public bool AutoUsePlayAsTarget = false;
        [Label("判定用のターゲット")]
        public Transform CheckTarget;

        /// <summary>
        /// Source points for the box. SetPoints and loadChildAsPoints replace them, and
        /// AddNewPointToBounds appends to them. LateUpdate ignores this object while fewer than
        /// three are held.
        /// </summary>
        [Label("頂点データ")]
        [ReadOnly]
        public List<Vector3> Points = new List<Vector3>();

        /// <summary>
        /// Only RecalculateBounds rebuilds this box, so editing Points directly leaves it stale.
        /// </summary>
        [Label("有効範囲(Bounds)")]
        [ReadOnly]
        public Bounds bounds = new Bounds();

        [Space(30f)]
        [Label("子供の位置は範囲頂点として利用するか")]
        public bool UseChildeAsPoints = false;

        [Label("ターゲットは範囲内にいるか？")]
        [ReadOnly]
        public bool IsInside = false;

        /// <summary>
        /// Holds this frame's containment result. Comparing it with IsInside makes enter and exit
        /// fire once per transition, not once per frame.
        /// </summary>
        private bool isEnter_ = false;

        public void Start()
        {
            if (UseChildeAsPoints && transform.childCount > 0)
            {
                loadChildAsPoints();
            }
        }

        [Button]
        private void loadChildAsPoints()
        {
            // Replaces the points with each direct child's world position. The box is rebuilt once
            // at the end, not once per child.
            Points.Clear();

            foreach (Transform child in transform)
            {
                AddNewPointToBounds(child.transform.position, false);
            }

            RecalculateBounds();
        }

        public void SetPoints(
            IEnumerable<Vector3> points,
            bool updateBounds = true)
        {
            Points.Clear();
            Points.AddRange(points);
            // With updateBounds false, the old box stays in use until RecalculateBounds is called.
            if (updateBounds)
            {
                RecalculateBounds();
            }
        }

        public void AddNewPointToBounds(
            Vector3 point, bool updateBounds = true)
        {
            if (Points is null)
            {
                Points = new List<Vector3>();
            }
            Points.Add(point);

            if (updateBounds)
            {
                RecalculateBounds();
            }
        }

        /// <summary>
        /// Starts from a zero-size box at the average of the points, then grows it by a unit cube
        /// around each point, so the box reaches half a unit past the outermost points. For
        /// (0,0,0), (4,0,0) and (0,0,2) it gives min (-0.5,-0.5,-0.5) and max (4.5,0.5,2.5).
        /// Average throws InvalidOperationException when Points is empty.
        /// </summary>
        public void RecalculateBounds()
        {
            bounds = new Bounds(
                new Vector3(
                    Points.Average(i => i.x),
                    Points.Average(i => i.y),
                    Points.Average(i => i.z)),
                    Vector3.zero);

            foreach (var i in Points)
            {
                bounds.Encapsulate(new Bounds(i, Vector3.one));
            }
        }

        private void LateUpdate()
        {
            if (!GameMaster.Instance.GameStarted) { return; }
            if (!Activate || Points.Count < 3) { return; }

            if (AutoUsePlayAsTarget)
            {
                isEnter_ = bounds.Contains(GameMaster.ReadField.Player.Position.ToUnity());
            }
            else
            {
                isEnter_ = bounds.Contains(CheckTarget.position);
            }

            if (isEnter_ && !IsInside)
            {
                IsInside = true;
                EnterProcess(CheckTarget);
            }
            else if (!isEnter_ && IsInside)
            {
                IsInside = false;
                ExitProcess(CheckTarget);
            }
        }

        public override void EnterProcess(Transform other)
        {
            // Narrows floor visibility to VisibleRange and keeps the matching reset method, so the
            // exit can undo this change. The other parameter is not used.
            var visibleDungeonParently = GameManager.FloorLayerManager
                .FloorLayer;

            visibleDungeonParently.SetVisibleFloor(
                VisibleRange,
                false,
                false,
                false);

            exitEvent = visibleDungeonParently.ResetToDefaultVisibleFloor;
        }

        public override void ExitProcess(Transform other)
        {
            exitEvent?.Invoke();
            // Clearing the callback makes a second exit without a new enter do nothing.
            exitEvent = null;
        }

        /// <summary>
        /// Empty here, because this variant detects entry by polling in LateUpdate rather than
        /// through colliders.
        /// </summary>
        public override void OnTriggerEnterProcess(Collider other)
        {
        }

        public override void OnTriggerExitProcess(Collider other)
        {
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            foreach (Transform child in transform)
            {
                Gizmos.DrawSphere(child.position, 0.5f);
            }

            // Skips the box while bounds still equals the default zero box, which is the case
            // until the first rebuild.
            if (bounds != default)
            {
                Gizmos.matrix = Matrix4x4.identity;
                Gizmos.color = Color.blue;
                Gizmos.DrawWireCube(bounds.center, bounds.extents * 2f);
            }
        }
    }
}
