/*
 * Abstract base for modal UI pieces. Every frame it resizes itself to match the Browser
 * singleton's RectTransform. Subclasses override the empty lifecycle and gamepad hooks. Closing
 * goes through the static Browser.CloseModal, keyed by the concrete class name. ModalResult
 * carries the outcome, and ReturnResult hands it to whoever awaits OnClose. DoCloseAnimation
 * combines the pieces: it blocks input, plays the "Close" state through a UIPlayable, and only
 * then calls Close.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public abstract class Modal : Ui.UiMediator.UiSetting.UiMediatorMember, IUiInputAction
{
  /// <summary>
  /// This is a separate switch from CanDoAction; DenyAllCommonAction turns off only this one.
  /// </summary>
  public UiAction.UiCommonAction CommonAction = new UiAction.UiCommonAction();
  public bool CanDoAction { get; set; } = true;

  [HideInInspector] public CanvasGroup CanvasGroup;

  /// <summary>
  /// TrySetResult completes this only once, so a second ReturnResult call leaves the first result
  /// in place.
  /// </summary>
  public UniTaskCompletionSource<object> OnClose;
  /// <summary>
  /// Close replaces a null value with true, so code awaiting OnClose never sees null after a plain
  /// close.
  /// </summary>
  public object ModalResult;
  public override Ui.UiMediator.UiSetting.UiMediatorControlTarget MediatorControlTarget { get; set; }
  [HideInInspector] public bool IsClose = false;

  /// <summary>
  /// Because the size is checked every frame, the modal follows any resize of the Browser root
  /// within one frame.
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

  public void ReturnResult()
  {
    OnClose.TrySetResult(ModalResult);
  }

  public virtual void OnStartWidget(ModalOption Option)
  {
  }

  public virtual void OnActivateWidget(ModalOption Option)
  {
  }

  public virtual void OnFinishWidget(ModalOption Option)
  {
  }

  public void DenyAllCommonAction()
  {
    CommonAction.CanDoAction = false;
  }

  /// <summary>
  /// Sets the script flag and the CanvasGroup together so they agree; CanvasGroup must already be
  /// assigned, or this throws NullReferenceException.
  /// </summary>
  public void SetInteractive(bool active)
  {
    CanDoAction = active;
    CanvasGroup.interactable = active;
  }

  protected void Close(ModalOption modalOption = null)
  {
    if (ModalResult == null) ModalResult = true;
    // The key is the concrete class name, so a subclass named ConfirmModal closes under
    // "ConfirmModal"; renaming the class changes the key.
    Browser.CloseModal(GetType().Name, modalOption);
  }

  /// <summary>
  /// Uses the same class-name key as Close.
  /// </summary>
  protected void CloseHighestModal(ModalOption modalOption = null) =>
    Browser.CloseHighestModal(GetType().Name, modalOption);

  /// <summary>
  /// The gamepad hooks from here down are empty defaults; a subclass overrides only the buttons it
  /// handles.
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

  public async UniTask DoCloseAnimation()
  {
    // Input is blocked before the animation starts, so nothing can be pressed while the modal is
    // closing.
    SetInteractive(false);
    CommonAction.CanDoAction = false;
    // Close runs inside the callback, so it happens only after the "Close" state reports
    // completion.
    await DoAnimation("Close", () => Close());
  }

  public async UniTask DoAnimation(string state, UnityEngine.Events.UnityAction action = null)
  {
    // If the GameObject has no UIPlayable, nothing plays, the method returns at once and action is
    // not called.
    if (TryGetComponent<UIPlayable>(out UIPlayable uiPlayable))
    {
      // Play's completion callback flips this local, and WaitWhile rechecks it each frame until it
      // is false.
      bool inAnimation = true;
      uiPlayable.Play(state, () =>
      {
        inAnimation = false;
      });
      await UniTask.WaitWhile(() => inAnimation);
      if (action != null) action();
    }
  }
}
