using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{

    [TaskDescription("ランダムでエリアの範囲内の座標を選んで移動…を繰りかえす.\n" +
                     "● PauseMaxFrame: パトロールポイントでの待ちMaxフレーム、Max必ずMinより大きい値を設定してください。。\n" +
                     "● PauseMinFrame: パトロールポイントでの待ちMinフレーム。\n" +
                     "● MinMoveDistance: 移動たびの最も小さい距離さ,必ずRadiusより小さい値を設定してください。\n" +
                     "● Radius: エリアの半徑。\n" +
                     "● SpaceBetween: 点と点の大きさ,必ずRadiusより小さい値を設定してください。。\n" +
                     "【Success】: リストが空.\n" +
                     "【Running】: 移動中.\n")]
    [TaskName("エリア巡回")]
    public class AreaPatrolAction : MoveToPosition
    {

        [Tooltip("パトロールポイントでの待ちMaxフレーム。")]
        public float PauseMaxFrame = 0; //経由地点の停止時間の最大値.
        [Tooltip("パトロールポイントでの待ちMinフレーム。")]
        public float PauseMinFrame = 0; //経由地点の停止時間の最小値
        [Tooltip("移動たびの最も小さい距離さ")]
        public float MinMoveDistance = 2.0f; //移動たびの最も小さい距離
        [Tooltip("エリアの半徑")]
        public float Radius = 6.0f; //エリアの半徑
        [Tooltip("点と点の大きさ")]
        public float SpaceBetween = 2f; //間隔

        private List<Vector3> AreaPoints = new();
        private float wayPointPauseTime_ = 0;
        private float wayPointReachedTime_ = 0; //ウェイポイントの到達時刻
        private bool isWaiting = false;

        private bool pauseEnable => (PauseMaxFrame != 0 || PauseMaxFrame != 0)
                                       && PauseMaxFrame >= PauseMinFrame;

        /// <summary>
        /// 一回の移動開始時の事前処理
        /// </summary>
        protected override void statusStart()
        {
            AreaPoints = GenerateCircleArea();
            wayPointReachedTime_ = -1;
            base.statusStart();
        }

        public List<Vector3> GenerateCircleArea()
        {
            List<Vector3> points = new List<Vector3>();

            // 中心点 (Center)
            Vector3 centerPoint = Vector3.zero;
            Vector3 centerPos = blackBoard_.SpawnPosition;
            if (AiExtensions.IsWalkable(centerPos + centerPoint, out Vector3 retPos))
            {
                points.Add(retPos);
            }

            for (int i = 1; i <= Mathf.Ceil(Radius / SpaceBetween); i++)
            {
                for (int j = 0; j < i * 8; j++)
                {
                    float angleRad = 1f / i * j * Mathf.PI / 4f;
                    centerPoint.x = i * SpaceBetween * Mathf.Sin(angleRad);
                    centerPoint.y = 0f;
                    centerPoint.z = i * SpaceBetween * Mathf.Cos(angleRad);

                    if (AiExtensions.IsWalkable(centerPos + centerPoint, out Vector3 position))
                    {
                        points.Add(position);
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// MinMoveDistanceを満たす次の移動先を返す関数.
        /// </summary>
        protected override Vector3 calcDestination()
        {
            List<Vector3> targetPoints = AreaPoints.Where((x) =>
                (x - transform.position).sqrMagnitude >= MinMoveDistance * MinMoveDistance).ToList();

            int listIndex = UnityEngine.Random.Range(0, targetPoints.Count);

            return targetPoints.IsZero() ? transform.position : targetPoints[listIndex];
        }

        protected override void statusMove()
        {
            figureViewModel_.SetTargetByHate(false);
            if (figureData_.IsTargeting)
            {
                end();
            }
            else if (arrived_ || isWaiting)
            {
                //到着した時の判定.
                if (wayPointReachedTime_ == -1) //一回までしか入らないように制御
                {
                    wayPointReachedTime_ = Time.time;
                    wayPointPauseTime_ = pauseEnable ? (UnityEngine.Random.Range(PauseMaxFrame, PauseMinFrame)) / 60f : 0.0f;
                }

                if (wayPointReachedTime_ + wayPointPauseTime_ <= Time.time)
                {
                    //止まるそろそろ終わり
                    wayPointReachedTime_ = -1;
                    isWaiting = false;

                    figureAi_.MoveController.Agent.isStopped = false;
                    setDestination(calcDestination());
                }
                else
                {
                    //停止中.
                    isWaiting = true;
                    figureAi_.MoveController.Agent.isStopped = true;
                }

            }
        }

#if UNITY_EDITOR || USE_DEBUGGER
        public override void OnDrawGizmos()
        {
            if (FigureAi.IsShowGizmos == false) return;
        }
#endif
    }
}
