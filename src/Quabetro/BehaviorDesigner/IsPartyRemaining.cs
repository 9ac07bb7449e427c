/*
 * Behavior tree condition that counts the living members of the owning figure's party on each
 * update and succeeds when that count is at or below RemainingCount.
 */
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 生きてるメンバーの量は一定量以下か？
    /// 生きているパティメンバーの数量は一定数量以下か？ 
    /// # IsPartyRemaining
    /// </summary>
    [TaskName("生きてるメンバーの量は一定量以下か？")]
    [TaskDescription("生きてるパティメンバーの数量は一定数量以下か？")]
    public class IsPartyRemaining : ConditionalBase
    {
        [Header("判定する数量")]
        public int RemainingCount;

        public override TaskStatus OnUpdate()
        {
            int alive = figureData_.Party.MembersWithAlive.Count();
            // The test is inclusive. With RemainingCount 2, two living members succeed and three
            // fail. RemainingCount 0 succeeds only when no member is alive.
            if(alive <= RemainingCount)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
