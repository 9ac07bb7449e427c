/*
 * Player HUD that shows the selected item with its neighbours, a row of amulets and a button hint,
 * driven by subscriptions made whenever the player's figure is created. A change in the slot index
 * animates and refills the three item views. Item use is forwarded to the D-pad slots with a
 * sound. A change in the amulet count resyncs the amulet views from a pool. Every subscription is
 * tied to this object's lifetime through AddTo(gameObject).
 */
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UniRx;
using UnityEngine;

#nullable enable
public class PlayerHudView : MonoBehaviourEx, Ui.UiMediator.UiSetting.IMediatorSettingMember
{
    [SerializeField]
    [Label("選択中ののアイテムを表示用オブジェクト")]
    private SlotItemInfo currentItemInfo_ = null!;

    [SerializeField]
    [Label("一つ前のアイテム")]
    private SlotItemInfo lastItemInfo_ = null!;

    /// <summary>
    /// Shows the item at offset +1 from the current slot; lastItemInfo_ shows offset -1.
    /// </summary>
    [SerializeField]
    [Label("一つ前のアイテム")]
    private SlotItemInfo nextItemInfo_ = null!;

    [SerializeField]
    [Label("十字ボタンのアイテムスロット")]
    private Views.GameResidentUi.PlayerHudView.DPadItemSlotContainer dPadItemSlotContainer_ = null!;

    [SerializeField]
    [Label("ボタンヒント表示オブジェクト")]
    private BrowserUi.CommonComponent.ButtonInfoContainer buttonInfoContainer_ = null!;

    [SerializeField]
    [Label("アミュレットを表示用Pool")]
    private PoolBehaviour amuletSlotItemInfoPool_ = null!;

    [SerializeField]
    [Label("次のアイテム選択アニメーション")]
    private string selectNextAnimtion_ = null!;

    [SerializeField]
    [Label("前のアイテム選択アニメーション")]
    private string selectLastAnimtion_ = null!;

    public Ui.UiMediator.UiSetting.UiMediatorControlTarget MediatorControlTarget { get; set; }

    /// <summary>
    /// Slot index from the previous update, used to pick the selection animation; it starts at 0.
    /// </summary>
    private int currentIndex_;
    /// <summary>
    /// Amulet views in display order, taken from amuletSlotItemInfoPool_ and returned to it when no
    /// longer needed.
    /// </summary>
    private List<SlotItemInfo> amuletSlotInfoList_ = new List<SlotItemInfo>();

    private void Awake()
    {
        setButtonHintInfo();
        Quabetro.Middleware.GameMaster.GameBoard.OnCreateFigureByPlayer.Subscribe(res =>
        {
            // The D-pad container is re-initialised for each newly created player figure.
            dPadItemSlotContainer_.Init();

            res.FigureViewModel.OnUseItem.Subscribe(onUseItem).AddTo(gameObject);
            // The item slot's cursor (next/previous item slot) moves the current, last and next slots.
            res.FigureData.Inventory.ObserveEveryValueChanged(v => v.ItemSlot.Index).Subscribe(updateItemSlots).AddTo(gameObject);

            // Only the number of amulet ids is watched, so a change that keeps the count the same
            // does not refresh the views.
            res.FigureData.Inventory.ObserveEveryValueChanged(v => v.AmuletItemIds.Count)
                .Subscribe(_ => updateAmuletSlots()).AddTo(gameObject);
        }).AddTo(gameObject);

        // デバッグ用
        GameManager.Ui.ViewObservable.OnDebugSetViewActive
            .Where(res => res.SpecifyView.IsEmpty())
            .Subscribe(res => { gameObject.SetActiveEx(res.Active); }).AddTo(gameObject);
    }

    private void setButtonHintInfo()
    {
        var buttonHints = new List<BrowserUi.CommonComponent.ButtonInfoContainer.ButtonInfoStruct>();
        buttonHints.Add(new BrowserUi.CommonComponent.ButtonInfoContainer.ButtonInfoStruct()
            {Message = "使用", ButtonType = UiAction.GamePadIconFactory.QuabetroGamePadIconType.DPadAll});

        buttonInfoContainer_.SetInfo(buttonHints);
    }

