/*
 * Shop-style modals. ShopModal resets the shared panels on activation, runs the subclass hook
 * customizedInit, then calls the subclass's updateItemList; while useTab_ is true the shoulder
 * buttons change the item type tab and reload the list, and the east button closes with a true
 * result. askCount gets a quantity from a count dialog or a yes/no dialog. SoldModal lists
 * sellable inventory items and, on a click, asks for a count, consumes that many and adds gold.
 * StatusModal only holds serialized status display fields and closes on the east button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Game;
using UnityEngine;
using UniRx;
using NaughtyAttributes;
using UnityEngine.InputSystem;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine.UI;
using BrowserUi.CommonComponent;
using BrowserUi.Pages.ShopPage;
using BrowserUi.Pages.PartySettingPage;


public abstract class ShopModal : Modal, UiSettingTarget
{
    [System.Serializable]
    public struct ShopPageParameter
    {
        [LabelAttribute("抽選ID"), AllowNesting]
        public int LottId;
    }
    /// <summary>
    /// Subclasses can override this to false so the shoulder buttons leave the item type alone.
    /// </summary>
    protected virtual bool useTab_ { get; set; } = true;



    [LabelAttribute("DMP通用設定")]
    [SerializeField] QuabetroUiSettingHolder settingHolder_;
    public QuabetroUiSettingHolder SettingHolder => settingHolder_;

    [LabelAttribute("列数と行数設定するデータ"), AllowNesting]
    [SerializeField] protected ScrollRectExtension scrollRectExtension_;
    [LabelAttribute("アイテム情報Ui"), AllowNesting]
    [SerializeField] protected ShopItemPanel shopItemPanel_;
    [LabelAttribute("キャラクターのデータを表示用Ui"), AllowNesting]
    [SerializeField] protected PartyMemberDataInfo characterInfoPanel_;
    [LabelAttribute("アイテムのタイプのUi"), AllowNesting]
    [SerializeField] protected ItemTypePanel itemTypePanel_;



    public override void OnActivateWidget(ModalOption opt)
    {
        init(opt.Param);
    }
    private void init(object parameter)
    {
        itemTypePanel_.Init(-1);
        characterInfoPanel_.SetCharacterInfo(Home.Info.Player);
        shopItemPanel_.Init();
        shopItemPanel_.SetShopItemData(null);

        // The hook runs after the shared panels are reset and before the first list load, so
        // subclass state is ready when updateItemList runs.
        customizedInit(parameter);

        updateItemList();
    }
    protected virtual void customizedInit(object parameter) { }


    protected abstract void updateItemList();

    protected async UniTask<int> askCount(string askMsg, int maxCount)
    {
        int count = 0;
        // More than one allows a count dialog capped at maxCount; one or less uses yes/no mapped
        // to 1 or 0, so a maxCount of 0 still yields 1 on yes.
        if (maxCount > 1)
        {
            count = await GameManager.Ui.OpenModal<BrowserUi.Modals.CountCheckModal, int>(new ModalOption
            {
                Param = new CountCheckParam() { Message = askMsg, CountLimit = maxCount }
            });
        }
        else
        {
            bool buyResult = await GameManager.Ui.OpenYesNoModal(new ModalOption()
            {
                Param = new YesNoModalParam() { Message = askMsg, UseBackground = true }
            });
            count = buyResult ? 1 : 0;
        }
        return count;
    }



    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) { return; }
        // The result is set before the close animation starts.
        ModalResult = true;
        DoCloseAnimation().Forget();
    }

    public override void OnLShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) { return; }
        if (useTab_) { switchItemType(-1); }
    }

    public override void OnRShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) { return; }
        if (useTab_) { switchItemType(1); }
    }

    private void switchItemType(int forward)
    {
        // Any positive value moves right; zero or negative moves left.
        if (forward > 0) { itemTypePanel_.ChangeToRightType(); }
        else { itemTypePanel_.ChangeToLeftType(); }

        // The list is rebuilt for the new item type.
        updateItemList();
    }
}


public class SoldModal : ShopModal
{
    [LabelAttribute("所持品ボタン")]
    [SerializeField, AllowNesting] public ShopHavingItemButton itemButton_;


    private List<ShopHavingItemButton> itemButtonList_ = new List<ShopHavingItemButton>();
    /// <summary>
    /// Index of the last selected button; it is reset to 0 when the tab changes and kept when the
    /// list reloads after a sale.
    /// </summary>
    private int focusingIndex_ = 0;

    protected override void updateItemList() {
        focusingIndex_ = 0;
        loadItemList();
    }
    private void loadItemList()
    {
        itemButton_.ReleaseAll();
        itemButtonList_.Clear();
        List<IReadOnlyItemData> itemList = getItemList();
        // Buttons at an index past the item count get null data, and clicking them plays the error
        // sound.
        int elementCount = scrollRectExtension_.GetElementCount(itemList.Count());
        for (int i = 0; i < elementCount; i++)
        {
            ShopHavingItemButton itemButton = itemButton_.CloneSelf(true);
            IReadOnlyItemData data = i < itemList.Count() ? itemList[i] : null;
            itemButton.CommonReset();
            itemButton.SetData(data);
            // itemButton and data are declared inside the loop, so each lambda captures its own
            // button and item.
            itemButton.SetSelectEvent(() => updateSelectingItemButton(itemButton));
            itemButton.SetClickEvent(() => onItemButtonClick(data));
            itemButtonList_.Add(itemButton);
        }

        // Reselects by index, so after a sale the focus stays at the same position in the rebuilt
        // list.
        CommonAction.Select(itemButtonList_[focusingIndex_]);
    }

    private List<IReadOnlyItemData> getItemList()
    {
        // Keeps non-empty items that can be sold and match the current tab, then drops the
        // template ids listed below.
        var itemList = Home.Info.Player.Inventory.ItemBox.SortItems
            .Where(item => !item.IsEmpty)
            .Where(item => item.AvailableForSale)
            .Where(item => itemTypePanel_.IsIncludeInCurrentFocusType(item.Template.ItemType))
            .ToList();
        List<int> notShowItemIds = new List<int>(){
        8001,
        8002,
        6101,
            6102 };
        return itemList.Where(item => !notShowItemIds.Contains(item.TemplateId)).ToList();
    }

    private void updateSelectingItemButton(ShopHavingItemButton btn)
    {
        // Remembers the position so a reload after a sale can reselect it.
        focusingIndex_ = itemButtonList_.IndexOf(btn);
        shopItemPanel_.SetHavingItemData(btn.ItemData);
    }

    private void onItemButtonClick(IReadOnlyItemData itemData)
    {
        if (itemData != null)
        {
            soldItem(itemData).Forget();
        }
        else
        {
            UiAction.UiCommonAction.PlayErrorSe();
        }
    }
    private async UniTask soldItem(IReadOnlyItemData itemData)
    {
        // A declined prompt returns 0, and the consume and add calls below still run with 0.
        int soldCount = await askSoldCount(itemData);
        var item = itemData.Template;
        int unitSalePrice = itemData.Template.SalePrice;
        // Example: selling 3 items with a SalePrice of 50 adds 150 gold.
        int getMoneyCount = soldCount * unitSalePrice;

        // アイテムの数を減らす
        Quabetro.Middleware.GameMaster.Player.ConsumeItem(itemData.TemplateId, soldCount);
        // お金を増やす
        int moneyId = Home.Info.Player.Inventory.KeyItem.Gold.TemplateId;
        Quabetro.Middleware.GameMaster.Player.AddItem(moneyId, getMoneyCount, Command.AddItemResponse.Types.AcquisitionType.Purchase, false);
        // The rebuild shows the reduced stock and keeps focusingIndex_.
        loadItemList();
    }
    private async UniTask<int> askSoldCount(IReadOnlyItemData itemData)
    {
        var item = itemData.Template;
        string message = item.Name + "を売却しますか";
        // The held count is the limit, so the count dialog appears only when more than one is
        // held.
        return await askCount(message, itemData.Count);
    }
}

public class StatusModal : Modal, UiSettingTarget
{

    [LabelAttribute("DMP通用設定")]
    [SerializeField] QuabetroUiSettingHolder settingHolder_;
    public QuabetroUiSettingHolder SettingHolder => settingHolder_;

    // パーティアイコン
    [SerializeField, LabelAttribute("Party Icon")] private Image partyIcon_;
    // キャラクターアイコン
    [SerializeField, LabelAttribute("Character Icon")] private Image characterIcon_;
    // 名前
    [SerializeField, LabelAttribute("名前")] private TextMeshProUGUI nameText_;
    // 装備表示用Ui
    [SerializeField, LabelAttribute("装備データ")] private PartyMemberCharacterDataSet equipmentTemplate_;
    // スキル表示用Ui
    [SerializeField, LabelAttribute("スキルデータ")] private PartyMemberCharacterDataSet skillTemplate_;
    // 基本情報
    [SerializeField, LabelAttribute("基本情報")] private BaseStatus baseStatus_;
    /// <summary>
    /// アタックステータス
    /// </summary>
    [SerializeField, LabelAttribute("攻撃力")] private AttackParam attackParam_;
    /// <summary>
    /// ディフェンスステータス
    /// </summary>
    [SerializeField, LabelAttribute("防御力")] private AttackParam defenceParam_;
    /// <summary>
    /// アタックステータス
    /// </summary>
    [SerializeField, LabelAttribute("攻撃力")] private StackParam stackValue_;
    /// <summary>
    /// 抵抗力
    /// </summary>
    [SerializeField, LabelAttribute("防御力")] private StackParam stackResistance_;


    #region デフォルトで用意されているステータスUi群

    /// <summary>
    /// ステータス用項目
    /// </summary>
    [Serializable]
    private struct StatusParam
    {
        // 表示文字
        [SerializeField, LabelAttribute("表示文字"), AllowNesting] public TextMeshProUGUI DisplayText;
        // 値
        [SerializeField, LabelAttribute("値"), AllowNesting] public TextMeshProUGUI Value;

        /// <summary>
        /// The value is shown with the default float formatting.
        /// </summary>
        public void Set(string displayName, float value)
        {
            DisplayText.text = displayName;
            Value.text = value.ToString();
        }
    }
    /// <summary>
    /// アタック,ディフェンス用ステータス入れ物
    /// </summary>
    [Serializable]
    private struct AttackParam
    {
        /// <summary>
        /// 物理
        /// </summary>
        [SerializeField, LabelAttribute("物理"), AllowNesting] public StatusParam Standard;
        /// <summary>
        /// 魔法
        /// </summary>
        [SerializeField, LabelAttribute("魔法"), AllowNesting] public StatusParam Magic;
        /// <summary>
        /// 炎系
        /// </summary>
        [SerializeField, LabelAttribute("炎"), AllowNesting] public StatusParam Fire;
        /// <summary>
        /// 氷系
        /// </summary>
        [SerializeField, LabelAttribute("氷"), AllowNesting] public StatusParam Frost;
        /// <summary>
        /// 雷系
        /// </summary>
        [SerializeField, LabelAttribute("雷"), AllowNesting] public StatusParam Lighting;
    }

    /// <summary>
    /// その他のステータス入れ物
    /// </summary>
    [Serializable]
    private struct BaseStatus
    {
        /// <summary>
        /// レベルInfo
        /// </summary>
        [SerializeField, LabelAttribute("レベル"), AllowNesting] public StatusParam LevelText;

        /// <summary>
        /// HpInfo
        /// </summary>
        [SerializeField, LabelAttribute("Hp"), AllowNesting] public StatusParam HpText;

        /// <summary>
        /// MpInfo
        /// </summary>
        [SerializeField, LabelAttribute("Mp"), AllowNesting] public StatusParam MpText;
        /// <summary>
        /// スタミナInfo
        /// </summary>
        [SerializeField, LabelAttribute("スタミナ"), AllowNesting] public StatusParam StaminaText;
    }

    /// <summary>
    /// アタック,ディフェンス用ステータス入れ物
    /// </summary>
    [Serializable]
    private struct StackParam
    {
        /// <summary>
        /// 魔法
        /// </summary>
        [SerializeField, LabelAttribute("魔法"), AllowNesting] public StatusParam Fire;
        /// <summary>
        /// 炎系
        /// </summary>
        [SerializeField, LabelAttribute("炎"), AllowNesting] public StatusParam Frost;
        /// <summary>
        /// 氷系
        /// </summary>
        [SerializeField, LabelAttribute("氷"), AllowNesting] public StatusParam Lighting;
        /// <summary>
        /// 雷系
        /// </summary>
        [SerializeField, LabelAttribute("雷"), AllowNesting] public StatusParam Poison;
    }
    #endregion

    public override void OnActivateWidget(ModalOption option)
    {
    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started)
        { 
            return;
        }

        // Unlike ShopModal, this closes directly without a close animation.
        ModalResult = true;
        Close();
    }
}
