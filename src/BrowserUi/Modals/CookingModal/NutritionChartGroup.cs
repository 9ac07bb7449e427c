/*
 * Shows a food's nutrition as a five-entry ability chart with a title group. It can also set a
 * second, "after" set of values on the same chart. Display with data fills the chart, calls
 * HideAfterAbility and then makes the group visible. IsDisplaying reflects whichever of Display or
 * Hide was called last.
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Game;
using NaughtyAttributes;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal
{
    public class NutritionChartGroup : MonoBehaviour
    {
        [SerializeField, Label("栄養値")]
        FinishedFoodInfo.AbilityChart nutritionChart_;

        [SerializeField, Label("タイトルGroup")]
        GameObject titleGroup_;
        
        /// <summary>
        /// Set by both Display overloads and by Hide.
        /// </summary>
        public bool IsDisplaying { get; private set; }
        
        public void Display()
        {
            IsDisplaying = true;
            titleGroup_.SetActiveEx(true);
            nutritionChart_.SetVisible(true);
        }
        
        public void Hide()
        {
            IsDisplaying = false;
            titleGroup_.SetActiveEx(false);
            nutritionChart_.SetVisible(false);
        }

        public void Display(NutritionData data)
        {
            nutritionChart_.SetAbility(getAbilityChartInfoWithNutrition(data));
            nutritionChart_.HideAfterAbility();
            Display();
        }

        /// <summary>
        /// The five entries are built in a fixed order taken from the NutritionData fields:
        /// carbohydrates, vitamins, fat, protein and minerals. Each entry pairs a fixed label with
        /// the matching field value. SetAfterAbility uses this same list, so its values line up
        /// entry by entry with those from Display.
        /// </summary>
        private List<FinishedFoodInfo.AbilityChart.Info> getAbilityChartInfoWithNutrition(NutritionData data)
        {
            return new List<FinishedFoodInfo.AbilityChart.Info>
            {
                new FinishedFoodInfo.AbilityChart.Info
                {
                    Msg = "炭水化物",
                    Value = data.Carbohydrates
                },
                new FinishedFoodInfo.AbilityChart.Info
                {
                    Msg = "ビタミン",
                    Value = data.Vitamin
                },
                new FinishedFoodInfo.AbilityChart.Info
                {
                    Msg = "脂質",
                    Value = data.Fat
                },
                new FinishedFoodInfo.AbilityChart.Info
                {
                    Msg = "たんぱく質",
                    Value = data.Protein
                },
                new FinishedFoodInfo.AbilityChart.Info
                {
                    Msg = "ミネラル",
                    Value = data.Mineral
                }
            };
        }
        
        public void SetAfterAbility(NutritionData data)
        {
            nutritionChart_.SetAfterAbility(getAbilityChartInfoWithNutrition(data));
        }
    }
}
