/*
 * Read-only record of one cooked dish: its history id, the ingredient item ids, the dish id, the
 * growth nutrition history, and the party's growing parameters.
 */
using System.Collections.Generic;

namespace Game
{
    public interface IReadOnlyDishInfo
    {
        /// <summary>料理履歴ID</summary>
        int Id { get; }

        /// <summary>素材アイテムID</summary>
        List< int > Ingredients { get; }

        /// <summary>料理ID</summary>
        int Dish { get; }

        /// <summary>円形成長栄養値履歴</summary>
        List< DishInfo.Types.IReadOnlyGrowingNutrition > GrowingNutrition { get; }
        List< DishInfo.Types.IReadOnlyGrowingParameter > PartyGrowingParameter { get; }
    }
}
