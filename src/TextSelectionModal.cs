/*
 * Shows an optional message above a vertical list of text buttons built from SelectionModalParam.
 * Clicking a button returns its ReturnObject as ModalResult and plays the close animation. With
 * UseCustomizedNavigation on, each button makes itself the current target when selected, and d-pad
 * presses go to it. Otherwise the target stays null, so the null-conditional d-pad calls do
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class TextSelectionModal : Modal
{
    [SerializeField]
    [LabelAttribute("メッセージ")]
    private TextMeshProUGUI messageText_;
    [SerializeField]
    [LabelAttribute("選択肢のボタン")]
    private TextSelectionModalButton textSelectionButton_;

    /// <summary>
    /// Stays null unless customized navigation was requested.
    /// </summary>
    private INavigationTarget currentSelectingTarget_;
    
    public override void OnActivateWidget(ModalOption option)
    {
        if (option.Param is SelectionModalParam param)
        {
            setMessage(param.ModalMessage);
            setSelections(param.ButtonParams, param.UseCustomizedNavigation);
        }
        else
        {
            // Any other parameter type hides the message and builds no buttons.
            setMessage(string.Empty);
        }
    }

    private void setMessage(string msg)
    {
        // A null or empty message hides the text object instead of showing a blank line.
        messageText_.gameObject.SetActiveEx(!msg.IsNullOrEmpty());
        messageText_.text = msg;
    }

    private void setSelections(List<SelectionButtonParam> selectionParamList, bool useCustomizedNavigation)
    {
        var buttons = new List<TextSelectionModalButton>();
        
        // The previous clones are released before new ones are made, so buttons do not pile up
        // across activations.
        textSelectionButton_.ReleaseAll();
        
        for (int index = 0; index < selectionParamList.Count; index++)
        {
            var selectionMessage = selectionParamList[index];
            var btn = textSelectionButton_.CloneSelf();
            btn .SetMessage(selectionMessage.Message);
            // selectionMessage is declared inside the loop body, so each click returns its own
            // entry's object and not the last one.
            btn.SetClickEvent(() => setResult(selectionMessage.ReturnObject));
            
            if (useCustomizedNavigation)
            {
                btn.SetSelectEvent(() => currentSelectingTarget_ = btn);    
            }
            
            buttons.Add(btn);
        }

        CommonAction.Select(buttons.First());
        
        // The standard links run top to bottom. The customized navigation below replaces them only
        // when it was requested.
        UiCommonAction.SetSelectableNavigation(
            buttons.Select(v => (Selectable)v).ToList(),
            UiCommonAction.NavigationDirection.Vertical, false
        );
        
        if (useCustomizedNavigation)
        {
            CommonAction.ChangeToCustomizedNavigation(
                buttons.Select(v => (INavigationTarget)v).ToList()
            );
        }
    }
    
    private void setResult(object res)
    {
        ModalResult = res;
        // Input is blocked so a second click cannot overwrite the result while the close animation
        // plays.
        CanvasGroup.interactable = false;
        DoCloseAnimation().Forget();
    }

    public override void OnDpadUpButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_?.SelectUp();
        }
    }

    public override void OnDpadDownButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_?.SelectDown();
        }
    }

    public override void OnDpadLeftButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_?.SelectLeft();
        }
    }

    public override void OnDpadRightButton(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            currentSelectingTarget_?.SelectRight();
        }
    }
}
