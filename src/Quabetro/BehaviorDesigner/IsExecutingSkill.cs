/*
 * Behavior tree condition that mirrors the blackboard's IsExecutingSkill flag on each tick:
 * Success while it is set, Failure otherwise, with no state changed.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
	[TaskDescription("SequntialActionタスクでスキルを実行しているかどうか？\n" +
		"【Success】: 実行している。\n" +
		"【Failure】: 実行していない。")]
	[TaskName("スキル実行中か？")]
	public class IsExecutingSkill : ConditionalBase
	{
		public override TaskStatus OnUpdate()
		{

			return figureAi_.BlackBoard.IsExecutingSkill ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
