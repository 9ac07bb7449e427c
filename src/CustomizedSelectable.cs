/*
 * Selectable that, after the base select and deselect handling, forwards each focus change to a
 * serialized SelectableFocusEvent. Other code registers select and deselect actions on that
 * handler through the two setters.
 */
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// SelectableにFocusとDefocus時の柔軟動作アタッチ
/// </summary>
public class CustomizedSelectable : Selectable
{
    [Label("選択イベンド関連設定")]
    [SerializeField]
    [AllowNesting]
    private SelectableFocusEvent selectableFocusEventHandler_;

    public override void OnSelect(BaseEventData eventData)
    {
        // The base call comes first, so the Selectable's own state transition runs before the
        // handler's.
        base.OnSelect(eventData);

        selectableFocusEventHandler_.OnSelect();
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);

        selectableFocusEventHandler_.OnDeselect();
    }

    /// <summary>
    /// 選ばれた時のイベントを外部から設定
    /// </summary>
    /// <param name="action"></param>
    public void SetSelectEvent(Action action)
    {
        selectableFocusEventHandler_.SetSelectEvent(action);
    }

    /// <summary>
    /// 解除された時のイベントを外部から設定
    /// </summary>
    public void SetDeselectEvent(Action action)
    {
        selectableFocusEventHandler_.SetDeselectEvent(action);
    }
}
