/*
 * Builds the players in a fixed order, links each to the one after it through SetNextPlayer, and
 * points every player's OnPerformance at the same onPerformance_ subject, so whichever player
 * acts, its output reaches one stream.
 */
using System.Collections.Generic;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public partial class RecipePerformanceDirector
    {
        /// <summary>
        /// 演者を並べて責任の連鎖を組み、演出メッセージを onPerformance_ に流す
        /// </summary>
        private void setPlayerList()
        {
            playerList_ = new List<RecipePerformancePlayer>
            {
                new ChatPlayer(),
                new EmoticonPlayer(),
                new GetItemPlayer(),
                new PreferenceValueChatPlayer(),
                new PreferenceValueEmoticonPlayer(),
                new ShowAbilityUpPlayer(),
                new ShowSkillUpPlayer(),
            };

            for (int i = 0; i < playerList_.Count; i++)
            {
                playerList_[i].OnPerformance = onPerformance_.OnNext;
                // The last player gets no next player, so the chain ends with ShowSkillUpPlayer.
                if (i + 1 < playerList_.Count) playerList_[i].SetNextPlayer(playerList_[i + 1]);
            }
        }
    }
}
