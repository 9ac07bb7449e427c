/*
 * Turns a finished cooking selection into a Game.DishInfo holding the ingredient ids, the chosen
 * dish, each figure's nutrition and preference, and each figure's stat growth. GetResultDishInfo
 * sums the selected elements' nutrition for every current party member and passes that list to
 * getGrowingParameters. Non-player members get a rank from their stored nutrition total plus this
 * dish, raised by one on a high preference. The player gets the truncated average of those ranks.
 * Each rank picks a min/max pair per status from the figure's rise-rate table, and a random value
 * in that range becomes the growth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ViewModels.CookingSystem
{
    public class CookingResultCalculator
    {
        /// <summary>
        /// Source of party members, player checks, rank thresholds and rise-rate tables; every
        /// lookup after construction goes through it.
        /// </summary>
        private DataMediator dataMediator_;

        public CookingResultCalculator(DataMediator dataMediator)
        {
            dataMediator_ = dataMediator;
        }

        public Game.DishInfo GetResultDishInfo(List<Master.CookingElement> selectedElements, Master.ItemTemplate selectedDish)
        {
            var dishInfo = new Game.DishInfo();
            // Dish-type elements are left out of Ingredients, but every selected element, dish
            // included, still counts toward nutrition and preference below.
            dishInfo.Ingredients = selectedElements
                .Where(e => e.ElementType != Master.CookingElement.Types.Type.Dish)
                .Select(e => e.Id).ToList();
            if (selectedDish != null)
            {
                dishInfo.Dish = selectedDish.Id;
            }
            // One GrowingNutrition is built per current member, in list order; the player's entry
            // is picked out later by IsPlayer.
            var partyMemberModels = dataMediator_.GetCurrentMemberList();
            dishInfo.GrowingNutrition = partyMemberModels
                .Select(m => getFigureGrowingNutritionInfo(m, selectedElements))
                .ToList();
            dishInfo.PartyGrowingParameter = getGrowingParameters(dishInfo.GrowingNutrition);

            return dishInfo;
        }

        private Game.DishInfo.Types.GrowingNutrition getFigureGrowingNutritionInfo(Game.IReadOnlyFigureModel figureModel, List<Master.CookingElement> selectedElements)
        {
            // The summed nutrition is the same for every figure but is recomputed for each member.
            var nutritionData = getNutritionData(selectedElements);
            var growingNutrition = new Game.DishInfo.Types.GrowingNutrition
            {
                FigureTemplateId = figureModel.TemplateId,
                FigureHid = figureModel.Hid,
                Nutrition = nutritionData
            };
            // The figure's position in the first element's FigureIds indexes every element's
            // PreferenceValue, so those lists are read as sharing one figure order; First requires
            // a non-empty selection.
            int figurePreferenceValueIndex = selectedElements.First().FigureIds.IndexOf(figureModel.TemplateId);
            // Without a preference entry, FoodPreferencesRate is left unset and only the nutrition
            // is reported.
            if (figurePreferenceValueIndex < 0)
            {
                Debug.LogError($"{figureModel}の好み値が設定してない");
                return growingNutrition;
            }
            // The strongest preference among the selected elements wins, e.g. values 2, 5 and 3
            // give 5.
            int foodPreference = selectedElements.Max(e => e.PreferenceValue[figurePreferenceValueIndex]);
            growingNutrition.FoodPreferencesRate = foodPreference;

            return growingNutrition;
        }

        private Game.NutritionData getNutritionData(List<Master.CookingElement> selectedElements)
        {
            return new Game.NutritionData
            {
                Carbohydrates = selectedElements.Sum(e => e.Carbohydrates),
                Vitamin = selectedElements.Sum(e => e.Vitamin),
                Fat = selectedElements.Sum(e => e.Fat),
                Protein = selectedElements.Sum(e => e.Protein),
                Mineral = selectedElements.Sum(e => e.Mineral)
            };
        }

        private List<Game.DishInfo.Types.GrowingParameter> getGrowingParameters(List<Game.DishInfo.Types.GrowingNutrition> growingNutritionList)
        {
            var growingParameterList = new List<Game.DishInfo.Types.GrowingParameter>();
            // Only non-player figures get a rank of their own here; the player is handled after
            // the loop.
            var partyMemberGrowingNutritionList = growingNutritionList.Where(n => !dataMediator_.IsPlayer(n.FigureTemplateId));
            int totalPopulation = 0;
            foreach (var growingNutrition in partyMemberGrowingNutritionList)
            {
                var (population, growingParameter) = getPartyMemberGrowingParameter(growingNutrition);
                totalPopulation += population;
                growingParameterList.Add(growingParameter);
            }
            // The divisor counts every entry, player included, and integer division truncates:
            // member ranks 2 and 3 with three entries give 5 / 3 = 1.
            int averagePopulation = totalPopulation / growingNutritionList.Count();
            var playerGrowingNutrition = growingNutritionList.Find(g => dataMediator_.IsPlayer(g.FigureTemplateId));
            var riseRateTable = dataMediator_.GetCharacterRiseRate(playerGrowingNutrition.FigureTemplateId);
            // The player's growth is drawn from its own rise-rate table at that averaged rank.
            var playerGrowingParameter = getGrowingParam(riseRateTable, averagePopulation);
            playerGrowingParameter.FigureTemplateId = playerGrowingNutrition.FigureTemplateId;
            playerGrowingParameter.FigureHid = playerGrowingNutrition.FigureHid;
            // The player's parameters are appended last, after those of all members.
            growingParameterList.Add(playerGrowingParameter);

            return growingParameterList;
        }

        private (int population, Game.DishInfo.Types.GrowingParameter growingParameter) getPartyMemberGrowingParameter(Game.DishInfo.Types.GrowingNutrition growingNutrition)
        {
            var cookingTotalResult = dataMediator_.GetCookingTotalResult();
            // Rank is judged on the stored cooking total plus this dish's nutrition, not on the
            // dish alone.
            var totalNutritionData = cookingTotalResult.TotalNutrition + growingNutrition.Nutrition;
            int rank = getRankWithNutrition(totalNutritionData);
            // 料理の好感度値は入植者の好み値ランクに影響を与える
            int rankUpPreferenceValue = dataMediator_.GetRankUpPreferenceValue();
            // Reaching the threshold adds one rank, so the result can be one past the
            // threshold-derived rank, and this raised rank is what gets averaged for the player.
            if (growingNutrition.FoodPreferencesRate >= rankUpPreferenceValue)
            {
                rank++;
            }
            var riseRateTable = dataMediator_.GetCharacterRiseRate(growingNutrition.FigureTemplateId);
            var growingParam = getGrowingParam(riseRateTable, rank);
            growingParam.FigureHid = growingNutrition.FigureHid;
            growingParam.FigureTemplateId = growingNutrition.FigureTemplateId;

            return (rank, growingParam);
        }

        private int getRankWithNutrition(Game.NutritionData nutritionData)
        {
            var rankThreshold = dataMediator_.GetRankThreshold();

            /* ランク初期値が栄養値が０の場合
             * それより小さい栄養値は当てられないので、一番低いランクが当てられる
             */
            int unbalanceValue = nutritionData.UnbalanceValue;
            // Returns the first threshold index that the UnbalanceValue meets or exceeds; with
            // thresholds 30, 20, 10 and an unbalance of 25 the result is 1.
            for (int i = 0; i < rankThreshold.Count; i++)
            {
                if (unbalanceValue >= rankThreshold[i])
                {
                    return i;
                }
            }
            // A value below every threshold falls to the last index.
            return rankThreshold.Count() - 1;
        }

        private Game.DishInfo.Types.GrowingParameter getGrowingParam(Dictionary<Master.CookingStatusRiseRate.Types.Status, Master.CookingStatusRiseRate> table, int rank)
        {
            return new Game.DishInfo.Types.GrowingParameter
            {
                Strength = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Strength, rank),
                Endurance = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Endurance, rank),
                Vigour = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Vigour, rank),
                Dexterity = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Dexterity, rank),
                Agility = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Agility, rank),
                Intelligence = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Intelligence, rank),
                Wisdom = getGrowingParam(table, Master.CookingStatusRiseRate.Types.Status.Wisdom, rank),
            };
        }

        private float getGrowingParam(Dictionary<Master.CookingStatusRiseRate.Types.Status, Master.CookingStatusRiseRate> table, Master.CookingStatusRiseRate.Types.Status statusType, int rank)
        {
            // RankValue stores a min and max for each rank in consecutive pairs, so rank 2 reads
            // entries 4 and 5.
            int index = rank * 2; // 配列の番号をバラメーターの最小値を指す
            float minRate = table[statusType].RankValue[index];
            float maxRate = table[statusType].RankValue[index + 1];
            // Unity's float Range includes both ends, and the draw differs per call, so the same
            // input can give different growth.
            float rate = UnityEngine.Random.Range(minRate, maxRate);

            // The value is rounded to two decimals, e.g. 1.2367 becomes 1.24.
            return (float)Math.Round(rate, 2);
        }
    }
}