    private void updateItemSlots(int index)
    {
        // The animation must be chosen before currentIndex_ is updated, because the choice
        // compares the new index with the old one.
        var selectionAnimation = getSelectionAnimation(index);
        if (selectionAnimation != string.Empty)
        {
            currentItemInfo_.Play(selectionAnimation);
            lastItemInfo_.Play(selectionAnimation);
            nextItemInfo_.Play(selectionAnimation);
        }

        currentIndex_ = index;

        var currentItem = Quabetro.Middleware.GameMaster.Player.Figure.Inventory.ItemSlot.Current;
        currentItemInfo_.Set(currentItem, () =>
        {
            // The slot calls this every frame, so it reads the live count; infinite items show no
            // number.
            if (currentItem.IsInfinite)
            {
                return string.Empty;
            }
            else
            {
                return currentItem.Count.ToString();
            }
        });

        setOtherSlotInfo();
    }

    private string getSelectionAnimation(int newIndex)
    {
        var offset = newIndex - currentIndex_;
        if (offset == 0)
        {
            return string.Empty;
        }

        // A step of one picks the animation by its direction. A larger jump such as 4 to 0 (offset
        // -4) counts as the opposite direction and plays the next-item animation.
        if (Mathf.Abs(offset) == 1)
        {
            return offset > 0 ? selectNextAnimtion_ : selectLastAnimtion_;
        }

        return offset < 0 ? selectNextAnimtion_ : selectLastAnimtion_;
    }

    private void onUseItem(int itemId)
    {
        dPadItemSlotContainer_.OnUseItem(itemId);
        AudioSystem.Instance.PlayGameUI("041_ButtonOn");
    }

    private void setOtherSlotInfo()
    {
        var count = Quabetro.Middleware.GameMaster.Player.Figure.Inventory.ItemSlot.Count;

        // With one item only the current view shows, with two the next view is added, and with
        // three or more the last view appears as well.
        var lastActive = count > 2;
        var nextActive = count > 1;
        setOtherItemSlot(lastItemInfo_, lastActive, -1);
        setOtherItemSlot(nextItemInfo_, nextActive, 1);
    }

    private void setOtherItemSlot(SlotItemInfo slot, bool active, int itemOffset)
    {
        slot.gameObject.SetActiveEx(active);
        if (active)
        {
            var item = Quabetro.Middleware.GameMaster.Player.Figure.Inventory.ItemSlot.GetNextPrevItem(itemOffset);
            slot.Set(item, () => string.Empty);
        }
    }

    private void updateAmuletSlots()
    {
        IEnumerable<Game.IReadOnlyItemData> amulets = Quabetro.Middleware.GameMaster.Player.Figure.Inventory.UniqueAmulets;
        amulets = amulets.OrderBy(a => a.Template.Sort);

        // Surplus views go back to the pool from the end, so the list never holds more views than
        // there are amulets.
        while (amuletSlotInfoList_.Count > amulets.Count())
        {
            amuletSlotItemInfoPool_.Release(amuletSlotInfoList_.Last().gameObject);
            amuletSlotInfoList_.RemoveAt(amuletSlotInfoList_.Count - 1);
        }

        var index = 0;
        foreach (var amulet in amulets)
        {
            SlotItemInfo slot;
            if (amuletSlotInfoList_.Count > index)
            {
                slot = amuletSlotInfoList_[index];
            }
            else
            {
                // Missing views are taken from the pool and appended, so after the loop view i
                // shows the i-th amulet in sort order.
                slot = amuletSlotItemInfoPool_.CreateOrReuse(null, true).GetComponent<SlotItemInfo>();
                amuletSlotInfoList_.Add(slot);
            }

            // A single amulet shows no count; from 2 upward the number is shown.
            slot.Set(amulet, () => amulet.Count < 2 ? string.Empty : amulet.Count.ToString());
            index++;
        }
    }

    public Transform GetSelfTransform() => transform;
}
