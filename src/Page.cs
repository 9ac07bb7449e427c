/*
 * Abstract base for full-screen pages. Like Modal, it matches the Browser singleton's size every
 * frame. It offers empty lifecycle hooks (start, load, activate, deactivate, finish, state change
 * and save, after activate, finish go-to) and gamepad hooks for subclasses to override. The
 * back-key hook returns true by default. Helpers play named UIPlayable states and wait for them to
 * finish, and log tags each message with the concrete class name.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public abstract class Page : Ui.UiMediator.UiSetting.UiMediatorMember, IUiInputAction
{
  /// <summary>
  /// This is a separate switch from CanDoAction; DenyAllCommonAction clears only this one.
  /// </summary>
  public UiAction.UiCommonAction CommonAction = new UiAction.UiCommonAction();
  public bool CanDoAction { get; set; } = true;

  /// <summary>
  /// Hidden in the Inspector, so it is expected to be assigned from code.
  /// </summary>
  [HideInInspector] public CanvasGroup CanvasGroup;

  public override Ui.UiMediator.UiSetting.UiMediatorControlTarget MediatorControlTarget { get; set; }

  /// <summary>
  /// Called every frame, so the page tracks any change to the Browser root's size.
  /// </summary>
  void Update()
  {
    checkSize(transform.RectTransform());
  }

  void checkSize(RectTransform rectTransform)
  {
    // Width and height are copied separately from the Browser root's sizeDelta.
    rectTransform.SetSizeX(MonoSingleton<Browser>.Instance.transform.RectTransform().sizeDelta.x);
    rectTransform.SetSizeY(MonoSingleton<Browser>.Instance.transform.RectTransform().sizeDelta.y);
  }

  public virtual void OnStartPage(PageOption opt) { }

  /// <summary>
  /// The async hooks with empty bodies complete at once, so awaiting the base version adds no
  /// delay.
  /// </summary>
  public virtual async UniTask OnLoadPage(PageOption opt)
  {
  }

  public virtual void OnActivatePage(PageOption opt) { }

  /// <summary>
  /// Has no parameter, unlike the other lifecycle hooks.
  /// </summary>
  public virtual async UniTask OnDeactivatePage() { }

  public virtual void OnFinishPage() { }

  public void DenyAllCommonAction()
  {
    CommonAction.CanDoAction = false;
  }

  public virtual void OnChangeState(PageOption opt) { }

  public virtual void OnSaveState(PageOption opt) { }

  public virtual async UniTask AfterActivate(PageOption opt)
  {
  }

  public virtual async UniTask OnFinishGoTo(PageOption opt)
  {
  }

  // 戻るキー（エスケープ）が押されたら呼ばれる
  // 現在のページで戻る処理を制御したいならオーバーライドして戻る動作を制御
  // そのまま戻り処理を行いたいならtrue、戻さないならfalseで返す
  public virtual bool OnBackKeyPushed(PageOption opt) => true;
  
  /// <summary>
  /// The gamepad hooks from here down are empty defaults; override only the buttons the page reacts
  /// to.
  /// </summary>
  public virtual void OnEastButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnWestButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnNorthButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnSouthButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnLShoulderButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnRShoulderButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnLTriggerButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnRTriggerButtonClick(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnLeftStickMove(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnLeftStickPress(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnRightStickMove(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnRightStickPress(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnDpadUpButton(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnDpadDownButton(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnDpadLeftButton(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnDpadRightButton(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnStartButton(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  public virtual void OnSelectButton(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
  }

  /// <summary>
  /// Only plays "Close" and waits for it; unlike Modal's version it changes no interactivity and
  /// closes nothing itself.
  /// </summary>
  public async UniTask DoCloseAnimation()
  {
    // Without a UIPlayable on this GameObject the method returns at once.
    if (TryGetComponent<UIPlayable>(out UIPlayable uiPlayable))
    {
      bool inAnimation = true;
      uiPlayable.Play("Close", () =>
      {
        inAnimation = false;
      });
      // Polls the flag each frame until Play's completion callback clears it.
      await UniTask.WaitWhile(() => inAnimation);
    }
  }

  /// <summary>
  /// This is the same wait-on-flag pattern with any state name; action runs only after completion,
  /// and never runs if there is no UIPlayable.
  /// </summary>
  public async UniTask DoAnimation(string state, UnityEngine.Events.UnityAction action = null)
  {
    if (TryGetComponent<UIPlayable>(out UIPlayable uiPlayable))
    {
      bool inAnimation = true;
      uiPlayable.Play(state, () =>
      {
        inAnimation = false;
      });
      await UniTask.WaitWhile(() => inAnimation);
      if (action != null) action();
    }
  }

  /// <summary>
  /// A null message becomes an empty string, and the tag is the class name, so a subclass TitlePage
  /// logs under "TitlePage".
  /// </summary>
  protected void log(string value) => Logger.Log(value ?? "", GetType().Name);
}
