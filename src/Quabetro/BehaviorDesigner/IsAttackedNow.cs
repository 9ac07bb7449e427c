/*
 * Obsolete behavior tree condition whose update always reports Failure, so any branch guarded by
 * it never runs, whatever the attack state.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
	[TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/BeAttack.png")]
	[TaskName("攻撃されている？")]
	[TaskDescription("今、まさにアクションスキルの攻撃判定を向けられているかを判定する.\nSuccess: 攻撃されている.\nFailure: 攻撃されていない.")]
	[System.Obsolete("このクラスの使用は非推奨です")]
	public class IsAttackedNow : ConditionalBase
	{
		public override TaskStatus OnUpdate()
		{
			return TaskStatus.Failure;
		}
	}
}
