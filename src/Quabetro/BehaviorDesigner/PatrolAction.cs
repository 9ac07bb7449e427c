/*
 * Walks the figure from waypoint to waypoint along a patrol route, in order or at random, pausing
 * at each one. It builds on MoveToPosition. statusStart picks the first waypoint, calcDestination
 * feeds it to the base movement, and statusMove, after arrival and the pause, picks the next
 * waypoint and sends the base back to CalcPath. If IsNeedFindTarget is set, getting a target by
 * hate ends the patrol. blackBoard_.LeastFoundWayPointIndex tracks the current waypoint so a later
 * run can resume there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("設置した巡回ルートの座標を選んで移動…を繰りかえす.\n【Failure】: リストが空.\n【Running】: 移動中.\n")]

    [TaskName("固定ルート巡回")]
    public class PatrolAction : MoveToPosition
    {
        /// <summary> 巡回の間ターゲットを探すか？ </summary>
        [Header("巡回の間ターゲットを探すか？")]
        public bool IsNeedFindTarget = true;

        /// <summary> ランダムにターゲットのパティメンバーを狙うか？ </summary>
        [Header("ランダムにターゲットのパティメンバーを狙うか？")]
        public bool IsNotOverlapWithParty = true;

        /// <summary> ランダムで巡回点を選択するか </summary>
        [Header("ランダムで巡回点を選択するか")]
        public SharedBool RandomPatrol = (SharedBool)false;

        /// <summary> 前回の再度に探した巡回にか選択するか？ </summary>
        [Header("前回探した巡回点に移動か？")]
        public bool IsUseLeastFoundWayPoint = false;

        /// <summary> 巡回点での待ち時間 </summary>
        [Header("巡回点での待ち時間")]
        public SharedFloat WayPointPauseDuration = (SharedFloat)0f;

        [Header("回転を待つか？")]
        public bool IsWaitRotate = false;

        /// <summary> ウェイポイントのリスト </summary>
        private List<Transform> wayPoints = new List<Transform>();

        /// <summary> ウェイポイントのインデックス </summary>
        private int wayPointIndex_;

        /// <summary>
        /// -1 means the current waypoint has not been reached yet; on arrival it holds Time.time.
        /// </summary>
        private float wayPointReachedTime_;

        /// <summary> patrol pointを取得して、メモする </summary>
        protected override void statusStart()
        {
            // Reset to false in OnEnd.
            figureAi_.MoveController.IsWaitRotate = IsWaitRotate;
            wayPoints = getPatrolPoints();
            // With no waypoints the task runs at most one target search and ends without moving.
            if (wayPoints.Count == 0)
            {
                // 巡回コースが設定されていないときは何もしない
                if (IsNeedFindTarget)
                {
                    figureViewModel_.SetTargetByHate(IsNotOverlapWithParty);
                }
                end();
            }
            else
            {
                // Resumes from the recorded index, where -1 means none is recorded;
                // calcDestination handles an index that the current list is too short for.
                if (IsUseLeastFoundWayPoint && blackBoard_.LeastFoundWayPointIndex != -1)
                {
                    wayPointIndex_ = blackBoard_.LeastFoundWayPointIndex;
                    wayPointReachedTime_ = -1;
                }
                else
                {
                    findClosestPoint();
                }
                base.statusStart();
            }
        }

        private List<Transform> getPatrolPoints()
        {
            // The blackboard's own points come first, then the named route from the map, and an
            // empty route name gives an empty list.
            if (blackBoard_.PatrolPoints == null)
            {
                if (blackBoard_.PatrolWayName == string.Empty)
                {
                    return new List<Transform>();
                }

                return figureAi_.Map.GetPatrolPoints(blackBoard_.PatrolWayName).ToList();
            }

            return blackBoard_.PatrolPoints.PatrolPoints.ToList();
        }

        private void findClosestPoint()
        {
            float leastDistance = float.PositiveInfinity;
            float distance;
            for (int i = 0; i < wayPoints.Count; i++)
            {
                var position = wayPoints[i].position;
                distance = Vector3.Magnitude(transform.position - position);
                // <= lets a later waypoint win a tie. Example: distances [3,2,2] select index 2,
                // which is also stored on the blackboard.
                if (distance <= leastDistance)
                {
                    leastDistance = distance;
                    wayPointIndex_ = blackBoard_.LeastFoundWayPointIndex = i;
                }
            }
            wayPointReachedTime_ = -1;
        }
        
        protected override Vector3 calcDestination()
        {
            // An out-of-range index makes the destination the figure's own position.
            return wayPointIndex_ < wayPoints.Count ? wayPoints[wayPointIndex_].position : transform.position;
        }

        protected override void statusMove()
        {
            // This runs on every move step, before the arrival check, so finding a target stops
            // the patrol even mid-walk.
            if (IsNeedFindTarget)
            {
                figureViewModel_.SetTargetByHate(IsNotOverlapWithParty);
                if (figureData_.IsTargeting)
                {
                    end();
                    return;
                }
            }
            if (arrived_)
            {
                // Stamps the arrival time only on the first step after arriving.
                if (wayPointReachedTime_ == -1)
                {
                    wayPointReachedTime_ = Time.time;
                }
                // 指定されたtに経ったら次の巡回へ
                if (wayPointReachedTime_ + WayPointPauseDuration.Value <= Time.time)
                {
                    // Random mode re-rolls until it gets a different index; Random.Range's upper
                    // bound is exclusive, and with one waypoint the loop is skipped and the index
                    // stays. Sequential mode wraps, so with 3 points index 2 goes to 0.
                    if (RandomPatrol.Value)
                    {
                        // ランダムにつぎを選択
                        var nextIndex = wayPointIndex_;
                        while (nextIndex == wayPointIndex_ && wayPoints.Count > 1)
                        {
                            nextIndex = Random.Range(0, wayPoints.Count);
                        }
                        blackBoard_.LeastFoundWayPointIndex = wayPointIndex_ = nextIndex;
                    }
                    else
                    {
                        // 順番に次へ選択
                        blackBoard_.LeastFoundWayPointIndex = wayPointIndex_ = (wayPointIndex_ + 1) % wayPoints.Count;
                    }
                    // Cleared so that the next arrival stamps a new time.
                    wayPointReachedTime_ = -1;
                    // これやらないと目的地に止まって回転始めるずっと進んめないの
                    figureAi_.MoveController.Agent.isStopped = false;
                    // The new destination is searched and the base is put back into CalcPath to
                    // walk to it.
                    setDestination(calcDestination());
                    navigationAi_.SearchPath();
                    setStatus(States.CalcPath);
                }
                else
                {
                    // Holds the agent still during the pause, on every step until the time is up.
                    figureAi_.MoveController.StopAgent();
                }
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();
            figureAi_.MoveController.IsWaitRotate = false;
        }
        
        public override void OnDrawGizmos()
        {
            // Returns early when gizmos are off, and draws nothing even when they are on.
            if (!FigureAi.IsShowGizmos) return;
        }
    }
}
