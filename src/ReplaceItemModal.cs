/*
 * A yes/no confirmation that shows an existing thing beside the one that would replace it.
 * Activation copies the Param strings into the labels and starts both icon loads without waiting
 * for them. It then hooks up Yes and No, fills the button-hint strip and selects Yes. Yes gives
 * ModalResult true and No gives false. A parameter of the wrong type closes the modal at once with
 * false.
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReplaceItemModal : Modal
{
    /// <summary>
    /// All fields are display data. The two icon fields are passed to TrySetIcon to load the
    /// images.
    /// </summary>
    public struct Param
    {
        public string DialogueTitle;
        public string ReplaceInfoTitle;
        public string ReplaceInfoName;
        public string ReplaceInfoMsg;
        public string ReplaceInfoIcon;
        public string QuestionMsg;
        public string OriginInfoTitle;
        public string OriginInfoName;
        public string OriginInfoDesc;
        public string OriginInfoIcon;
    }
    
    [Label("ダイアログのタイトル")]
    [SerializeField]
    private TextMeshProUGUI dialogueTitle_;
    [Label("入り替えるもののタイトル")]
    [SerializeField]
    private TextMeshProUGUI replaceInfoTitle_;
    [Label("入り替えるものの名前")]
    [SerializeField]
    private TextMeshProUGUI replaceInfoName_;
    [Label("入り替えるもののメッセージ")]
    [SerializeField]
    private TextMeshProUGUI replaceInfoMsg_;
    [Label("入り替えるもののアイコン")]
    [SerializeField]
    private Image replaceInfoIcon_;
    [Label("元々のもののタイトル")]
    [SerializeField]
    private TextMeshProUGUI originInfoTitle_;
    [Label("元々のものの名前")]
    [SerializeField]
    private TextMeshProUGUI originInfoName_;
    [Label("元々のものの説明")]
    [SerializeField]
    private TextMeshProUGUI originInfoDesc_;
    [Label("元々のもののアイコン")]
    [SerializeField]
    private Image originInfoIcon_;
    [Label("質問のメッセージ")]
    [SerializeField]
    private TextMeshProUGUI question_;
    [Label("Yes")]
    [SerializeField]
    private CustomizedButton yesBtn_;
    [Label("No")]
    [SerializeField]
    private CustomizedButton noBtn_;
    [Label("Button Info")]
    [SerializeField]
    private ButtonInfoContainer buttonInfo_;

    public override void OnActivateWidget(ModalOption Option)
    {
        if (Option.Param is not Param param)
        {
            // The result is set before Close, so a caller waiting on the modal reads false instead
            // of an unset value.
            ModalResult = false;
            Close();
            return;
        }

        //ダイアログタイトル
        dialogueTitle_.text = param.DialogueTitle;
        //元のもののタイトル
        originInfoTitle_.text = param.OriginInfoTitle;
        //元々のものの名前
        originInfoName_.text = param.OriginInfoName;
        //元々のものの説明
        originInfoDesc_.text = param.OriginInfoDesc;
        
        //元々の表示情報
        UiCommonAction.TrySetIcon(originInfoIcon_, param.OriginInfoIcon).Forget();
        
        //置き換えられるもののタイトル
        replaceInfoTitle_.text = param.ReplaceInfoTitle;
        //置き換えられるものの名前
        replaceInfoName_.text = param.ReplaceInfoName;
        //置き換えられるもののメッセージ
        replaceInfoMsg_.text = param.ReplaceInfoMsg;
        
        //置き換えられる表示情報
        UiCommonAction.TrySetIcon(replaceInfoIcon_, param.ReplaceInfoIcon).Forget();

        // The question is set after the icon loads have started, so all text is in place while the
        // icons are still loading.
        question_.text = param.QuestionMsg;
        
        yesBtn_.SetClickEvent(onYesBtn);
        noBtn_.SetClickEvent(onNoBtn);

        // Two hints are shown: d-pad up/down to choose and the south button to confirm, matching
        // the Yes/No pair.
        setBtnInfo();
        
        // Yes starts selected, so confirming straight away accepts the replacement.
        CommonAction.Select(yesBtn_);
    }

    private void setBtnInfo()
    {
        buttonInfo_.SetInfo(new List<ButtonInfoContainer.ButtonInfoStruct>()
            {
                new()
                {
                    Message = "選択",
                    ButtonType = GamePadIconFactory.QuabetroGamePadIconType.DPadUpDown
                },
                new()
                {
                    Message = "決定",
                    ButtonType = GamePadIconFactory.QuabetroGamePadIconType.South
                },
            }
        );
    }

    private void onYesBtn()
    {
        // The result is set before the close animation starts, so it is already in place when the
        // modal closes.
        ModalResult = true;
        DoCloseAnimation();
    }

    private void onNoBtn()
    {
        // The same order as Yes, with false as the result.
        ModalResult = false;
        DoCloseAnimation();
    }
}
