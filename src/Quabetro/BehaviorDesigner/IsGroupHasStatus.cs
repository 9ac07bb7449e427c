/*
 * Behavior tree condition that asks the figure data whether any figure in the chosen group matches
 * a state filter. GroupType is first turned into a scope, then Status picks the filter name passed
 * to GetFigureWithScope. Its boolean result becomes Success or Failure, and the found figure is
 * discarded.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("集団内特定状態？")]
	[TaskDescription("集団内に特定の状態になっている対象がいるか.\n" +
		"● GroupType: 判定する集団\n" +
		"● Status: 判定する状態\n" +
		"【Success】: いる.\n【Failure】: いない.")]
	public class IsGroupHasStatus : ConditionalBase
	{
		public enum Groups
		{
			Party,
			AroundHumanoid,
		}

		[Header("判定対象")]
		public Groups GroupType = Groups.Party;

		public enum Status_
		{
			None,
			/// <summary>
			/// 戦闘不能またはKO状態、または近い将来KOになり致命的な状態
			/// </summary>
			hasCanRevive,
			/// <summary>
			/// 完全にKO
			/// </summary>
			hasDeath,
			/// <summary>
			/// 敵との交戦中
			/// </summary>
			Infight,
		}
		[Header("判定する状態")]
		public Status_ Status;

		public override TaskStatus OnUpdate()
		{
			bool checkResult = false;

			// This stays NoneScopeType if GroupType holds a value outside the switch.
			ScopeType scopeType = ScopeType.NoneScopeType;
			switch (GroupType)
			{
				case Groups.Party:
					scopeType = ScopeType.PartyMember;
					break;
				case Groups.AroundHumanoid:
					scopeType = ScopeType.AroundHumanoid;
					break;
			}

			switch (Status)
			{
				// None does no lookup, so checkResult stays false and the task returns Failure.
				case Status_.None:
					break;
				case Status_.hasCanRevive:
					checkResult = figureData_.GetFigureWithScope(scopeType, out var _, ScopeType.NoneScopeType, ScopeSortType.NoneScopeSortType, "CanRevive");
					break;
				case Status_.hasDeath:
					checkResult = figureData_.GetFigureWithScope(scopeType, out var _, ScopeType.NoneScopeType, ScopeSortType.NoneScopeSortType, "DeathOnly");
					break;
				case Status_.Infight:
					checkResult = figureData_.GetFigureWithScope(scopeType, out var _, ScopeType.NoneScopeType, ScopeSortType.NoneScopeSortType, "InfightOnly");
					break;
			}

			return checkResult ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
