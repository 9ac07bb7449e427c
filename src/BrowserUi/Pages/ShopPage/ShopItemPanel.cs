/*
 * Displays one item's icon, name, description and two count fractions, either for a shop listing
 * or for an item the player owns. Init builds two setters over the same serialized components and
 * must run before any Set method. SetShopItemData fills the remaining stock through an injected
 * function and the owned count from the player's inventory. SetHavingItemData hides the stock
 * fraction and shows the item's own count. Whichever setter ran last decides what the panel shows,
 * and a null argument to either clears it.
 */
using System;
using Game;
using Master;
using Cysharp.Threading.Tasks;
using UnityEngine;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine.UI;


namespace BrowserUi.Pages.ShopPage
{
    public class ShopItemPanel : MonoBehaviour
    {
        /// <summary>
        /// Shared by both setters. Each setter keeps its own copy of this struct, but the fields
        /// are component references, so both write to the same scene objects.
        /// </summary>
        [Label("アイテムデータを表示用コンポーネント")] [SerializeField] private ShopItemPanelComponents itemPanelComponents_;

        private ShopItemSetter shopItemSetter_;
        private ItemDataSetter itemDataSetter_;

        [Serializable]
        private struct ShopItemPanelComponents
        {
            [Label("アイコン")] [SerializeField] [AllowNesting]public Image itemIcon_;
            [Label("アイテム名前文字")] [SerializeField] [AllowNesting]public TextMeshProUGUI itemNameText_;
            [Label("商品数データ")] [SerializeField] [AllowNesting]public ItemCountInfo remainCountInfo_;
            [Label("持つ数データ")] [SerializeField] [AllowNesting]public ItemCountInfo havingCountInfo_;
            [Label("説明文文字")] [SerializeField] [AllowNesting]public TextMeshProUGUI descriptionText_;
        }

        [Serializable]
        private struct ItemCountInfo
        {
            /// <summary>
            /// Parent object that SetCountInfo activates and Hide deactivates, so both numbers
            /// appear or vanish together.
            /// </summary>
            [Label("Group Object")][SerializeField][AllowNesting] private GameObject group_;
            [Label("分子")][SerializeField][AllowNesting] private TextMeshProUGUI numeratorText_;
            [Label("分母")][SerializeField][AllowNesting] private TextMeshProUGUI denominatorText_;

            /// <summary>
            /// Sets both numbers and then activates the group; for example, 3 and 10 show as 3 over
            /// 10.
            /// </summary>
            public void SetCountInfo(int numerator, int denominator)
            {
                numeratorText_.text = numerator.ToString();
                denominatorText_.text = denominator.ToString();
                group_.SetActive(true);
            }

            public void Hide() => group_.SetActive(false);
        }

        public void Init()
        {
            shopItemSetter_ = new ShopItemSetter(itemPanelComponents_);
            itemDataSetter_ = new ItemDataSetter(itemPanelComponents_);
        }

        /// <summary>
        /// Call before SetShopItemData; without a function, the stock fraction is hidden.
        /// </summary>
        public void SetGetRemainCountFunc(Func<Master.ShopItem, int> func) => shopItemSetter_.SetGetRemainCountFunc(func);
        public void SetShopItemData(ShopItem itemData) => shopItemSetter_.SetData(itemData);
        public void SetHavingItemData(Game.IReadOnlyItemData itemData) => itemDataSetter_.SetData(itemData);

        /// <summary>
        /// 商品用のセッター
        /// </summary>
        private class ShopItemSetter
        {
            private ShopItemPanelComponents itemPanelComponents_;
            /// <summary>
            /// Returns how many of a listing remain; while null, stock is not shown.
            /// </summary>
            private Func<Master.ShopItem, int> getRemainCountFunc_;

            public ShopItemSetter(ShopItemPanelComponents components)
            {
                itemPanelComponents_ = components;
            }

            public void SetGetRemainCountFunc(Func<Master.ShopItem, int> func)
            {
                getRemainCountFunc_ = func;
            }

