/*
 * Picks an attack position around the current target. On each start it samples walkable,
 * obstacle-free points on rings around figureAi_.TargetPosition. calcDestination then chooses,
 * among the points at least PerfectAttackDistance from the target, the one nearest this figure.
 * The point list is rebuilt only in statusStart, so it reflects where the target stood when the
 * task began.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("攻撃に最適な距離に移動する。\n" +
                     "● PerfectAttackDistance: 攻撃に最適な距離（値は 8 以下してください）。\n" +
                     "【Success】: 移動完了.\n" +
                     "【Running】: 移動中.\n")]
    [TaskName("攻撃に最適な距離に移動 ")]
    public class MoveToAttaclablePosition : MoveToPosition
    {
        [Tooltip("攻撃に最適な距離")]
        public float PerfectAttackDistance = 3;
        
        [Tooltip("どの層の物体は検出する必要がある ")]
        public LayerMask AvoidanceObstacleLayerMask = LayerTagPack.PushBoxLayerMask;

        /// <summary>
        /// With radius_ 8 and spaceBetween_ 2, GenerateCircleArea makes ceil(8/2) = 4 rings at 2,
        /// 4, 6 and 8 m.
        /// </summary>
        private float radius_ = 8;
        private float spaceBetween_ = 2;
        private List<Vector3> AreaPoints = new List<Vector3>();

        protected override void statusStart()
        {
            AreaPoints = GenerateCircleArea();
            base.statusStart();
        }
        
        public List<Vector3> GenerateCircleArea()
        {
            var areaPoints = new List<Vector3>();

            var point = Vector3.zero;
            
            var center = figureAi_.TargetPosition;
            // The center point is checked only for walkability, not for nearby obstacles.
            if (AiExtensions.IsWalkable(center + point, out var hit))
            {
                areaPoints.Add(hit);
            }
            
            var PointCount =(int) Mathf.Ceil (radius_ / spaceBetween_);
            for (int k = 1; k <= PointCount; ++k)
            {
                // Ring k holds 8k points spaced π/(4k) radians apart: 8 points at 45° on the 2 m
                // ring and 16 at 22.5° on the 4 m ring, so there are up to 1+8+16+24+32 = 81
                // candidates.
                for (int i = 0; i < k * 8; ++i)
                {
                    var angle = (1f/(float)k * (float)i *Mathf.PI / 4);
                    point.x = k * spaceBetween_ * Mathf.Sin (angle);
                    point.y = 0;
                    point.z = k * spaceBetween_ * Mathf.Cos (angle);
            
                    if (!AiExtensions.IsWalkable(center + point, out hit))
                    {
                        continue;
                    }

                    // A ring point is kept only if no collider on AvoidanceObstacleLayerMask lies
                    // within 1.5 agent radii of its walkable hit point.
                    var colliders = Physics.OverlapSphere(hit, navigationAi_.radius *1.5f,
                        AvoidanceObstacleLayerMask);
                    if (colliders.IsZero())
                    {
                        areaPoints.Add(hit);
                    }

                    
                }
            }
            

            return areaPoints;
        }

        protected override Vector3 calcDestination()
        {
            var targetPos = figureAi_.TargetPosition;
            // Compares squared distances. With PerfectAttackDistance 3, the 2 m ring and the
            // center drop out, and the rings from 4 m outward remain.
            var availableAreaPoints = AreaPoints.Where(x => (x - targetPos).sqrMagnitude >= PerfectAttackDistance * PerfectAttackDistance)
                .ToList();
            if (availableAreaPoints.IsZero())
            {
                // With no candidate left, the figure's own position is returned, which
                // MoveToPosition.statusStart treats as already arrived, so the task ends without
                // moving.
                return transform.position;
            }
            //最適位置かつ一番近いやつ
            var selfPos = transform.position;
            var nearestPoint = availableAreaPoints.OrderBy(x => (x - selfPos).sqrMagnitude).ToList()[0];
            return nearestPoint;
        }
        
        public override void OnDrawGizmos() {
            if (!FigureAi.IsShowGizmos)
            {
                return;
            }
        }
    }
}
