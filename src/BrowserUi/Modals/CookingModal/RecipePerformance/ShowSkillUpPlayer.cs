/*
 * Placeholder handler for ShowSkillUp entries. It only logs and completes immediately.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class ShowSkillUpPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.ShowSkillUp;

        /// <summary>
        /// Because this player claims the type, the chain stops here and the next player is never
        /// consulted for ShowSkillUp.
        /// </summary>
        protected override UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, Game.DishInfo dishInfo, Dictionary<int, Game.IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            Debug.Log("スキルレベルアップの仕様がないので、一旦保留");
            
            return UniTask.CompletedTask;
        }
    }
}
