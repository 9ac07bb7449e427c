/*
 * Distance condition built on IsTargetRange. It succeeds when the straight-line distance between
 * the self and target positions is below Range, using the IslessThan comparison that PlanRatioIs
 * labels "<".
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 敵（対象）が指定方向にいるか？
    /// 指定した距離内に対象がいるか？
    /// TargetTypeについて
    /// ● MainTarget : 攻撃対象。
    /// ● Player : プレイヤーキャラクター。
    /// ● Friend : いずれかの味方。
    /// ● MainCharacterInTactics : 作戦の主役
    /// # IsTargetInRange
    /// </summary>
    [TaskName("対象が指定距離より近いか？")]
    [TaskDescription("指定対象が指定距離より近くにいるか.\nSuccess: 入っている.\nFailure: 入っていない.\n" + 
    "TargetType について.\n" +
    "MainTarget: 攻撃対象.\n" +
    "Player: プレイヤーキャラクター.\n" +
    "Friend: いずれかの味方.\n" +
    "MainCharacterInTactics: 作戦の主役")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/InRange.png")]
    public class IsTargetInRange : IsTargetRange
    {
        [Header("判定距離")]
        public SharedFloat Range = 0;

        protected override bool IsRange(Vector3 selfPos, Vector3 targetPos)
        {
            // The distance is the 3D magnitude, so height differences count. For example, (0,0,0)
            // to (0,3,4) is 5.
            float distance = (selfPos - targetPos).magnitude;
            return distance.IslessThan(Range.Value);
        }
    }
}
