/*
 * A pooled text button that is also an INavigationTarget, so each instance carries its own
 * CustomizedNavigator.
 */
using BrowserUi.CommonComponent;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;

public class TextSelectionModalButton : CustomizedButtonPool<TextSelectionModalButton>, INavigationTarget
{
    [SerializeField]
    [LabelAttribute("メッセージ")]
    private TextMeshProUGUI messageText_;

    public void SetMessage(string msg) => messageText_.text = msg;
    public UiCommonAction Handler { get; set; }
    public CustomizedNavigator Navigator { get; set; } = new CustomizedNavigator();
    public UnityEngine.UI.Selectable Self { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // Self is set after the base Awake, so code reaching this button through INavigationTarget
        // gets this Selectable.
        Self = this;
    }
}
