/*
 * An ingredient version of the selector that clones IngredientButton instances. Whenever a button
 * is highlighted, it writes that ingredient's name and description into the info panel.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal
{
    public class IngredientSelector : ItemSelector<IngredientButton>
    {
        [SerializeField, Label("食材ボタン")]
        [AllowNesting]
        IngredientButton ingredientButton_;

        [SerializeField, Label("食材説明")]
        [AllowNesting]
        TopicIngredientInfo ingredientInfo_;

        protected override IngredientButton buttonPool_ => ingredientButton_;

        protected override void onSelectItemUi(ItemTemplate item)
        {
            var (name, desc) = getItemInfo(item);
            ingredientInfo_.Set(name, desc);
        }

        /// <summary>
        /// The base selector passes a null item for the single button it adds when the list is
        /// empty. That case shows a placeholder name and an empty description.
        /// </summary>
        private (string, string) getItemInfo(ItemTemplate item)
        {
            if (item == null) return ("なし", "");
            return (item.Name, item.Desc);
        }
    }
}
