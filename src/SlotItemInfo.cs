/*
 * UI view for one item. It shows the item's name and icon when Set is called, then every frame
 * refreshes the count text through the caller's function and flashes when the count rises. Set
 * resets the tracking, so the first frame after a new item only records its count.
 */
using System;
using Command;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#nullable enable

/// <summary>
/// アイテムのUi表示
/// </summary>
public class SlotItemInfo : MonoBehaviour
{
    [SerializeField]
    [Label("画像")]
    private Image itemImage_ = null!;

    [SerializeField]
    [Label("個数")]
    private TextMeshProUGUI itemNum_ = null!;

    [SerializeField]
    [Label("名前")]
    private TextMeshProUGUI name_ = null!;

    [SerializeField]
    [Label("Ui Playable")]
    private UIPlayable uiPlayable_ = null!;
    
    private Func<string>? getCountTextFunc_;
    private Game.IReadOnlyItemData itemData_ = null!;
    /// <summary>
    /// Count seen on the previous frame, used to detect increases.
    /// </summary>
    private int oriCount_;
    private bool isInitEnd_;

    public int ItemId => itemData_.Id;

    private void Start()
    {
        itemNum_.text = string.Empty;
    }

    /// <summary>
    /// ビューを設定
    /// </summary>
    /// <param name="itemData">アイテムのデータ</param>
    public void Set(Game.IReadOnlyItemData itemData, Func<string>? getCountFunc)
    {
        getCountTextFunc_ = getCountFunc;
        // The reset means that switching to an item with a larger count does not trigger Flash.
        isInitEnd_ = false;
        
        itemData_ = itemData;

        name_.text = itemData_.Template.Name;
        UiCommonAction.SetItemIcon(itemImage_, itemData_.Template.Icon).Forget();
    }

    private void Update()
    {
        updateCount();
    }

    private void updateCount()
    {
        // Nothing updates until Set has run, and the view freezes while the player's figure is in
        // a performance.
        if (itemData_ == null || Quabetro.Middleware.GameMaster.Player.Figure.IsInPerformance)
        {
            return;
        }

        var count = itemData_.Count;
        itemNum_.text = getCountTextFunc_!();
        // Flash plays only on an increase after the first recorded frame: going from 2 to 3
        // flashes, going from 3 to 2 does not.
        if (count > oriCount_ && isInitEnd_)
        {
            Play("Flash");
        }

        oriCount_ = count;
        
        if (!isInitEnd_)
        {
            isInitEnd_ = true;
        }
    }

    public void Decide()
    {
        uiPlayable_?.Play("Decide");
    }

    public void Play(string animation)
    {
        uiPlayable_?.Play(animation);
    }
}
