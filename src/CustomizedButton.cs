/*
 * Runs a list of click actions through a single onClick listener and skips all of them while
 * Clickable is false. The list starts with the default action, which plays the decide sound effect
 * and then calls the customizedClickAction hook. SetClickEvent appends more actions, and
 * ClearClickEvent rebuilds the list with only the default. Select and deselect events go to the
 * base Button first, then to the serialized focus handler.
 */
using System.Collections.Generic;
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 複数に使える
/// Button
/// AddListener上方式だと同じ方法は呼び出せない
/// </summary>
public class CustomizedButton : Button
{
    [Label("決定する時のSe")]
    [SerializeField]
    private string decideSe_ = "041_ButtonOn";

    [Label("選択イベンド関連設定")]
    [SerializeField]
    [AllowNesting]
    protected SelectableFocusEvent selectableFocusEventHandler_;
    public bool Clickable { get; set; } = true;

    private List<Action> clickActionList_ = new();

    protected override void Awake()
    {
        initDefaultAction();
        customizedInit();
    }

    void initDefaultAction()
    {
        clickActionList_.Add(defaultClickAction);
        // Actions run in insertion order, so the decide sound plays before any added action.
        onClick.AddListener(onClickAction);
    }

    protected virtual void customizedInit()
    {

    }
    
    private void onClickAction()
    {
        if (!Clickable)
        {
            return;
        }

        // An action must not call SetClickEvent or ClearClickEvent, because changing the list
        // during this foreach throws.
        foreach (var act in clickActionList_)
        {
            act();
        }
    }

    void defaultClickAction()
    {
        MonoSingleton<AudioSystem>.Instance.PlayGameUI(decideSe_);
        customizedClickAction();
    }

    protected virtual void customizedClickAction()
    {

    }

    public override void OnSelect(BaseEventData eventData)
    {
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
    /// クリック時のイベントを追加
    /// </summary>
    /// <param name="clickEvent"></param>
    public void SetClickEvent(Action clickEvent)
    {
        clickActionList_.Add(clickEvent);
    }

    /// <summary>
    /// デフォルト以外のクリックイベント消去
    /// </summary>
    public void ClearClickEvent()
    {
        clickActionList_.Clear();
        // This also drops any listener added to onClick from outside, before the default listener
        // is restored.
        onClick.RemoveAllListeners();
        initDefaultAction();
    }

    /// <summary>
    /// アニメーション流す
    /// 現状Focusのみ
    /// </summary>
    public void PlayAnimation(string state) => selectableFocusEventHandler_.PlayAnimation(state);
}
