/*
 * Receives Input System callbacks, one handler for each button, stick move or press, D-pad
 * direction, and Start and Select. Each handler takes an InputAction.CallbackContext, so it can be
 * bound directly to action events. The set matches ButtonActionProxy's slots plus Start and
 * Select. CanDoAction can be both read and written by callers. IRepeatableUiInputAction builds on
 * this interface.
 */
using UnityEngine.InputSystem;

public interface IUiInputAction
{
    bool CanDoAction { get; set; }
    void OnEastButtonClick(InputAction.CallbackContext context);

    void OnWestButtonClick(InputAction.CallbackContext context);

    void OnNorthButtonClick(InputAction.CallbackContext context);

    void OnSouthButtonClick(InputAction.CallbackContext context);

    void OnLShoulderButtonClick(InputAction.CallbackContext context);

    void OnRShoulderButtonClick(InputAction.CallbackContext context);

    void OnLTriggerButtonClick(InputAction.CallbackContext context);

    void OnRTriggerButtonClick(InputAction.CallbackContext context);

    void OnLeftStickMove(InputAction.CallbackContext context);
    void OnLeftStickPress(InputAction.CallbackContext context);

    void OnRightStickMove(InputAction.CallbackContext context);

    void OnRightStickPress(InputAction.CallbackContext context);

    void OnDpadUpButton(InputAction.CallbackContext context);

    void OnDpadDownButton(InputAction.CallbackContext context);

    void OnDpadLeftButton(InputAction.CallbackContext context);

    void OnDpadRightButton(InputAction.CallbackContext context);

    void OnStartButton(InputAction.CallbackContext context);
    void OnSelectButton(InputAction.CallbackContext context);
}
