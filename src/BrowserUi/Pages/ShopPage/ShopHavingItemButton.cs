/*
 * A pooled button for one owned item in the shop. It shows the item's icon and sale price, or
 * hides both when given no item.
 */
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.ShopPage
{
    /// <summary>
    /// 持っているアイテム1つ分のボタン
    /// </summary>
    public class ShopHavingItemButton : CustomizedButtonPool<ShopHavingItemButton>
    {
        [SerializeField] [Label("アイコン")] private Image icon_;
        [SerializeField] [Label("値段")] private PriceGroup price_;

        /// <summary>
        /// Stored as passed, null included, so handlers can read which item the button stands for.
        /// </summary>
        public IReadOnlyItemData ItemData;
        
        public void SetData(IReadOnlyItemData itemData)
        {
            ItemData = itemData;

            if (itemData is not null)
            {
                var item = itemData.Template;
                UiCommonAction.SetItemIcon(icon_, item.Icon).Forget();
                price_.SetPrice(itemData.Template.SalePrice, true);
                price_.SetGoldIcon();
                return;
            }
            
            // Reached only for null data: the price group is hidden and the icon image is turned
            // off.
            price_.Hide();
            icon_.enabled = false;
        }
    }
}
