/*
 * Shows a titled message with one confirm control and closes with ModalResult set to true once it
 * is confirmed. OnActivateWidget fills the title, the body and an optional button label from an
 * ImportantModalParam. Its HideButtonIcon flag decides which input confirms: the start button
 * while the icon is shown, and the south button once the icon is hidden.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>重要な情報をお知らせするModal</summary>
public class ImportantInfoModal : Modal
{
  [SerializeField] [Label("Title Object")] private GameObject titleObject_;
  [SerializeField] [Label("Title")] private TMPro.TextMeshProUGUI titleText_;
  [SerializeField] [Label("メッセージ")] private TMPro.TextMeshProUGUI messageText_;
  [SerializeField] [Label("A Button Sprite")] private Sprite aButtonIcon_;
  [SerializeField] [Label("ボタンアイコン")] private Image buttonIcon_;
  [SerializeField] [Label("ボタンのメッセージ")] private TMPro.TextMeshProUGUI buttonMessage_;

  /// <summary>
  /// Set in OnActivateWidget when the icon is hidden. Both button handlers read it, so exactly one
  /// of them can confirm.
  /// </summary>
  private bool isHideButtonIcon_ = false;

  public override void OnActivateWidget(ModalOption Option)
  {
    if (Option.Param is ImportantModalParam param)
    {
      setTitle(param.Title);
      setMessage(param.Message);
      if (param.HideButtonIcon)
      {
        buttonIcon_.gameObject.SetActiveEx(false);
        isHideButtonIcon_ = true;
      }

      // An empty ButtonMessage leaves the label text that buttonMessage_ already shows.
      if (!param.ButtonMessage.IsNullOrEmpty())
      {
        buttonMessage_.text = param.ButtonMessage;
      }
    }
    else
    {
      // Without an ImportantModalParam the title object is hidden, because setTitle treats an
      // empty string as no title, and the body text is cleared.
      setTitle(string.Empty);
      setMessage(string.Empty);
    }
  }

  /// <summary>タイトルを変更する</summary>
  private void setTitle(string title)
  {
    if (title.IsNullOrEmpty())
    {
      titleObject_.SetActiveEx(false);
      return;
    }

    titleText_.text = title;
    titleObject_.SetActiveEx(true);
  }

  /// <summary>本文を変更する</summary>
  private void setMessage(string msg)
  {
    messageText_.text = msg;
  }

  private void setResult()
  {
    ModalResult = true;
    // Interaction is turned off before the close animation, so a second press does not reach the
    // modal while it closes.
    CanvasGroup.interactable = false;
    DoCloseAnimation().Forget();
  }

  // =========================================================================
  // Action
  // =========================================================================

  /// <summary>決定ボタンが押されたときにすべき動作</summary>
  public override void OnStartButton(InputAction.CallbackContext context)
  {
    // Only the started phase counts, so one press confirms once and not again on its performed or
    // canceled phases.
    if (!context.started) return;
    if (isHideButtonIcon_) return;

    setResult();
  }

  /// <summary>決定ボタンが押されたときにすべき動作</summary>
  public override void OnSouthButtonClick(InputAction.CallbackContext context)
  {
    if (!context.started) return;
    if (!isHideButtonIcon_) return;

    setResult();
  }
}
