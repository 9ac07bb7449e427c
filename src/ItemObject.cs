/*
 * A pooled button for one inventory slot. SetData stores the item in Element, shows its held count
 * and makes the button clickable only for usable items. A click checks the same rule again. It
 * then equips an equipment item, hands the camp item to the cooking system, or closes all UI,
 * consumes the item by template id and runs its use action. Awake creates Element, so SetData and
 * the select callback depend on Awake having run first.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// アイテムのピック用
/// </summary>
public class ItemObject : CustomizedButtonPool<ItemObject>
{
    [SerializeField]
    [NaughtyAttributes.Label("表示用UI")]
    private ItemDataDisplayComponent displayComponent_;

    [SerializeField]
    [NaughtyAttributes.Label("持ち数")]
    private TextMeshProUGUI countText_;
    public ItemDataListElement Element;

    protected override void Awake()
    {
        base.Awake();
        Element = new(displayComponent_);
    }
    public void SetSelectEvent(Action<Game.IReadOnlyItemData> selectEvent)
    {
        // The lambda reads Element.ItemData at click time, not now, so the callback gets whatever
        // item the slot holds when it is pressed, even after the pooled button is reused for other
        // data.
        SetSelectEvent(() => selectEvent.Invoke(Element.ItemData));
    }

    /// <summary>
    /// 格納するItemDataセット
    /// </summary>
    /// <param name="itemData"></param>
    public void SetData(Game.IReadOnlyItemData itemData)
    {
        Element.SetData(itemData);
        Element.SetEquipmentMark();
        // Invalid or empty slots show no count. Equipment shows its count even when it has no use
        // skill.
        countText_.text = isItemDataValid(itemData) ? itemData.Count.ToString() : string.Empty;
        updateClickable(itemData);
    }

    /// <summary>
    /// アイテムデータが有効化どうか
    /// </summary>
    /// <param name="itemData"></param>
    /// <returns></returns>
    private bool isItemDataValid(Game.IReadOnlyItemData itemData)
    {
        // The checks run in order: null, empty template, equipment, use skill. So equipment is
        // valid even without a use skill, while an ordinary item whose ActionSkillIdOnUse is empty
        // returns false and is not clickable.
        if (itemData == null)
        {
            return false;
        }
        else if (itemData.Template.IsNone)
        {
            return false;
        }
        //装備アイテムだったら何も処理しない
        else if (itemData.Template.IsEquipmentItem)
        {
            return true;
        }
        //使用スキルＩＤが設定されていなかったら何も処理しない
        else if (itemData.Template.ActionSkillIdOnUse.IsNullOrEmpty())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 選択できるかどうかの判定
    /// </summary>
    /// <param name="itemData"></param>
    private void updateClickable(Game.IReadOnlyItemData itemData)
    {
        Clickable = isItemDataValid(itemData);
    }

    /// <summary>
    /// アイテムボタンがクリックされたときの処理 
    /// </summary>
    protected override void customizedClickAction()
    {
        //アイテムデータが無いならば使わない
        if (!isItemDataValid(Element.ItemData))
        {
            return;
        }
        // The async handling runs without being awaited, so the click handler returns at once.
        onItemClick().Forget();
    }

    /// <summary>
    /// アイテムがクリックされたときの処理
    /// </summary>
    /// <returns></returns>
    private async UniTask onItemClick()
    {
        //装備変更
        if (Element.ItemData.Template.IsEquipmentItem)
        {
            // Equipment is switched by the item's instance Id, while the later branches use
            // TemplateId.
            GameMaster.Player.ChangeEquipment(Element.ItemData.Id);
            return;
        }
        //料理アイテムだった場合そのまま食べれる状態にする
        else if (Element.ItemData.TemplateId == Game.KeyItem.CAMP_ITEM_TEMPLATE_ID)
        {
            // The camp item is matched by template id and handed to the cooking system without
            // closing the UI or consuming it here.
            await GameMaster.CookingSystem.UseCookingItem();
            return;
        }
        // All open UI is closed, and that close is awaited, before the item is consumed and its
        // action runs.
        await GameManager.Ui.CloseAll();
        //スキル使用
        GameMaster.Player.ConsumeItem(Element.ItemData.TemplateId);
        GameMaster.Player.UseItemAction(Element.ItemData);
    }
}
