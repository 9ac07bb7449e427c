/*
 * Fills one dish button in the cooking modal. It records the item's id, shows the item's name and
 * icon, and rebuilds the button's pooled detail lines. There are always exactly two detail lines:
 * the cooking method first, then the seasoning. Each line falls back to a placeholder text when
 * the matching field is empty or the seasoning id matches no item.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using System.Collections.Generic;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal
{
    public class DishSelection : ItemSelection
    {
        [SerializeField, Label("アイコン")]
        [AllowNesting]
        Image icon_;
        
        [SerializeField, Label("名前")]
        [AllowNesting]
        TMPro.TextMeshProUGUI name_;
        
        [SerializeField, Label("詳細説明")]
        [AllowNesting]
        DishDetailDesc detailDesc_;

        /// <summary>
        /// Earlier detail lines are released before new clones are made, so a reused button does
        /// not keep lines from its previous item. The icon load is started without being awaited.
        /// </summary>
        public override void Set(ItemTemplate item, CookingModal cookingModal)
        {
            ItemTemplateId = item.Id;
            name_.text = item.Name;
            UiCommonAction.SetItemIcon(icon_, item.Icon).Forget();
            var detailList = getDetailDesc(item);
            detailDesc_.ReleaseAll();
            foreach (var desc in detailList)
            {
                var detail = detailDesc_.CloneSelf();
                detail.Set(desc);
            }
        }

        private List<string> getDetailDesc(ItemTemplate item)
        {
            var cookery = "調理法：";
            var seasoning = "調味料：";

            // Without a cooking element, both lines keep only their label prefix and nothing
            // follows it.
            if (CookingElement.TryGetCookingElement(item, out var element))
            {
                seasoning += G.TryGetItemById(element.SeasoningId, out var seasoningItem)
                                 ? seasoningItem.Name
                                 : "なし";

                cookery += element.Cookery.IsNullOrEmpty() ? "なし" : element.Cookery;
            }

            return new List<string>
            {
                cookery,
                seasoning
            };
        }
    }
}
