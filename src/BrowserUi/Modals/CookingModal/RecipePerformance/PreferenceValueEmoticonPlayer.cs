/*
 * Handles PreferenceValueEmote performance codes for the party member at MemberIndex. It totals
 * that member's preference for the dish and maps the total to an emoticon key through the cooking
 * config. It then publishes the key as an EmoticonPlayer message and shows the emoticon.
 */
using System.Collections.Generic;
using Game;
using Master;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class PreferenceValueEmoticonPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.PreferenceValueEmote;

        protected override Cysharp.Threading.Tasks.UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, DishInfo dishInfo, Dictionary<int, IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            var member = getMemberByPartyIndex(performanceCode.MemberIndex);
            if (member == null)
            {
                return Cysharp.Threading.Tasks.UniTask.CompletedTask;
            }

            var preferenceInfo = getTotalPreferenceValue(member, dishInfo);
            var emoteKey = G.CookingSystemConfig.GetPreferenceValueEmoticon(preferenceInfo.TotalPreference);
            // The published message carries member.TemplateId, while the on-screen emoticon is
            // keyed by member.Id.
            onPerformanceDoNext(new EmoticonPlayer.PerformanceMsg()
            {
                MemberFigureTemplateId = member.TemplateId,
                EmoticonKey = emoteKey
            });
            GameManager.Ui.Emoticon(emoteKey, member.Id);
            return Cysharp.Threading.Tasks.UniTask.CompletedTask;
        }
    }
}
