/*
 * Condition that resolves the chosen target figure through figureAi_ and succeeds when that
 * target's party contains the owning figure's id. A target that cannot be resolved yields Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UniRx;
using System;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 同じパーティー？
    /// 指定対象と同じパーティーか？
    /// # IsSameParty
    /// </summary>
    [TaskName("対象と同じパーティー？")]
    [TaskDescription("指定対象のパーティー.\n【Success】: なっている.\n【Failure】: なっていない.")]
    public class IsSameParty : ConditionalBase
    {
        [Header("判定対象")]
        public Targets TargetType = Targets.Player;
        /// <summary>
        /// Names must match FigureAi.TargetType members exactly, since ConvertType converts by
        /// name.
        /// </summary>
        public enum Targets
        {
            Target,
            MainCharacterOfTactics,
            Player,
        } 

        /// <summary>
        /// Enum.Parse converts by name and throws ArgumentException for a name that
        /// FigureAi.TargetType lacks.
        /// </summary>
        private FigureAi.TargetType ConvertType(Targets type)
        {
            Type enumType = typeof(FigureAi.TargetType);
            return (FigureAi.TargetType)Enum.Parse(enumType, type.ToString());
        }

        private IReadOnlyFigure FindTarget(FigureAi.TargetType type)
        {
            return figureAi_.GetFigure(type);
        }

        public override TaskStatus OnUpdate()
        {
            var target = FindTarget(ConvertType(TargetType));
            // The null guard comes before target.Data is read. A missing target counts as not
            // sharing a party.
            if (target == null) { return TaskStatus.Failure; }

            var targetData = target.Data;
            // The target's party is asked whether it holds the owner's Id, not the other way
            // round.
            return targetData.Party.HasPartyMember(figureData_.Id) ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
