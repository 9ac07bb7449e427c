/// <summary>
/// Contract for objects that hold a browser UI state machine and switch its T states.
/// </summary>
public interface EnableSwitchUiState<T> where T : BrowserUiState
{
    BrowserUiStateMachine<T> StateMachine { get; set; }

    void ChangeState(T state);
}