            public void SetData(ShopItem itemData)
            {
                // Null clears the panel: the icon is off, both fractions are hidden, and the name
                // and description are disabled while keeping their old text.
                if (itemData is null)
                {
                    itemPanelComponents_.itemIcon_.enabled = false;
                    itemPanelComponents_.remainCountInfo_.Hide();
                    itemPanelComponents_.havingCountInfo_.Hide();
                    SetTextsActive(false);
                    return;
                }
                
                // The template supplies the icon, name and description; here the listing
                // contributes its id and MaxUnit.
                ItemTemplate item = G.FindItemById(itemData.ItemId);
                UiCommonAction.SetItemIcon(itemPanelComponents_.itemIcon_, item.Icon).Forget();
                
                setRemainInfo(itemData);
                setHavingCountInfo(itemData);
                
                itemPanelComponents_.itemNameText_.text = item.Name;
                itemPanelComponents_.descriptionText_.text = item.Desc;

                SetTextsActive(true);
            }

            private void setRemainInfo(ShopItem itemData)
            {
                if (getRemainCountFunc_ is null)
                {
                    itemPanelComponents_.remainCountInfo_.Hide();
                    return;
                }
                
                int remain = getRemainCountFunc_(itemData);

                // Stock is shown against MaxUnit; a function returning 2 with a MaxUnit of 5 shows
                // 2 over 5.
                itemPanelComponents_.remainCountInfo_.SetCountInfo(remain, itemData.MaxUnit);
            }

            private void setHavingCountInfo(ShopItem itemData)
            {
                ItemTemplate item = G.FindItemById(itemData.ItemId, true);
                IReadOnlyItemData itemEntity = Quabetro.Middleware.GameMaster.ReadField.Player.Inventory.ItemBox.GetItem(itemData.ItemId, false);

                // When the item is not owned, this shows 0 over the template's MaxCount, for
                // example 0 over 99. When it is owned, it shows the entry's Count over the entry's
                // own MaxCount.
                int numerator = itemEntity?.Count ?? 0;
                int denominator = itemEntity?.MaxCount ?? item.MaxCount;
                
                itemPanelComponents_.havingCountInfo_.SetCountInfo(numerator, denominator);
            }

            private void SetTextsActive(bool active)
            {
                // Turns off only the rendering, so the texts from the last item stay set but are
                // not seen.
                itemPanelComponents_.itemNameText_.enabled = active;
                itemPanelComponents_.descriptionText_.enabled = active;
            }
        }
        
        /// <summary>
        /// <see cref="Game.IReadOnlyItemData"/>用のセッター
        /// </summary>
        private class ItemDataSetter
        {
            private ShopItemPanelComponents itemPanelComponents_;

            public ItemDataSetter(ShopItemPanelComponents components)
            {
                itemPanelComponents_ = components;
            }

            public void SetData(IReadOnlyItemData itemData)
            {
                // Clears the panel in the same way as a null shop listing.
                if (itemData == null)
                {
                    itemPanelComponents_.itemIcon_.enabled = false;
                    itemPanelComponents_.remainCountInfo_.Hide();
                    itemPanelComponents_.havingCountInfo_.Hide();
                    SetTextsActive(false);
                    return;
                }

                ItemTemplate item = itemData.Template;

                UiCommonAction.SetItemIcon(itemPanelComponents_.itemIcon_, item.Icon).Forget();
                
                // Owned items carry no shop stock, so the stock fraction is hidden on this path.
                setRemainInfo();
                setHavingCountInfo(itemData);

                itemPanelComponents_.itemNameText_.text = item.Name;
                itemPanelComponents_.descriptionText_.text = item.Desc;
                
                SetTextsActive(true);
            }

            private void setRemainInfo()
            {
                itemPanelComponents_.remainCountInfo_.Hide();
            }

            private void setHavingCountInfo(IReadOnlyItemData itemData)
            {
                // The count and the cap both come from the owned entry, for example 4 over 20.
                itemPanelComponents_.havingCountInfo_.SetCountInfo(itemData.Count, itemData.MaxCount);
            }

            private void SetTextsActive(bool active)
            {
                itemPanelComponents_.itemNameText_.enabled = active;
                itemPanelComponents_.descriptionText_.enabled = active;
            }
        }
    }
}
