/*
 * Distance condition built on IsTargetRange. It overrides IsRange to test whether the
 * straight-line distance between the self and target positions lies between RangeMin and RangeMax.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 敵（対象）が指定方向にいるか？
    /// 指定した距離の間に対象がいるか？
    /// # IsTargetBetweenRange
    /// </summary>
    [TaskName("対象が指定距離の間にいるか？")]
    [TaskDescription("対象が指定した距離の間にいるか.\nSuccess: 入っている.\nFailure: 入っていない.")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/BetweenRange.png")]
    public class IsTargetBetweenRange : IsTargetRange
    {
        [Header("判定の下限値")]
        public SharedFloat RangeMin = 0;

        [Header("判定の上限値")]
        public SharedFloat RangeMax = 0;
        
        protected override bool IsRange(Vector3 selfPos, Vector3 targetPos)
        {
            // This is the full 3D distance, height included. For example, (0,0,0) to (3,0,4) gives
            // 5.
            float distance = (selfPos - targetPos).magnitude;
            return distance.IsRange(RangeMin.Value, RangeMax.Value);
        }
    }
}
