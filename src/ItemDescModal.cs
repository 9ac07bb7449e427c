/*
 * Shows one item's name, description and icon, looked up by template id, and closes on button
 * input. OnActivateWidget takes a Param and picks one of two message views depending on whether
 * the item is a key ingredient. It then applies the title and any button hints and builds a
 * ButtonActionProxy that maps buttons to closing. The overridden button handlers only forward
 * started presses to that proxy, so the Param's IsCloseWithYBtn decides which buttons close. A
 * subscription to the browser UI opening also closes the modal, and AddTo ties that subscription
 * to the game object.
 */
using System;
using System.Collections.Generic;
using Game;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Views.GameResidentUi.ShowMessageView.Message;

/// <summary>
/// ItemDescModal
/// RewardModal、または通知系での使われることが多いが、ひとまとめとして次のような役目で利用できる
/// 特殊アイテムGET、アイテム説明モーダルとして
/// </summary>
public class ItemDescModal : Modal, UiSettingTarget
{
  // ==========================================================================
  // Type define
  // ==========================================================================

  /// <summary>アイテム説明モーダルのパラメータ</summary>
  public class Param
  {
    public int ItemTemplateId;
    public string Title;
    public KeyValuePair<GamepadButton, string>[] ButtonHintList;
    /// <summary>
    /// When true, only the north button closes. When false, the east and south buttons do.
    /// </summary>
    public bool IsCloseWithYBtn = false;

    public Param() { }

    public Param(int itemTemplateId)
    {
      ItemTemplateId = itemTemplateId;
    }
  }

  // ==========================================================================
  // SerializeField
  // ==========================================================================

  [NaughtyAttributes.Label("通用UI設定")]
  [SerializeField]
  private QuabetroUiSettingHolder settingHolder_;

  [NaughtyAttributes.Label("通常メッセージ")]
  [SerializeField]
  private HugeItemDescMessage commonMessage_;

  [NaughtyAttributes.Label("特殊アイテム用メッセージ")]
  [SerializeField]
  private GetSpecialItemMessage specialItemMessage_;

  [NaughtyAttributes.Label("タイトル")]
  [SerializeField]
  private TMPro.TextMeshProUGUI title_;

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
    if (Option.Param is Param modalParam)
    {
      setMsg(modalParam.ItemTemplateId);
      title_.text = modalParam.Title;
      // Hints are applied only when the list is non-null and passes Valid(). Otherwise the hints
      // already on settingHolder_ stay.
      if (modalParam.ButtonHintList != null && modalParam.ButtonHintList.Valid())
      {
        settingHolder_.SetButtonHint(modalParam.ButtonHintList);
      }

      setButtonAction(modalParam.IsCloseWithYBtn);
    }

    // BrowserUiが開いたらclose
    GameManager.Ui.OnOpenBrowserUi
               .Subscribe(_ => DoCloseAnimation())
               .AddTo(gameObject);
  }

  /// <summary>アイテムのフォームIDから情報を割り出してセットする</summary>
  private void setMsg(int itemTemplateId)
  {
    // An unknown id returns before either message view is touched, so both views keep the
    // visibility and text they already had.
    if (!G.TryGetItemById(itemTemplateId, out var item))
    {
      return;
    }

    // The two views are toggled as a pair, so exactly one of them is visible for a found item.
    commonMessage_.gameObject.SetActiveEx(!item.IsKeyIngredient);
    specialItemMessage_.gameObject.SetActiveEx(item.IsKeyIngredient);
    if (item.IsKeyIngredient)
    {
      setSpecialItemMsg(item);
    }
    else
    {
      setCommonMsg(item);
    }
  }

  /// <summary>特殊なアイテムのメッセージをセット</summary>
  private void setSpecialItemMsg(Master.ItemTemplate item)
  {
    // The rarity color is resolved through AppUtil from the item's own rarity value. SetMessage
    // and ShowMessageAsync both run fire-and-forget, so the show starts without waiting for the
    // set to finish.
    specialItemMessage_.SetMessage(item.Name, AppUtil.GetRarityColor(item.GetRarityColor()), 0, item.Desc, item.Icon,
      string.Empty, item.IsKeyIngredient).ForgetWithErrorHandling();
    specialItemMessage_.ShowMessageAsync().ForgetWithErrorHandling();
    // The special view uses the Height footer location and the common view uses Default, so the
    // footer position follows whichever view is shown.
    settingHolder_.SetBottomInfoLocation(UiFooter.Location.Height);
  }

  /// <summary>通常アイテムのメッセージをセット</summary>
  private void setCommonMsg(Master.ItemTemplate item)
  {
    commonMessage_.SetMessage(item.Name, item.Desc, item.Icon).ForgetWithErrorHandling();
    commonMessage_.ShowMessageAsync().ForgetWithErrorHandling();
    settingHolder_.SetBottomInfoLocation(UiFooter.Location.Default);
  }

  private void setButtonAction(bool isCloseWithYBtn)
  {
    if (isCloseWithYBtn)
    {
      // With the north option, the proxy gets only OnNorthButtonClick. East and south stay null,
      // so their handlers do nothing.
      buttonActionProxy_ = new BrowserUi.CommonComponent.ButtonActionProxy
      {
        OnNorthButtonClick = () => DoCloseAnimation().ForgetWithErrorHandling(),
      };
      return;
    }

    buttonActionProxy_ = new BrowserUi.CommonComponent.ButtonActionProxy
    {
      OnEastButtonClick  = () => DoCloseAnimation().ForgetWithErrorHandling(),
      OnSouthButtonClick = () => DoCloseAnimation().ForgetWithErrorHandling(),
    };
  }

  public override void OnEastButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      // The null-conditional invoke turns a button with no proxy action into a no-op.
      buttonActionProxy_.OnEastButtonClick?.Invoke();
    }
  }

  public override void OnSouthButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      buttonActionProxy_.OnSouthButtonClick?.Invoke();
    }
  }

  public override void OnNorthButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      buttonActionProxy_.OnNorthButtonClick?.Invoke();
    }
  }
}
