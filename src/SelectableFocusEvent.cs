/*
 * Bundles what happens when a selectable gains or loses focus: an optional UI animation state, a
 * sound on select, and one callback for each direction.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 選択・解除時のフォーカスイベント
/// </summary>
[Serializable]
public class SelectableFocusEvent       
{
    [Label("Ui Playableを使うか")]
    [SerializeField, AllowNesting]
    private bool usingUiPlayable_;
    /// <summary>
    /// Also drives ShowIf, so the UIPlayable field only appears in the inspector when this is on.
    /// </summary>
    public bool IsUsingPlayable => usingUiPlayable_;

    [Label("選択する時のSE")]
    [SerializeField, AllowNesting] 
    private string seOnSelect_ = "132_CursorMove";

    /// 制御対象機能
    protected Action selectEvent_;
    protected Action deselectEvent_;

    [Label("UiPlayable")]
    [ShowIf(nameof(usingUiPlayable_))]
    [AllowNesting, SerializeField]
    private UIPlayable uiPlayable_;

    public void PlayAnimation(string animationStateName, UnityEngine.Events.UnityAction action = null)
    {
        uiPlayable_?.Play(animationStateName, action);
    }

    public void OnSelect()
    {
        // The state names "OnSelect" and "DeSelect" must exist on the UIPlayable for the
        // animations to play.
        PlayAnimation("OnSelect");
        AudioSystem.Instance.PlaySe(seOnSelect_);
        // The callback runs last, after the animation and sound have started.
        selectEvent_?.Invoke();
    }

    public void OnDeselect()
    {
        PlayAnimation("DeSelect");
        deselectEvent_?.Invoke();
    }

    /// <summary>
    /// Replaces any earlier callback rather than adding to it, so only one select callback is held
    /// at a time.
    /// </summary>
    public void SetSelectEvent(Action selectEvent)
    {
        selectEvent_ = selectEvent;
    }

    public void SetDeselectEvent(Action deselectEvent)
    {
        deselectEvent_ = deselectEvent;
    }
}
