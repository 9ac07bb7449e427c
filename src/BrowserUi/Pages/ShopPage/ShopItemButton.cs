/*
 * Pooled shop button that shows one ShopItem's icon and price and passes its current ShopItem to
 * click handlers. The price is coloured by whether the player's item box holds enough of the cost
 * item. SetData stores the item and refreshes the display. UpdateDataInfo runs it again with the
 * stored item, so the affordability colour can follow changes to the player's holdings. A null
 * item hides the price and disables the icon. PriceGroup bundles the price widgets and loads
 * cost-item icons by template id.
 */
using Cysharp.Threading.Tasks;
using System;
using BrowserUi.CommonComponent;
using Game;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.ShopPage {
    /// <summary>
    /// ショップ商品ボタン
    /// </summary>
    public class ShopItemButton : CustomizedButtonPool<ShopItemButton> {
        [SerializeField, LabelAttribute("アイコン")] Image icon_ = default; // アイコン
        [SerializeField, LabelAttribute("アイコンを暗いにする色")] Color iconBlackColor_ = default; // アイコンを暗いにする色
        [SerializeField, LabelAttribute("値段")] PriceGroup price_ = default; // 値段のまとめ
        /// <summary>
        /// Public field read by UpdateDataInfo and by the click wrapper, so changing it changes
        /// what a later click reports.
        /// </summary>
        public Master.ShopItem ItemData; // アイテムデータ
        
        /// <summary>
        /// データを設定
        /// </summary>
        public void SetData(Master.ShopItem itemData) {
            ItemData = itemData;
            //データがないときはオブジェクトを非アクティブにする
            if (ItemData != null) {
                var itemTemplate = G.FindItemById(ItemData.ItemId);
                // テンプレートから持ってくる場合
                UiCommonAction.SetItemIcon(icon_, itemTemplate.Icon).Forget();

                // The cost may be any item, not only gold: the item box is asked whether it holds
                // the price's amount of the cost item. When it does not, the price shows in
                // DisableColor.
                var haveEnoughItem = Home.Info.Player.Inventory.ItemBox.HaveEnoughItem(ItemData.GetCostItemId(), ItemData.GetPrice());
                price_.SetPrice(itemData.GetPrice(), haveEnoughItem);
                price_.SetCostItemIcon(ItemData.GetCostItemId());
            }
            else {
                price_.Hide();
                icon_.enabled = false;
            }
        }

        /// <summary>
        /// 情報を更新する
        /// </summary>
        public void UpdateDataInfo() {
            SetData(ItemData);
        }

        /// <summary>
        /// アイコンを黒くする
        /// </summary>
        public void SetIconBlack(bool active) {
            // White leaves the sprite's own colours; the configured dark colour tints it.
            var iconColor = active ? iconBlackColor_ : Color.white;
            icon_.SetColor(iconColor);
        }

        /// <summary>
        /// クリックイベントを設定する
        /// </summary>
        public void SetClickEvent(Action<Master.ShopItem> clickEvent) {
            // ItemData is read at click time, not when the handler is set, so a later SetData
            // changes what is passed.
            SetClickEvent(() => clickEvent(ItemData));
        }
    }

    /// <summary>
    /// 値段のコンポーネント郡
    /// </summary>
    [Serializable]
    public struct PriceGroup {
        [SerializeField, LabelAttribute("値段オブジェクトGroup"), AllowNesting] public GameObject Group; // このGroup
        [SerializeField, LabelAttribute("値段文字"), AllowNesting] public TextMeshProUGUI PriceText; // 値段の文字
        [SerializeField, LabelAttribute("消費アイテムのアイコン"), AllowNesting] public Image CostItemIcon; // 消費アイテムのアイコン
        [SerializeField, LabelAttribute("操作可能時の色"), AllowNesting] public Color EnableColor; // 操作可能時の色
        [SerializeField, LabelAttribute("操作不可時の色"), AllowNesting] public Color DisableColor; // 操作不可時の色

        /// <summary>
        /// 非表示にする
        /// </summary>
        public void Hide() => Group.SetActiveEx(false);

        /// <summary>
        /// 値段を設定する
        /// </summary>
        public void SetPrice(float price, bool isEnable = true) {
            PriceText.text = price.ToString();
            // The flag only picks the text colour; the price is shown either way.
            PriceText.SetColor(isEnable ? EnableColor : DisableColor);
            // 表示する
            Group.SetActiveEx(true);
        }

        /// <summary>
        /// 消費アイテムを「お金」のアイコンにする
        /// </summary>
        public void SetGoldIcon() {
            // Uses the template id of the player's gold key item, so the icon matches that item.
            var gold = Home.Info.Player.Inventory.KeyItem.Gold;
            SetCostItemIcon(gold.TemplateId);
        }

        /// <summary>
        ///  消費アイテムのアイコンを設定する
        /// </summary>
        public void SetCostItemIcon(int itemTemplateId) {
            // Looks up the item template and loads its icon without awaiting.
            string icon = G.FindItemById(itemTemplateId).Icon;
            UiCommonAction.SetItemIcon(CostItemIcon, icon).Forget();
        }
    }
}
