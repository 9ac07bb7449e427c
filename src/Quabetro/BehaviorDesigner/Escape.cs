/*
 * Flees from a chosen figure to a walkable point about as far away as the figure can travel in
 * DurationFrame frames. The direction points away from the From figure, or backward when there is
 * none. The straight line is tried first, then pairs of directions rotated 15 degrees further each
 * step to left and right, up to 165 degrees. Each probe is snapped to the nearest A* graph node
 * and accepted only if no Wall-layer collider blocks the way and the node lies close to the probe.
 * With IsLoop set, a new destination is chosen whenever the goal is nearly reached.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Pathfinding;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 後ろにループしながら逃げる.
    /// 逃げる距離をdurationFrame分かかる距離に設定して、移動する.
    /// </summary>
    [TaskDescription("自分が狙っている敵から逃げる。指定フレーム数で、移動できる最大距離を計算すし、逃げやすい位置を真後ろから左右に扇形を広げて探知し、移動する。 \n" +
                     "● StopWhenArrived: 到着時に止まるか。\n" +
                     "● IsRun: 走るか。\n" +
                     "● SpeedBoost: 移動スピードのブースト。\n" +
                     "● Goal: 何mまで近づいたら到着したと見なすか。\n" +
                     "● DurationFrame: 持続するフレーム数。\n" +
                     "【Success】: 移動完了.\n" +
                     "【Running】: 移動中.")]
    [TaskName("逃げる")]
    public class Escape : MoveToPosition
    {
        [Tooltip("持続するフレーム数")]
        public int DurationFrame;

        [Header("無限ループ")] 
        public bool IsLoop = false;
        
        [Header("誰から逃げるか")] 
        public FigureAi.TargetType From;

        // 扇型の角度(片方)
        private int angleInterval = 15;

        private List<Vector3> checkedPos = new();

        private float wantMoveDis; //想定移動距離.
        private Vector3 fleeStartPos; //逃げ始める際の距離.
        private Vector3 debugFinPos;
        private Vector3 debugTargetToSelfDir;

        
        /// <summary>
        /// ループあり状態なら、状態移動状態内に、再起で目標地点を計算する.
        /// </summary>
        protected override void statusMove()
        {
            //ループあり移動.
            if (IsLoop)
            {
                //到着
                if (navigationAi_.remainingDistance <= EndReachedDis.Value) 
                {
                    // Reaching within EndReachedDis starts a new flee from the current position,
                    // so in loop mode the task never finishes through this branch.
                    setDestination(calcDestination()); //目標地点を更新して、刷新する.
                }
            }
            else //通常処理移動状態.
            {
                // Without IsLoop, arrival is handled by the MoveToPosition logic.
                base.statusMove();
            }
        }

        /// <summary>
        /// Durationに持続するフレーム数を参考して、距離を判定し、一番逃げやすい位置を返す.
        /// 返す位置が見つからない場合、もとの位置に移動する.
        /// </summary>
        protected override Vector3 calcDestination()
        {
            //逃げ開始位置を登録.
            fleeStartPos = transform.position;

            checkedPos.Clear();
            // Frames are divided by 60 to get seconds, then one unit is added. Example:
            // DurationFrame 60, MoveSpeed 3, SpeedBoost 1 gives 1 * 3 * 1 + 1 = 4; with IsRun it
            // doubles to 8.
            wantMoveDis = (DurationFrame / 60.0f) * figureData_.MoveSpeed * SpeedBoost + 1;
            wantMoveDis *= IsRun ? 2 : 1;

            //移動可能な逃げ先を取得してDestinationに設定する.

            return FindFleeDestinetion();
        }

        /// <summary>
        /// 逃げる先を決める.
        /// 逃げる位置が見つかるまで、左右の角度が増えて行く.
        /// 逃げる位置が見つからない場合、逃げ始めた位置から一番遠い確認位置を返す.
        /// </summary>
        private Vector3 FindFleeDestinetion()
        {
            //引数で指定したターゲットから、逃げる方向を算出する. 正規化済
            //= ターゲットと逃げ始める位置が異なっている際は反対側の位置へ、ターゲットがいない際は正面斜め向きに.
            Vector3 fleeDir = GetFleeDirection();

            // 正面に逃げられる場合は判定不要で答え確定.
            if (IsWalkable(fleeStartPos + fleeDir * wantMoveDis, out Vector3 center))
            {
                Logger.Log("正後に逃げる","Escape");
                debugFinPos = center;
                return center;
            }

            // 逃げ先のavailableな場所を15°単位でほぐす. 180°だけ左右に計算して、答えを探す.
            int loopLength = 180 / angleInterval;
            // 180 / 15 = 12, so i runs 1 to 11 and probes 15 to 165 degrees on each side; fleeDir
            // itself is tried above and 180 degrees is never probed.
            for (int i = 1; i < loopLength; i++)
            {
                Vector3 leftPos = fleeStartPos + Quaternion.Euler(0f, angleInterval * i, 0f) * fleeDir * wantMoveDis;
                Vector3 rightPos = fleeStartPos + Quaternion.Euler(0f, -angleInterval * i, 0f) * fleeDir * wantMoveDis;

                // 左右のどちらかに逃げられる場合は探索ループを抜けて、位置を返す
                bool leftIsWalkable = IsWalkable(leftPos, out var leftPoint);
                // Failed probes are stored as Vector3.zero, which the fallback below filters out.
                checkedPos.Add(leftPoint);
                if (leftIsWalkable)
                {
                    Logger.Log($"left check count = {i} / {loopLength}", "Escape");
                    debugFinPos = leftPoint;
                    return leftPoint;
                }

                bool rightIsWalkable = IsWalkable(rightPos, out var rightPoint);
                checkedPos.Add(rightPoint);
                if (rightIsWalkable)
                {
                    Logger.Log($"right check count = {i} / {loopLength}", "Escape");
                    debugFinPos = rightPoint;
                    return rightPoint;
                }
            }

            //逃げられる位置見つからない場合、距離一番逃げ先のavailableな場所を返す.
            Vector3 finalReturn = checkedPos.Where(x => x != Vector3.zero).OrderByDescending(x => Vector3.Distance(fleeStartPos, x)).DefaultIfEmpty(fleeStartPos).First();
            // The zeros from failed checks are skipped. If no point remains, the start position
            // is returned.
            return finalReturn;
        }


        /// <summary>
        /// チェックした位置から一番近い、walkableな座標位置を返す関数.
        /// </summary>
        /// <param name="checkPos" >Walkablenodeか判定して確認する位置</param>
        /// <param name="resultPos">Walkabewodeのnodeの位置</param>
        public bool IsWalkable(Vector3 checkPos, out Vector3 resultPos)
        {
            // The nearest node may lie some distance from checkPos; the checks below measure that
            // gap.
            var nearestNodeInfo = AstarPath.active.GetNearest(checkPos);

            //そのまんま障害物判定
            bool physicsRayIsWalkable = !Physics.Raycast(
                this.transform.position,
                (nearestNodeInfo.position - this.transform.position).normalized, (nearestNodeInfo.position - this.transform.position).magnitude,
                LayerMask.GetMask("Wall")
            );
            //xz 2軸のみの距離を算出
            Vector2 checkPosVec2 = new Vector2(checkPos.x, checkPos.z);
            Vector2 nearestPosInGraphVec2 = new Vector2(nearestNodeInfo.position.x, nearestNodeInfo.position.z);
            // Only horizontal distance counts here: the node must be within 0.1 units, since 0.1
            // squared is 0.01.
            bool isSamePos = (nearestPosInGraphVec2 - checkPosVec2).sqrMagnitude < 0.01f;
            //高さ判定
            bool isAvailableHeight = Mathf.Abs(checkPos.y - nearestNodeInfo.position.y) < 0.5f ;
            // All five conditions must hold; the ray from the figure to the node on the Wall layer
            // rejects nodes behind walls even when the graph reaches them.
            bool result = nearestNodeInfo.node != null
                          && nearestNodeInfo.node.Walkable
                          && physicsRayIsWalkable
                          && isSamePos
                          && isAvailableHeight;

            // On failure the out value is Vector3.zero, not the probed position.
            resultPos = result ? nearestNodeInfo.position : Vector3.zero;

            return result;
        }

        /// <summary>
        /// 逃げる方向の計算.
        /// ターゲットがいる際は反対側の方向へ、ターゲットがいない際は後ろ向きに.
        /// </summary>
        private Vector3 GetFleeDirection()
        {
            // Backward is the default when GetFigure returns null for From.
            Vector3 fleeDir = -transform.forward;

            var targetFigure = figureAi_.GetFigure(From);

            if (targetFigure != null)
            {
                var targetPos = targetFigure.Transform.position;
                fleeDir = (fleeStartPos - targetPos).normalized;
            }

            // Clearing y keeps the probes level with fleeStartPos.
            fleeDir.y = 0;
            
            return fleeDir;
        }
    }
}
