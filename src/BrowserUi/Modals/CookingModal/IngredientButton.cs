/*
 * An ingredient button that keeps the ingredient it was given and shows that ingredient's icon. A
 * null item stands for an empty slot.
 */
using Cysharp.Threading.Tasks;
using BrowserUi.CommonComponent;
using Game;
using Master;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal
{
    public class IngredientButton : ItemSelection
    {
        [SerializeField, Label("アイコン")]
        [AllowNesting]
        Image icon_;

        ItemTemplate ingredient_;

        public override void Set(ItemTemplate item, CookingModal cookingModal)
        {
            ingredient_ = item;
            // The icon is hidden first, so a null item leaves it blank. The id falls back to -1,
            // which is also Select's default preselection id.
            icon_.enabled = false;

            ItemTemplateId = item?.Id ?? -1;
            if (ingredient_ != null) UiAction.UiCommonAction.SetItemIcon(icon_, ingredient_.Icon).Forget();
        }
    }
}
