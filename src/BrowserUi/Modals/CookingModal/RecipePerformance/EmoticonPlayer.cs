/*
 * Handles Emote performance codes. For each member found for the code's Id, it first publishes a
 * PerformanceMsg and then shows the emoticon through the UI. It returns a task that has already
 * completed.
 */
using System.Collections.Generic;
using Game;
using Master;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class EmoticonPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.Emote;
            
        /// <summary>
        /// The message published for each member. PreferenceValueEmoticonPlayer reuses this type
        /// for its own emoticons.
        /// </summary>
        public class PerformanceMsg : RecipePerformanceDirector.ExecutePerformanceMessage
        {
            public int MemberFigureTemplateId;
            public string EmoticonKey;
        }

        protected override Cysharp.Threading.Tasks.UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, DishInfo dishInfo, Dictionary<int, IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            var members = getMembers(performanceCode.Id);
            foreach (var member in members)
            {
                // One message and one emoticon are sent per member, so an empty member list does
                // nothing.
                onPerformanceDoNext(new PerformanceMsg()
                {
                    MemberFigureTemplateId = member.Id,
                    EmoticonKey = performanceCode.Key
                });
                GameManager.Ui.Emoticon(performanceCode.Key, member.Id);
            }

            return Cysharp.Threading.Tasks.UniTask.CompletedTask;
        }
    }
}
