/*
 * Distance condition built on IsTargetRange. It succeeds when the straight-line distance between
 * self and target is above Range, using the IsGreaterThan comparison that PlanRatioIs labels ">".
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 敵（対象）が指定距離より離れているか?
    /// 
    /// IsTargetOutOfRange
    /// </summary>
    [TaskName("対象が指定距離より遠いか？")]
    [TaskDescription("対象が指定距離より離れているか.\nSuccess: 離れている.\nFailure: 離れていない.")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/OutRange.png")]
    public class IsTargetOutOfRange : IsTargetRange
    {
        [Header("判定距離")]
        public SharedFloat Range = 0;

        protected override bool IsRange(Vector3 selfPos, Vector3 targetPos)
        {
            // The distance is the 3D magnitude, so vertical separation adds to it.
            float distance = (selfPos - targetPos).magnitude;
            return distance.IsGreaterThan(Range.Value);
        }
    }
}
