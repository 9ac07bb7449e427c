/*
 * Keeps a figure running away from its target or the player, IntervalMoveDis units at a time. Each
 * leg starts at the current position and tries the point straight away from the threat. Otherwise
 * it probes 15-degree steps around the whole circle, keeps walkable points and chooses the one
 * best aligned with the blend of facing and flee direction. A new leg is planned on arrival or
 * when the remaining path is within EndReachedDis, so the task keeps running; it ends at start
 * only if the first destination is the zero vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 設置した対象から逃げ続けるアクション.
    /// </summary>
    [TaskDescription("設置した対象からずっと逃げる。\n" +
                     "【Success】: 移動完了.\n" +
                     "【Running】: 移動中."

    )]
    [TaskName("無限逃げる")]
    public class FleeAction : MoveBase
    {
        // 扇型の角度(片方)
        private int angleInterval = 15;

        private List<Vector3> checkedPos = new();
        private Vector3 fleeStartPos; //逃げ始める際の距離.
        private Vector3 debugFinPos;

        /// <summary>
        /// Colliders on this layer block the ray from fleeStartPos toward a candidate node.
        /// </summary>
        private LayerMask layerMask = LayerMask.GetMask("Wall");

        [Header("誰から逃げるか")]
        public FigureAi.TargetType From;

        [Header("逃げる方向を再計算する距離")] 
        public float IntervalMoveDis;

        protected override void statusStart()
        {
            var goalPosition = calcDestination();
            // A zero destination ends the task before any path is requested.
            if (goalPosition.IsZero())
            {
                //捜索対象が見つからないとき、次に移動する
                end();
            }
            else
            {
                setDestination(goalPosition);
                setStatus(States.CalcPath);
            }
        }

        protected override void statusMove()
        {
            // A zero result keeps the previous destination instead of sending the figure to the
            // origin.
            if (arrived_)
            {
                Vector3 goalPosition = calcDestination();
                if (!goalPosition.IsZero())
                {
                    setDestination(goalPosition);
                }
            }
            
            // This check can pass in the same update as the arrival check above, in which case the
            // destination is computed twice.
            if (navigationAi_.remainingDistance <= EndReachedDis.Value) 
            {
                Vector3 goalPosition = calcDestination();
                if (!goalPosition.IsZero())
                {
                    setDestination(goalPosition);
                }
            }
        }


        protected override Vector3 calcDestination()
        {
            //逃げ開始位置を登録.
            fleeStartPos = transform.position;
            
            checkedPos.Clear();

            return FindFleeDestinetion();
        }

        private Vector3 FindFleeDestinetion()
        {
            //引数で指定したターゲットから、逃げる方向を算出する. 正規化済
            //= ターゲットと逃げ始める位置が異なっている際は反対側の位置へ、ターゲットがいない際は正面斜め向きに.
            Vector3 fleeDir = GetFleeDirection();

            //固定距離で正面に進める場合は、適当な値を返す
            Vector3 goalPos;
            // The fixed IntervalMoveDis is used for every leg rather than a speed-based distance.
            if (isWalkable(fleeStartPos + fleeDir * IntervalMoveDis, out Vector3 center))
            {
                Logger.Log("正後に逃げる", "Escape");
                debugFinPos = center;
                goalPos = center;
            }
            else
            {
                //角度15°間隔で
                int loopLength = 360 / angleInterval;
                // 360 / 15 = 24, so i runs 1 to 23 and probes 15 to 345 degrees both ways; the two
                // sets overlap, e.g. left 90 equals right 270.
                for (int i = 1; i < loopLength; i++)
                {
                    //左右に確認角度増加して、逃げる先を巣が.
                    bool leftIsWalkable =
                        isWalkable(
                            fleeStartPos +
                            Quaternion.Euler(0f, angleInterval * i, 0f) * fleeDir * IntervalMoveDis,
                            out var leftPoint);

                    bool rightIsWalkable =
                        isWalkable(
                            fleeStartPos +
                            Quaternion.Euler(0f, -angleInterval * i, 0f) * fleeDir * IntervalMoveDis,
                            out var rightPoint);

                    // At most one point per step is kept, and the left one wins when both are
                    // walkable.
                    if (leftIsWalkable)
                    {
                        checkedPos.Add(leftPoint);
                    }
                    else if (rightIsWalkable)
                    {
                        checkedPos.Add(rightPoint);
                    }
                }

                //調査した位置が足場にいる平面上の点の中から一番距離差が小さい位置を探す.
                float MinDistance = -1f;
                // Starting the best score at -1 lets any point qualify, since a dot product of
                // unit vectors is never below -1; ties go to the later point because of >=.
                Vector3 vector = Vector3.zero;

                foreach (var pos in checkedPos)
                {
                    // The score is 1 for a point lying straight along the sum of facing and flee
                    // direction and drops as the angle grows.
                    Vector3 fleeAngle1 = (transform.forward + fleeDir.normalized).normalized;
                    Vector3 fleeAngle2 = (pos - transform.position).normalized;

                    //内積で距離を判断する.
                    if (Vector3.Dot(fleeAngle2, fleeAngle1) >= MinDistance)
                    {
                        MinDistance = Vector3.Dot(fleeAngle2, fleeAngle1);
                        vector = pos;
                    }
                }

                // Valid() decides between the best-aligned point and the point farthest from
                // fleeStartPos.
                if (checkedPos.Valid())
                {
                    goalPos = vector;
                }
                else
                {
                    //逃げられる位置見つからない場合、逃げ始めた位置から一番遠い位置を返す.
                   Vector3 finalReturn = checkedPos.OrderByDescending(x => Vector3.Distance(fleeStartPos, x)).FirstOrDefault();
                   goalPos = finalReturn;
                }
            }

            return goalPos;
        }
        
        private Vector3 GetFleeDirection() 
        {
            // Only Target and Player set a direction; any other From value leaves zero, so every
            // probe sits at fleeStartPos.
            Vector3 fleeDir =  Vector3.zero;

            switch (From)
            {
                case FigureAi.TargetType.Target:
                {
                    // Without a held target the figure flees backward.
                    if (figureViewModel_.Figure.IsTargeting)
                    {
                        var targetPos = figureAi_.GetFigure(FigureAi.TargetType.Target).Transform.position;
                        fleeDir = (fleeStartPos - targetPos).normalized;
                    }
                    else
                    {
                        fleeDir = -transform.forward;
                    }
                }
                    break;
                case FigureAi.TargetType.Player:
                {
                    var targetPos = figureAi_.GetFigure(FigureAi.TargetType.Player).Transform.position;
                    fleeDir = (fleeStartPos - targetPos).normalized;
                }
                    break;
            }
            return fleeDir;
        }
        

        private bool isWalkable(Vector3 pos, out Vector3 goal)
        {
            var nearestNodeInfo = AstarPath.active.GetNearest(pos);

            //そのまんま障害物判定
            bool physicsRayIsWalkable = !Physics.Raycast(
                this.fleeStartPos,
                (nearestNodeInfo.position - this.fleeStartPos).normalized, this.IntervalMoveDis, layerMask
            );

            //道がある 間に障害物がない 目的座標の近い座標にあるか
            if (nearestNodeInfo.node.Walkable && physicsRayIsWalkable &&
                Vector3.Distance(nearestNodeInfo.position, pos) <= 0.1f)
            {
                goal = nearestNodeInfo.position;
                return true;
            }
            else
            {
                // On failure the probe point itself is returned, unlike Escape, which returns
                // zero; callers here use goal only when the result is true.
                goal = pos;
                return false;
            }
        }
    }
}
