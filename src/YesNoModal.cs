/*
 * Shows a message with yes and no buttons; a press stores the choice in ModalResult, blocks
 * further input and closes after the close animation.
 */
using Game;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.InputSystem;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine.UI;

public class YesNoModal : Modal
{
    [LabelAttribute("メッセージText")]
    [SerializeField] private TextMeshProUGUI messageText_ = null;
    [LabelAttribute("Yesボタン")]
    [SerializeField] private Button yesButton_ = null;
    [LabelAttribute("NOボタン")]
    [SerializeField] private Button noButton_ = null;
    [LabelAttribute("暗い背景")]
    [SerializeField] private Image blackBackground_ = null;

    public override void OnActivateWidget(ModalOption Option)
    {
        // A missing or other parameter type gives an empty message and no dark background.
        if (Option.Param is not YesNoModalParam param)
        {
            setMessage(string.Empty);
            blackBackground_.enabled = false;
        }
        else
        {
            setMessage(param.Message);
            blackBackground_.enabled = param.UseBackground;
        }

        yesButton_.onClick.AddListener(OnYesButtonClick);
        noButton_.onClick.AddListener(OnNoButtonClick);

        // Yes has focus when the modal opens.
        CommonAction.Select(yesButton_);
    }

    public void OnYesButtonClick() => setResult(true);

    public void OnNoButtonClick() => setResult(false);

    private void setMessage(string msg) => messageText_.text = msg;

    private void setResult(bool yes)
    {
        ModalResult = yes;
        // Input is disabled first, so a second press cannot change the result while the close
        // animation plays.
        CanvasGroup.interactable = false;
        DoCloseAnimation().ContinueWith(() => Close());
    }
}
