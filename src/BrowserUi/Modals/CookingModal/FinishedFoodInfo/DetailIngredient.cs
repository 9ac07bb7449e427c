using BrowserUi.CommonComponent;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.FinishedFoodInfo
{
    /// <summary>
    /// 食事詳細内の Ingredient 表示
    /// こんな感じで表示してる ~なべ~鍋一杯で5
    /// </summary>
    public class DetailIngredient : BrowserUiPool<DetailIngredient>
    {
        /// <summary>
        /// Ingredient 名前
        /// </summary>
        [Label("名前")]
        [SerializeField] private TextMeshProUGUI ingredientName_;
        /// <summary>
        /// 必要量の説明
        /// </summary>
        [Label("必要量の説明")]
        [SerializeField] private TextMeshProUGUI requireDesc_;

        /// <summary>
        /// 情報の設定
        /// </summary>
        /// <param name="name">Ingredient 名前</param>
        /// <param name="desc">必要量の説明</param>
        public void Set(string name, string desc)
        {
            // Both fields are overwritten on every call, so a reused pooled row never keeps text
            // from its previous use.
            ingredientName_.text = name;
            requireDesc_.text = desc;
        }
    }
}
