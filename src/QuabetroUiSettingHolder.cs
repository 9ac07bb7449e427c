/*
 * Applies per-screen chrome: the header title and icon, the footer message and button hints, and a
 * money counter. A key is looked up with Game.G.TryGetUiSettingById and the returned UiSetting is
 * applied. An empty or unknown key hides the header, the footer and the money group. The money
 * shown is Gold minus Debt, and changes in either count trigger an animation in the nested
 * MoneyPerformanceInfo. That animation steps the displayed number toward the target. Subscriptions
 * are tied to this GameObject through AddTo, so they end when it is destroyed.
 */
using System;
using Quabetro.Middleware;
using Master;
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Game;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

public class QuabetroUiSettingHolder : MonoBehaviour
{
  /// <summary>
  /// Maps each setting's money location value to an anchored position; the first matching entry is
  /// used.
  /// </summary>
  [SerializeField, Label("お金の位置")]
  List<MoneyLocation> moneyLocationList_;

  [SerializeField, Label("所持金のGroup")]
  GameObject moneyGroup_;

  [SerializeField, Label("お金")]
  [AllowNesting]
  MoneyPerformanceInfo moneyPerformanceInfo_;

  [SerializeField, Label("Header")]
  UiHeader header_;

  [SerializeField, Label("Footer")]
  UiFooter footer_;

  [SerializeField, Label("Background")]
  Image background_;

  /// <summary>
  /// This flag and the debt flag below make the count observers subscribe only once, however often
  /// setMoney runs.
  /// </summary>
  bool isScribedMoneyCount_ = false;

  bool isScribedDebtCount_ = false;

  /// <summary>
  /// Each read builds a new UniRx observable that polls Count every frame and emits when it
  /// changes.
  /// </summary>
  IObservable<int> moneyValueChange_ =>
    GameMaster.Player.Figure.Inventory.KeyItem.Gold.ObserveEveryValueChanged(f => f.Count);

  IObservable<int> debtValueChange_ =>
    GameMaster.Player.Figure.Inventory.KeyItem.Debt.ObserveEveryValueChanged(f => f.Count);

  // features
  public void UseUiSetting(UiSettingTarget target) => UseUiSetting(target.GetType().ToString());

  public void UseUiSetting(string settingKey)
  {
    // When the lookup fails, the chrome is hidden; the background is left as it was.
    if (!tryUseSetting(settingKey))
    {
      header_.gameObject.SetActiveEx(false);
      footer_.gameObject.SetActiveEx(false);
      hideMoney();
    }
  }

  bool tryUseSetting(string uiName)
  {
    // A null or empty key fails before any lookup.
    if (uiName.IsNullOrEmpty()) return false;
    if (Game.G.TryGetUiSettingById(uiName, out UiSetting setting))
    {
      applySetting(setting);
      return true;
    }

    return false;
  }

  void applySetting(UiSetting setting)
  {
    // SetTitle also hides the whole header when the title is empty.
    SetTitle(setting.HeaderTitle);
    if (setting.HeaderTitleIcon.IsNullOrEmpty())
    {
      header_.HideTitleIcon();
    }
    else
    {
      // The icon name gets a fixed folder prefix, so "coin" becomes "UiSettingIcons/coin".
      var iconFilePath = "UiSettingIcons/" + setting.HeaderTitleIcon;
      header_.SetTitleIcon(iconFilePath);
    }

    if (setting.UseMoney)
    {
      setMoney();

      // The loop breaks after the first match; if nothing matches, the money group keeps its
      // previous position.
      var moneyLocation = moneyLocationList_.Where(location => setting.MoneyLocation == location.Location);
      foreach (var location in moneyLocation)
      {
        setMoneyLocation(location.Position);
        break;
      }
    }
    else
    {
      hideMoney();
    }

    // The footer is shown only when there is a button hint, but the message and hint are still set
    // while it is hidden.
    footer_.gameObject.SetActiveEx(!setting.ButtonHint.IsNullOrEmpty());
    footer_.SetMessage(setting.FooterMessage);
    footer_.SetButtonHint(setting.ButtonHint);
  }

  public void SetTitle(string title)
  {
    header_.gameObject.SetActiveEx(!title.IsNullOrEmpty());
    header_.SetTitleText(title);
  }

  void setMoney()
  {
    // Init sets the text straight to the current total with no animation.
    moneyPerformanceInfo_.Init();
    moneyPerformanceInfo_.SetSubscribe().AddTo(gameObject);
    if (!isScribedMoneyCount_)
    {
      // Both Gold and Debt feed the same update because the displayed value is their difference.
      moneyValueChange_.Subscribe(_ => updateTotalAssets()).AddTo(gameObject);
      isScribedMoneyCount_ = true;
    }

    if (!isScribedDebtCount_)
    {
      debtValueChange_.Subscribe(_ => updateTotalAssets()).AddTo(gameObject);
      isScribedDebtCount_ = true;
    }

    if (!moneyGroup_.activeSelf)
    {
      moneyGroup_.SetActiveEx(true);
    }
  }

