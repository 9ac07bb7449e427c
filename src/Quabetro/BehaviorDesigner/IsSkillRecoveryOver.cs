/*
 * Condition that treats skill recovery as over exactly when the owning figure's CanActionByNpc
 * flag is true.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ スキルの硬直が退いたか
    /// スキルの硬直が退いたか
    /// # IsSkillRecoveryOver
    /// </summary>
    [TaskDescription("スキルの硬直が空けたか.\nSuccess: 硬直空けた.\nFailure: 硬直中.")]
    public class IsSkillRecoveryOver : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            // The flag is re-read on every update, so Failure persists for as long as the figure
            // cannot act.
            if(figureData_.CanActionByNpc)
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
