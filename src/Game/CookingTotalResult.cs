/*
 * Bundles a cooking outcome: the combined nutrition and a list of growing parameters.
 */
using System.Collections.Generic;

namespace Game
{
    public struct CookingTotalResult
    {
        public NutritionData TotalNutrition;
        public List<DishInfo.Types.GrowingParameter> FigureRiseParameters;
    }
}
