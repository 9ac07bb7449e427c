/*
 * Behavior tree condition that resolves one figure from Target and succeeds when that figure's
 * health ratio, as a percentage, is at or below HpPercent. Targets that cannot be resolved give
 * Failure.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.Middleware;
using System.Linq;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("対象のHpを判定")]
	[TaskDescription("対象のHPが指定パーセントより【低い】か？\n" +
		"● Target: 判定する対象のタイプ\n" +
		"● HpPercent: 指定パーセント\n" +
		"【Success】: 指定パーセントより低い。\n" +
		"【Failure】: 指定パーセントより高い、指定対象が探さない。\n")]
	public class IsHealth : ConditionalBase
	{
		public enum Targets
		{
			Self,
			Target,
			Player,
			MainCharacterInTactics,
			LeastHpAliveFriend,
		}
		/// <summary>
		/// 判定する
		/// </summary>
		[Header("判定する対象のタイプ")]
		public Targets Target;
		
		[Header("指定パーセント")]
		public int HpPercent;

		public override TaskStatus OnUpdate()
		{
			Game.IReadOnlyFigureModel checkTarget = null;

			switch (Target)
			{
				case Targets.Self:
					checkTarget = figureData_;
					break;
				case Targets.Target:
					checkTarget = figureData_.TargetFigure;
					break;
				case Targets.Player:
					checkTarget = GameMaster.Player.Figure;
					break;
				case Targets.MainCharacterInTactics:
					// FirstOrDefault gives null when no party member has the tactics main
					// character's id, and the null check below turns that into Failure.
					checkTarget = GameMaster.Player.Party.Members.FirstOrDefault(v => v.Id == blackBoard_.Tactics.MainCharacter);
					break;
				case Targets.LeastHpAliveFriend:
					// Self is excluded and the rest are ordered by ascending health ratio, so the
					// first entry is the living friend with the lowest health.
					var members = figureData_.Party.MembersWithAlive
						.Where(x => !figureData_.IsSameFigureId(x.Id))
						.OrderBy(x => x.HealthGauge.ValueRatio * 100f)
						.ToList();
					if (members.IsZero())
					{
						return TaskStatus.Failure;
					}

					checkTarget = members.FirstOrDefault();

					break;
			}

			if (checkTarget == null)
			{
				return TaskStatus.Failure;
			}
			var hpPercent = checkTarget.HealthGauge.ValueRatio * 100;
			Logger.Log(string.Format("hpPercent = {0}", hpPercent), "IsHealth");

			// The comparison is inclusive: with HpPercent 30, a ValueRatio of 0.25 gives 25 and
			// Success, while 0.5 gives 50 and Failure.
			return hpPercent <= HpPercent ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
