/*
 * Handles Chat performance codes. It looks up the figure named by the code's Id and posts the
 * code's Key as an underlined right-side message with that figure's party icon. It logs the key
 * and returns a task that has already completed.
 */
using System.Collections.Generic;
using Game;
using Master;
using UiAction;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class ChatPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.Chat;
            
        protected override Cysharp.Threading.Tasks.UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, DishInfo dishInfo, Dictionary<int, IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            // The figure is looked up by the code's Id, not by party index as the preference-value
            // players do.
            var member = G.FindFigureById(performanceCode.Id);
            Logger.Info($"Chat {performanceCode.Key}", "CookingSystem");
            GameManager.Ui.RightMessage(
                performanceCode.Key,
                UiCommonAction.GetPartyIcon(member.Avatar.Icon),
                decoration: Command.RightMessageResponse.Types.Decoration.UnderLine);
            return Cysharp.Threading.Tasks.UniTask.CompletedTask;
        }
    }
}
