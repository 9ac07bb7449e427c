/*
 * Handles ShowAbilityUp entries. It looks up the party member at the entry's index, finds that
 * member's pre-cooking stats, and shows one message for each changed stat.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class ShowAbilityUpPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.ShowAbilityUp;

        protected override async UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, Game.DishInfo dishInfo, Dictionary<int, Game.IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            // member is null when MemberIndex is past the party size; nothing is shown then.
            var member = getMemberByPartyIndex(performanceCode.MemberIndex);
            if (member == null)
            {
                return;
            }
            // Dictionary keys are unique, so at most one entry matches and the stats are shown
            // once.
            foreach (var (templateId, statsData) in oriStats)
            {
                if (templateId != member.TemplateId)
                {
                    continue;
                }

                await displayAllAbility(member, statsData);
            }
        }

        private async UniTask displayAllAbility(Game.IReadOnlyFigureModel member, Game.IReadOnlyStatsData oriStatsData)
        {
            // The four stats run in a fixed order, one after another, with each step awaited.
            await displayGrowingUpMsg(member, oriStatsData.Strength, member.StatsData.Strength, "筋力");
            await displayGrowingUpMsg(member, oriStatsData.Vigour, member.StatsData.Vigour, "体力");
            await displayGrowingUpMsg(member, oriStatsData.Dexterity, member.StatsData.Dexterity, "器用さ");
            await displayGrowingUpMsg(member, oriStatsData.Intelligence, member.StatsData.Intelligence, "魔力");
        }

        /// <summary>
        /// An unchanged value only logs. Otherwise a message such as "筋力 10 &gt; 12" is shown with
        /// the member's icon, followed by a 5-frame wait before the next stat.
        /// </summary>
        private async UniTask displayGrowingUpMsg(Game.IReadOnlyFigureModel member, int oriValue, int afterValue, string desc)
        {
            if (afterValue == oriValue)
            {
                Debug.Log($"{member.TemplateId} {desc} が変わらない");
                return;
            }
            
            var msg = $"{desc} {oriValue} > {afterValue}";
            
            GameManager.Ui.RightMessage(msg, UiAction.UiCommonAction.GetPartyIcon(member.Template.Avatar.Icon), 0, "", Command.RightMessageResponse.Types.Decoration.UnderLine, false);
            
            await UniTask.DelayFrame(5);
        }
    }
}
