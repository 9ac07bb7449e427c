/*
 * Fails while the blackboard marks a skill as executing and succeeds otherwise, so a tree can wait
 * for the skill to finish.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("スキルタスクの実行が完了しているか.Success: 完了.\n" +
                     "Fail: 実行中.")]
    [TaskName("スキル実行完了した？")]
    public class HasFinishedSkill : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            return figureAi_.BlackBoard.IsExecutingSkill ? TaskStatus.Failure : TaskStatus.Success;
        }
    }
}
