/*
 * Equipment-change page that lists owned equipment of the focused item type in pooled buttons and
 * shows the selected item's details and stat comparison. Clicking a button asks for confirmation
 * before equipping. The shoulder buttons switch the type and rebuild the list, and the east button
 * saves home state and moves to an empty page. After an equip, the character panel and every
 * button's equipped mark are refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using BrowserUi;
using BrowserUi.CommonComponent;
using BrowserUi.Pages.PartySettingPage;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using Master;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class EquipmentSettingPage : Page, UiSettingTarget
{
    
    [Label("DMP通用設定")]
    [SerializeField]
    private QuabetroUiSettingHolder settingHolder_;
    public QuabetroUiSettingHolder SettingHolder => settingHolder_;

    [Label("スクロールコンポーネント")]
    [SerializeField]
    private ScrollRectExtension scrollRectExtension_;

    [Label("アイテムオブジェクトPool")]
    [SerializeField]
    private EquipmentButton equipmentButtonPool_;
    
    [Label("キャラクターデータ")]
    [SerializeField]
    private PartyMemberDataInfo characterDataPanel_;
    
    [Label("装備データUi")]
    [SerializeField]
    private EquipmentInfoPanel equipmentInfoPanel;
    
    [Label("アイテムのタイプのUi")]
    [SerializeField]
    private ItemTypePanel itemTypePanel_;

    /// <summary>
    /// Holds the buttons built by the last setItemList call, in display order, so their equipped
    /// marks can be refreshed after a change.
    /// </summary>
    private List<EquipmentButton> equipmentButtonList;

    public override void OnActivatePage(PageOption opt)
    {
        // The type panel is reinitialised with -1 each time the page opens, whereas InventoryModal
        // restores its last type.
        itemTypePanel_.Init(-1);
        setItemList();
        characterDataPanel_.SetCharacterInfo(Home.Info.Player);
    }
    private void setItemList()
    {
        // Pooled buttons are released before new ones are cloned, so slots from the previous type
        // do not remain.
        equipmentButtonPool_.ReleaseAll();
        IEnumerable<IReadOnlyItemData> currentItemList = getCurrentFocusTypeList();
        // The scroll component decides the slot count from the item count. If it returns more, say
        // 8 for 3 items, slots 3 to 7 receive null and show as empty.
        int elementCount = scrollRectExtension_.GetElementCount(currentItemList.Count());
        resetEquipmentButtonList();
        for (int i = 0; i < elementCount; i++)
        {
            EquipmentButton button = equipmentButtonPool_.CloneSelf();
            IReadOnlyItemData itemData = currentItemList.Count() > i ? currentItemList.ElementAt(i) : null;
            button.Element.SetData(itemData);
            button.SetSelectEvent(updateItemInfo);
            button.SetClickEvent(equipmentTarget);
            // The mark is set after SetData, so each slot reflects whether its own item is
            // equipped now.
            button.Element.SetEquipmentMark();
            equipmentButtonList.Add(button);
        }
        
        // Focus moves to the first slot after every rebuild, so controller navigation starts at
        // the top.
        CommonAction.Select(equipmentButtonList.First());
    }
    
    private void resetEquipmentButtonList()
    {
        if (equipmentButtonList == null)
        {
            equipmentButtonList = new List<EquipmentButton>();
        }
        else
        {
            equipmentButtonList.Clear();
        }
    }
    private void updateItemInfo(IReadOnlyItemData itemData)
    {
        equipmentInfoPanel.SettingInfo(itemData);
    }
    private void equipmentTarget(EquipmentButton equipmentBtn)
    {
        checkSwitchEquipment(equipmentBtn).Forget();
    }
    /// <summary>
    /// Asks for confirmation and ignores input for half a second after the modal opens. Equipping
    /// happens only on yes and only for a non-empty slot. Focus returns to the clicked button in
    /// every case, so navigation resumes where it was.
    /// </summary>
    private async UniTask checkSwitchEquipment(EquipmentButton equipmentBtn)
    {
        bool toChangeEquipment = await GameManager.Ui.OpenYesNoModal(new ModalOption()
        {
            Param = new YesNoModalParam(){Message = "装備を変更しますか?",UseBackground = true},
            DelayAcceptInputSecond = 0.5f
        });
        if (toChangeEquipment && equipmentBtn.Element.ItemData != null)
        {
            GameMaster.Player.ChangeEquipment(equipmentBtn.Element.ItemData.Id);
            characterDataPanel_.SetCharacterInfo(Home.Info.Player);
            // Every button is refreshed, not just the clicked one, because the item that was
            // marked before may also be in the list.
            setEquipmentMark();
        }
        
        CommonAction.Select(equipmentBtn);
    }
    private void setEquipmentMark()
    {
        foreach (EquipmentButton button in equipmentButtonList)
        {
            button.Element.SetEquipmentMark();
        }
    }
    
    
    
    private EquipmentType getEquipmentType(IReadOnlyItemData data)
    {
        switch (data.Template.ItemType)
        {
            case ItemType.Weapon: return EquipmentType.RightHand;
            case ItemType.Shield: return EquipmentType.LeftHand;
            case ItemType.Armor: return EquipmentType.ChestArmor;
            default:
            {
                return EquipmentType.Gauntlet;
            }
        }
    }
    /// <summary>
    /// Builds the visible list lazily: possessed items, narrowed to the focused type, then to
    /// template ids in the fixed list below. The query is re-evaluated each time it is enumerated.
    /// </summary>
    private IEnumerable<IReadOnlyItemData> getCurrentFocusTypeList()
    {
        IEnumerable<IReadOnlyItemData> getItems =
            GameMaster.ReadField.Player.Inventory.ItemBox.Items.Where(item =>  item.IsPossess);
        List<int> canShowItemList = new List<int>()
        {
            8003,8006,8009,8010,8011,8012,8013,8014,8016,8017,
            5037,5044,5045,
        };
        IEnumerable<IReadOnlyItemData> typeMatchItemList = getItems.Where(
            item => itemTypePanel_.IsIncludeInCurrentFocusType(G.FindItemById(item.TemplateId).ItemType));

        IEnumerable<IReadOnlyItemData> showableItem = typeMatchItemList.Where(item => canShowItemList.Contains(item.TemplateId));
        
        return showableItem;
    }

    

    public override void OnLShoulderButtonClick(InputAction.CallbackContext context)
    {
        // Acting only in the started phase runs the switch once per press, not again on the
        // performed or canceled callbacks.
        if (context.started)
        {
            itemTypePanel_.ChangeToLeftType();
            setItemList();
        }
    }
    public override void OnRShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            itemTypePanel_.ChangeToRightType();
            setItemList();
        }
    }
    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            exitPage();
        }
    }
    
    private void exitPage()
    {
        // Home state is saved before this page is replaced.
        StateSerializer.SaveHome();
        GameManager.Ui.OpenPage<EmptyPage>().Forget();
    }
}
