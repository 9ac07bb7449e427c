/*
 * Read-only cooking state: the dish history, the next history id, the initial nutrition, and
 * per-figure growing parameters, looked up either overall or for one dish history entry.
 */
using System.Collections.Generic;

namespace Game
{
    public interface IReadOnlyCookingModel
    {
        List<IReadOnlyDishInfo> DishHistory { get;  }

        int NextDishHistoryId { get; }

        IReadOnlyNutritionData InitialNutrition { get; }

        DishInfo.Types.IReadOnlyGrowingParameter GetRiseStats(int figureHid);
        
        DishInfo.Types.IReadOnlyGrowingParameter GetGrowingStats(int dishHistoryId, int figureHid);
    }
}
