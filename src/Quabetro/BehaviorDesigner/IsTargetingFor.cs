/*
 * Condition that checks whom the owning figure is targeting, with the meaning of "leader"
 * depending on its team. A player-region figure treats a boss target as the enemy leader. A
 * monster-region figure treats the player as the enemy leader. In both cases the companion choice
 * is the negation of the leader test. A figure that is not targeting gives Failure, and a figure
 * in neither region gets Failure after logging.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 自分が誰を狙っているか？
    /// 自分が敵のリーダーか敵の隊員を狙っているかどうか
    /// # IsTargetingFor
    /// </summary>
    [TaskName("自分が誰を狙っているか？")]
    [TaskDescription("自分が指定した目標を狙っているか判定する.\nSuccess: 指定した目標を狙っている.\nFail: 指定した目標を狙っていない.")]
    public class IsTargetingFor : ConditionalBase
    {
        public enum TargetingForType
        {
            EnemysLeader,
            EnemysCompanion,
        }

        [Tooltip("自分が誰を狙っているか.\nEnemysLeader: 敵のリーダー.\nEnemysCompanion: 敵の隊員.")]
        public TargetingForType TargetingFor;

        public override TaskStatus OnUpdate()
        {
            bool result = false;
            // Both region flags are computed up front. isPlayerTeam also feeds the log line below.
            var isPlayerTeam = figureData_.IsSameRegion(Game.FigureRegionType.PlayerRegion);
            var isMonsterTeam = figureData_.IsSameRegion(Game.FigureRegionType.MonsterRegion);

            // This guard runs before TargetFigure is read in either branch.
            if (!figureData_.IsTargeting)
            {
                return TaskStatus.Failure;
            }
            else
            {
                // The player-team rule is checked first, and the monster-team rule is only tried
                // when it does not apply.
                if (isPlayerTeam)
                {
                    switch (TargetingFor)
                    {
                        case TargetingForType.EnemysLeader:
                            result = figureData_.TargetFigure.IsBoss;
                            break;
                        case TargetingForType.EnemysCompanion:
                            result = !figureData_.TargetFigure.IsBoss;
                            break;
                    }
                }
                else if (isMonsterTeam)
                {
                    switch (TargetingFor)
                    {
                        case TargetingForType.EnemysLeader:
                            result = figureData_.TargetFigure.IsPlayer;
                            break;
                        case TargetingForType.EnemysCompanion:
                            result = !figureData_.TargetFigure.IsPlayer;
                            break;
                    }
                }

                // The log runs on every evaluation that gets past the targeting guard, including
                // the case where the figure is in neither region.
                Logger.Log($"{figureData_.LogHeader}, PlayerTeam = {isPlayerTeam}, target for ={TargetingFor.ToString()} ,targetId = {figureData_.TargetFigure.Id} ,flag = {result}", "IsTargetingFor");

                return result ? TaskStatus.Success : TaskStatus.Failure;
            }
        }
    }
}
