/*
 * Shows a modal of icon buttons, one per entry in the SelectTargetModalParam given on activation,
 * above a message area and a button-hint strip. Activation first sizes the message area for the
 * longest message, then clones one button per entry, links them horizontally and selects the
 * first. Selecting a button makes it the current navigation target and shows its message. Clicking
 * a button stores its entry's Id as ModalResult and closes. D-pad presses go to whichever button
 * was selected last.
 */
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using BrowserUi.Modals.RemoveAmuletModal;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class ImageSelectionModal : Modal
{
    [Label("メッセージ文字")]
    [SerializeField]
    private TextMeshProUGUI messageText_;
    [Label("アミュレットの選定オブジェクト")]
    [SerializeField]
    private ImageSelectionModalButton amuletModalButton_;
    [Label("ボタンを表示する用オブジェクト")]
    [SerializeField]
    private ButtonInfoContainer buttonInfoContainer_;

    /// <summary>
    /// One entry: Message is shown while its button is selected, IconAddress goes to SetIcon, Id
    /// becomes ModalResult on click, and Disable makes the button non-interactable.
    /// </summary>
    public struct SelectTargetModalInfoParam
    {
        public string Message;
        public string IconAddress;
        public int Id;
        public bool Disable;
    }

    public struct SelectTargetModalParam
    {
        public List<SelectTargetModalInfoParam> InfoParams;
        public List<ButtonInfoContainer.ButtonInfoStruct> ButtonInfoList;
    }

    /// <summary>
    /// Set by each cloned button's select event and read by the d-pad overrides below.
    /// </summary>
    private INavigationTarget currentSelectingTarget_;
    
    public override void OnActivateWidget(ModalOption option)
    {
        // Any other parameter type leaves the modal with no buttons and no message.
        if (option.Param is SelectTargetModalParam param)
        {
            setMaxMessageSize(param.InfoParams);

            setAmulets(param.InfoParams);

            buttonInfoContainer_.SetInfo(param.ButtonInfoList);
        }
    }

    /// <summary>
    /// Picks the message with the most characters, shows it and sizes the field to its preferred
    /// height. For "OK" and "Replace", the field is sized for "Replace". The field is not resized
    /// when a later selection changes the text. With no entries, FirstOrDefault yields null and an
    /// empty string is used.
    /// </summary>
    private void setMaxMessageSize(List<SelectTargetModalInfoParam> paramList)
    {
        var messages = paramList.Select(p => p.Message)
            .OrderByDescending(m => m.Length); 
        setMessage(messages.FirstOrDefault() ?? string.Empty);
        updateMessageFieldSize();
    }

    private void setAmulets(List<SelectTargetModalInfoParam> parameters)
    {
        // With no entries the modal closes at once without setting ModalResult, so First() below
        // is never reached on an empty list.
        if (parameters.Count < 1)
        {
            Close();
            return;
        }

        var buttons = new List<ImageSelectionModalButton>();
        foreach (var info in parameters)
        {
            // The foreach variable is fresh on each pass, so each button's closures capture their
            // own entry and their own clone.
            var button = amuletModalButton_.CloneSelf();
            button.SetSelectEvent(() =>
            {
                currentSelectingTarget_ = button;
                setMessage(info.Message);
            });
            button.SetClickEvent(() =>
            {
                ModalResult = info.Id;
                Close();
            });
            button.SetIcon(info.IconAddress);
            // A disabled entry is still cloned and linked into navigation, but it cannot be
            // clicked.
            button.interactable = !info.Disable;
            buttons.Add(button);
        }
        
        UiCommonAction.SetSelectableNavigation(
            buttons.Select(v => (Selectable)v).ToList(),
            UiCommonAction.NavigationDirection.Horizon, false
        );
        
        CommonAction.ChangeToCustomizedNavigation(
            buttons.Select(v => (INavigationTarget)v).ToList());
        CommonAction.Select(buttons.First());
    }

    private void setMessage(string msg)
    {
        messageText_.text = msg;
    }

    private void updateMessageFieldSize()
    {
        // The height comes from the current text, then the layout is rebuilt at once so the parent
        // layout uses the new size in this frame.
        messageText_.rectTransform.SetSizeY(messageText_.preferredHeight);
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.RectTransform());
    }

    public override void OnDpadUpButton(InputAction.CallbackContext context)
    {
        // Only the started phase acts, so one press moves the selection once.
        if (context.started)
        {
            currentSelectingTarget_.SelectUp();
        }
    }

    public override void OnDpadDownButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_.SelectDown();
        }
    }

    public override void OnDpadLeftButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_.SelectLeft();
        }
    }

    public override void OnDpadRightButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_.SelectRight();
        }
    }
}
