/*
 * A pooled equipment-list button that owns an ItemDataListElement bound to its display component,
 * and adapts the base select and click callbacks so they pass its item or the button itself.
 */
using Game;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentButton : CustomizedButtonPool<EquipmentButton>
{
    
    [SerializeField]
    [Label("表示用UI")]
    private ItemDataDisplayComponent displayComponent_;
    public ItemDataListElement Element; 
    
    protected override void Awake()
    {
        base.Awake();
        Element = new ItemDataListElement(displayComponent_);
    }

    

    public void SetSelectEvent(System.Action<IReadOnlyItemData> selectEvent)
    {
        // The item is read when the event fires, so the callback follows any later SetData call on
        // the element.
        SetSelectEvent(() => selectEvent(Element.ItemData));
    }
    
    public void SetClickEvent(System.Action<EquipmentButton> clickEvent)
    {
        // The old handler is cleared before binding, so rebinding a reused button replaces its
        // click action instead of adding a second one.
        ClearClickEvent();
        SetClickEvent(()=> clickEvent(this));
    }
}
