/*
 * Shows a single message, optionally next to an icon, with configurable footer button hints, and
 * closes on one button. OnActivateWidget reads a Param to fill the text and icon, apply the footer
 * hints, location and background size, and build a ButtonActionProxy. The north and south handlers
 * forward started presses to that proxy, so IsCloseWithYBtn chooses which of the two buttons
 * closes.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

/// <summary>確認文言と「了解」「閉じる」だけのModal</summary>
public class MessageModal : Modal, UiSettingTarget
{
  // ==========================================================================
  // type define
  // ==========================================================================

  public class Param
  {
    // Document Referenceのメッセージ転送から使うから変更するときは気をつけて
    public string Message;
    // アイコンアドレスが存在すると設置する
    public string IconAddress;
    public KeyValuePair<GamepadButton, string>[] ButtonHintList;
    /// <summary>
    /// True makes the north button the only one that closes. False makes it the south button.
    /// </summary>
    public bool IsCloseWithYBtn = false;
    /// <summary>
    /// These defaults apply to the footer when the caller does not set them.
    /// </summary>
    public UiFooter.Location FooterLocation = UiFooter.Location.Default;
    public UiFooter.BackgroundSize FooterBackgroundSize = UiFooter.BackgroundSize.Default;
  }

  // ==========================================================================
  // SerializeField
  // ==========================================================================

  [NaughtyAttributes.Label("DMP通用設定")]
  [SerializeField]
  private QuabetroUiSettingHolder settingHolder_;

  [NaughtyAttributes.Label("メッセージ")]
  [SerializeField]
  private TMPro.TextMeshProUGUI msgText_;

  [NaughtyAttributes.Label("アイコンGroup")]
  [SerializeField]
  private GameObject iconGroup_;

  [NaughtyAttributes.Label("アイコン")]
  [SerializeField]
  private Image icon_;

  // ==========================================================================
  // Property
  // ==========================================================================

  public QuabetroUiSettingHolder SettingHolder => settingHolder_;

  // ==========================================================================
  // Var
  // ==========================================================================

  private BrowserUi.CommonComponent.ButtonActionProxy buttonActionProxy_;

  // ==========================================================================
  // GameMethod
  // ==========================================================================

  /// <summary>初期化</summary>
  public override void OnActivateWidget(ModalOption Option)
  {
    if (Option.Param is Param data)
    {
      msgText_.text = data.Message;
      // An icon is shown only for a non-empty IconAddress. The text is then left-aligned at
      // midline to sit beside the icon, and it is centered when there is no icon.
      var existsIcon = !data.IconAddress.IsNullOrEmpty();
      msgText_.alignment =
        existsIcon ? TMPro.TextAlignmentOptions.MidlineLeft : TMPro.TextAlignmentOptions.Center;
      iconGroup_.SetActiveEx(existsIcon);
      if (existsIcon)
      {
        // The icon loads asynchronously from its address and is not awaited, so activation
        // finishes before the image appears.
        UiAction.UiCommonAction.TrySetIcon(icon_, data.IconAddress).Forget();
      }

      // The hints, footer location and background size are applied again from the Param on every
      // activation.
      settingHolder_.SetButtonHint(data.ButtonHintList);
      settingHolder_.SetBottomInfoLocation(data.FooterLocation);
      settingHolder_.SetBottomInfoBackgroundSize(data.FooterBackgroundSize);

      setButtonAction(data.IsCloseWithYBtn);
    }
  }

  private void setButtonAction(bool isCloseWithYBtn)
  {
    if (isCloseWithYBtn)
    {
      buttonActionProxy_ = new BrowserUi.CommonComponent.ButtonActionProxy
      {
        OnNorthButtonClick = () => DoCloseAnimation().ForgetWithErrorHandling(),
      };
      return;
    }

    // Without the north option, only the south button has an action, and the north handler invokes
    // nothing.
    buttonActionProxy_ = new BrowserUi.CommonComponent.ButtonActionProxy
    {
      OnSouthButtonClick = () => DoCloseAnimation().ForgetWithErrorHandling(),
    };
  }

  public override void OnNorthButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      // The null-conditional invoke makes the north button a no-op unless the Param chose it to
      // close.
      buttonActionProxy_.OnNorthButtonClick?.Invoke();
    }
  }

  public override void OnSouthButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      buttonActionProxy_.OnSouthButtonClick?.Invoke();
    }
  }
}
