/*
 * Handles PreferenceValueChat performance codes by finding the party member at the code's
 * MemberIndex and publishing one speech line about the dish through onPerformanceDoNext. A
 * dish-specific line takes priority. Otherwise the member's after-eating cooking speech is picked
 * using the dish's highest preference element. The call ends without output when the member, the
 * speech data or the after-eating entry is missing, when cancellation is requested, or when the
 * line is empty.
 */
using System.Collections.Generic;
using Game;
using Master;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class PreferenceValueChatPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.PreferenceValueChat;
        public class PerformanceMsg : RecipePerformanceDirector.ExecutePerformanceMessage
        {
            public IReadOnlyFigureModel Member;
            public string Message;
        }

        protected override Cysharp.Threading.Tasks.UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, DishInfo dishInfo, Dictionary<int, IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            var member = getMemberByPartyIndex(performanceCode.MemberIndex);
            if (member == null)
            {
                return Cysharp.Threading.Tasks.UniTask.CompletedTask;
            }

            var dishTemplateId = dishInfo.Dish;

            // 専用セリフがある場合
            if (DishSpecialSpeech.TryGetSpeech(member.TemplateId, dishTemplateId, out var speechMsg))
            {
                displayMsg(member, speechMsg);
                return Cysharp.Threading.Tasks.UniTask.CompletedTask;
            }
            
            if (!G.TryGetCookingSpeechById(member.TemplateId, out var speechList))
            {
                Debug.Log($"{member.TemplateId}のセリフがないので、CookingSpeech.xlsに追加してください");
                return Cysharp.Threading.Tasks.UniTask.CompletedTask;
            }

            // Find returns the first entry with the AfterEating timing, and entries with other
            // timings are ignored.
            var speech = speechList.Find(s => s.DisplayTiming == CookingSpeech.Types.Timing.AfterEating);
            if (speech == null)
            {
                Debug.Log($"{member.TemplateId}食事後のセリフがないので、CookingSpeech.xlsに追加してください");
                return Cysharp.Threading.Tasks.UniTask.CompletedTask;
            }

            // Cancellation is checked only on the general-speech path. The dish-specific branch
            // above does not read the token.
            if (cts.IsCancellationRequested)
            {
                return Cysharp.Threading.Tasks.UniTask.CompletedTask;
            }

            var preferenceInfo = getTotalPreferenceValue(member, dishInfo);
            var speechMessage = speech.GetSpeech(member.TemplateId, preferenceInfo.HighestPreferenceElement);
            displayMsg(member, speechMessage);
            return Cysharp.Threading.Tasks.UniTask.CompletedTask;
        }

        private void displayMsg(IReadOnlyFigureModel member, string msg)
        {
            // A null or empty line is dropped, so listeners never get a message with blank text.
            if (msg.IsNullOrEmpty())
            {
                return;
            }

            onPerformanceDoNext(new PerformanceMsg()
            {
                Member = member,
                Message = msg
            });
        }
    }
}