  void updateTotalAssets()
  {
    moneyPerformanceInfo_.UpdateDisplayCount();
  }

  void setMoneyLocation(Vector2 location)
  {
    moneyGroup_.transform.RectTransform().SetAnchoredPositionX(location.x);
    moneyGroup_.transform.RectTransform().SetAnchoredPositionY(location.y);
  }

  void hideMoney()
  {
    moneyGroup_.SetActiveEx(false);
  }

  public void SetBackgroundActive(bool active) => background_.enabled = active;

  public void SetButtonHint(params KeyValuePair<GamepadButton, string>[] buttonInfo)
  {
    // Both null and an empty array (a call with no arguments) hide the footer and leave its hints
    // unchanged.
    if (buttonInfo == null || !buttonInfo.Valid())
    {
      footer_.gameObject.SetActiveEx(false);
      return;
    }

    footer_.SetButtonHint(buttonInfo.ToList());
    footer_.gameObject.SetActiveEx(true);
  }

  public void SetBottomInfoLocation(UiFooter.Location location) => footer_.SetLocation(location);
  public void SetBottomInfoBackgroundSize(UiFooter.BackgroundSize size) => footer_.SetBackgroundSize(size);

  // classes
  [Serializable]
  class MoneyPerformanceInfo
  {
    [SerializeField, Label("所持金の文字"), AllowNesting]
    TMPro.TextMeshProUGUI moneyText_;

    [SerializeField, Label("Ui Playable"), AllowNesting]
    UIPlayable uiPlayable_;

    /// <summary>
    /// Count changes are pushed here, and SetSubscribe turns each push into an animation run.
    /// </summary>
    Subject<Unit> onUpdateDisplayCount_ = new Subject<Unit>();

    int currentDisplayingCount_;

    bool isInCountPerformance_;

    /// <summary>
    /// The count moves at most 6 per frame for at most 60 frames, so up to 360 is animated; the
    /// rest is snapped at the end.
    /// </summary>
    const int PERFORMANCE_FRAME = 60;

    const int UPDATE_MAX_COUNT = 6;

    public void Init()
    {
      setDisplayCount(displayCount());
    }

    public void UpdateDisplayCount() => onUpdateDisplayCount_.OnNext(Unit.Default);

    public IDisposable SetSubscribe() => onUpdateDisplayCount_.Subscribe(_ => displayCountPerformance().Forget());

    async UniTask displayCountPerformance()
    {
      // The pop plays on every update, but the guard below keeps one counting loop; that loop
      // rereads the target each frame, so it picks up new changes.
      uiPlayable_.Play("CountPop");
      if (isInCountPerformance_) return;
      isInCountPerformance_ = true;
      for (int i = 0; i < PERFORMANCE_FRAME; i++)
      {
        // Example: from 100 to 103 the step is +3, it matches and breaks; from 100 to 80 each step
        // is -6.
        int offset = Mathf.Clamp((displayCount() - currentDisplayingCount_), -UPDATE_MAX_COUNT, UPDATE_MAX_COUNT);
        int newValue = currentDisplayingCount_ + offset;
        setDisplayCount(newValue);
        if (currentDisplayingCount_ == displayCount()) break;

        // Waits one frame; destroying the text object cancels the wait.
        await UniTask.WaitForEndOfFrame(moneyText_.gameObject.GetCancellationTokenOnDestroy());
      }

      // Example: from 100 to 500 the loop reaches 460 after 60 frames, and this line sets 500.
      if (currentDisplayingCount_ != displayCount()) setDisplayCount(displayCount());

      isInCountPerformance_ = false;
    }

    bool isUpdateWithFixedValue(int goalValue)
    {
      int diff = goalValue - currentDisplayingCount_;
      return (diff / UPDATE_MAX_COUNT) > PERFORMANCE_FRAME;
    }

    /// <summary>
    /// This can be negative: 30 Gold and 50 Debt display as -20.
    /// </summary>
    int displayCount() => GameMaster.Player.Figure.Inventory.KeyItem.Gold.Count -
                          GameMaster.Player.Figure.Inventory.KeyItem.Debt.Count;

    void setDisplayCount(int count)
    {
      currentDisplayingCount_ = count;
      moneyText_.text = currentDisplayingCount_.ToString();
    }
  }

  [Serializable]
  struct MoneyLocation
  {
    /// <summary>
    /// Pairs a setting's location value with the anchored position used when it matches.
    /// </summary>
    public Master.UiSetting.Types.MoneyLocation Location;

    public Vector2 Position;
  }
}
