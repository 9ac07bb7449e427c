/*
 * Inventory modal that lists owned items of the focused type in pooled ItemObjects and shows
 * details of the selected one. When an item is clicked, it refreshes the equipped marks and the
 * character panel. The chosen type index is kept in a static field, so reopening the modal returns
 * to the last type. The east button closes the modal with a true result.
 */
using System.Collections.Generic;
using System.Linq;
using BrowserUi;
using BrowserUi.CommonComponent;
using Quabetro.Middleware;
using Game;
using Master;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.InputSystem;

public class InventoryModal : Modal, UiSettingTarget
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
    private ItemObject itemObjectPool_;
    
    [Label("キャラクターデータ")]
    [SerializeField]
    private BrowserUi.Pages.PartySettingPage.PartyMemberDataInfo characterDataPanel_;
    
    [Label("アイテムデータUi")]
    [SerializeField]
    private ItemInfoUiPanel itemInfoPanel_;
    
    [Label("アイテムのタイプのUi")]
    [SerializeField]
    private ItemTypePanel itemTypePanel_;

    /// <summary>
    /// Static, so it outlives this instance and is shared by every InventoryModal; -1 is what Init
    /// receives on the first opening.
    /// </summary>
    private static int lastSelectTypeIndex_ = -1;
    
    public override void OnActivateWidget(ModalOption Option)
    {
        // Restores the type that was focused when the modal was last used.
        itemTypePanel_.Init(lastSelectTypeIndex_);
        setItemList();
        characterDataPanel_.SetCharacterInfo(Home.Info.Player);
    }

    
    private List<ItemObject> currentItemObjectList_ = new List<ItemObject>();
    
    
    private void setItemList()
    {
        itemObjectPool_.ReleaseAll();
        currentItemObjectList_.Clear();
        IEnumerable<IReadOnlyItemData> currentItemList = getCurrentFocusTypeList();
        // Slots beyond the item count receive null data and show as empty.
        int elementCount = scrollRectExtension_.GetElementCount(currentItemList.Count());
        
        for (int i = 0; i < elementCount; i++)
        {
            ItemObject itemObj = itemObjectPool_.CloneSelf();
            currentItemObjectList_.Add(itemObj);
            IReadOnlyItemData itemData = currentItemList.Count() > i ? currentItemList.ElementAt(i) : null;
            itemObj.SetData(itemData);
            itemObj.SetSelectEvent(updateItemInfo);
            itemObj.SetClickEvent(updatePlayerInfo);
            currentItemObjectList_.Add(itemObj);
        }
        
        // The first slot receives selection after each rebuild.
        CommonAction.Select(currentItemObjectList_.First());
    }
    
    private void updateItemInfo(IReadOnlyItemData itemData)
    {
        itemInfoPanel_.SettingInfo(itemData);
    }
    
    /// <summary>
    /// Runs after a slot is clicked and re-reads the player's equipment for every slot's mark and
    /// for the character panel.
    /// </summary>
    private void updatePlayerInfo()
    {
        foreach (ItemObject itemObject in currentItemObjectList_)
        {
            itemObject.Element.SetEquipmentMark();
        }
        
        characterDataPanel_.SetCharacterInfo(Home.Info.Player);
    }
    
    /// <summary>
    /// Takes non-empty entries from the sorted item box, keeps those of the focused type and drops
    /// template ids that UiCommonAction marks as hidden. Unlike the equipment page, it uses no
    /// fixed id list.
    /// </summary>
    private IEnumerable<IReadOnlyItemData> getCurrentFocusTypeList()
    {
        IEnumerable<IReadOnlyItemData> ownedItems =
            GameMaster.ReadField.Player.Inventory.ItemBox.SortItems.Where(item => !item.IsEmpty);
        IEnumerable<IReadOnlyItemData> typeMatchItemList = ownedItems.Where(
            item => itemTypePanel_.IsIncludeInCurrentFocusType(G.FindItemById(item.TemplateId).ItemType));

        return typeMatchItemList.Where(item => !UiCommonAction.IsNotShowOnUi(item.TemplateId));
    }

    public override void OnLShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            itemTypePanel_.ChangeToLeftType();
            afterUpdateItemType();
        }
    }
    public override void OnRShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            itemTypePanel_.ChangeToRightType();
            afterUpdateItemType();
        }
    }

    private void afterUpdateItemType()
    {
        // The index is stored before the rebuild, so the next opening restores this type.
        lastSelectTypeIndex_ = itemTypePanel_.CurrentFocusingIndex;
        setItemList();
    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        ModalResult = true;
        Close();
    }
    
    /// <summary>
    /// Inspector context-menu helpers that add the panel components to this GameObject during
    /// setup.
    /// </summary>
    [ContextMenu("アイテムのタイプのUi Component追加")]
    private void addItemTypePanel()
    {
        gameObject.AddComponent<ItemTypePanel>();
    }
    
    [ContextMenu("アイテムデータUi Component追加")]
    private void addItemInfoPanel()
    {
        gameObject.AddComponent<ItemInfoUiPanel>();
    }
}
