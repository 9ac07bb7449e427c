/*
 * Binds one item to a list slot's display component. SetData shows the icon and the key-ingredient
 * mark, or clears the slot. SetEquipmentMark reads the player's equipment to show whether the item
 * is equipped, and callers invoke it separately after SetData.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using UnityEngine;
using UnityEngine.UI;

public class ItemDataListElement
{
    private ItemDataDisplayComponent displayComponent_;
    private bool isEquipping_
    {
        get
        {
            // An empty slot is never reported as equipped.
            if (ItemData == null) return false;
            return Home.Info.Player.Inventory.Equipment.HasEquipped(ItemData.Id);
        }
    }
        
    public IReadOnlyItemData ItemData;
   
    public ItemDataListElement(ItemDataDisplayComponent info)
    {
        displayComponent_ = info;
    }
    public void SetData(IReadOnlyItemData itemData)
    {
        // A template flagged as none is treated like null and leaves the slot empty.
        if (itemData == null || itemData.Template.IsNone)
        {
            SetEmptyData();
        }
        else
        {
            ItemData = itemData;
            Master.ItemTemplate template = G.FindItemById(itemData.TemplateId);
            setIcon(template.Icon).Forget();
            // The key-ingredient mark is optional, so displays without one skip this step.
            if (displayComponent_.KeyFoodMark != null)
            {
                displayComponent_.KeyFoodMark.enabled = template.IsKeyIngredient;
            }
        }
    }
    public void SetEmptyData()
    {
        displayComponent_.Icon.enabled = false;
        ItemData = null;
        if (displayComponent_.KeyFoodMark != null)
        {
            displayComponent_.KeyFoodMark.enabled = false;
        }
        
    }
    private async UniTask setIcon(string iconName)
    {
        Image iconImage = this.displayComponent_.Icon;
        // The item is captured before the load is awaited. If SetData replaced it in the meantime,
        // the late sprite is dropped so it cannot overwrite the newer slot.
        IReadOnlyItemData requestedItem = ItemData;
        UnityEngine.Sprite icon = await Singleton<Toybox>.Instance.LoadItemIcon(iconName);
        if (ItemData != requestedItem) return;
        iconImage.sprite = icon;
        displayComponent_.Icon.enabled = true;
    }
    
    public void SetEquipmentMark()
    {
        displayComponent_.EquipmentMark.enabled = isEquipping_;
    }
}
