/// <summary>
/// Keeps one current state and ends the old one before beginning the new one. With avoidReset, a
/// next state of the same runtime type as the current one is ignored, and an EnableSwitchUiState is
/// handed this machine before it begins.
/// </summary>
public class BrowserUiStateMachine<T> where T : BrowserUiState
{
    private T currentState_ = null;

    public void SetState(T nextState, bool avoidReset = true)
    {
        if (avoidReset && currentState_ != null)
        {
            if (currentState_.GetType() == nextState.GetType())
            {
                return;
            }
        }

        currentState_?.OnStateEnd();

        if (nextState is EnableSwitchUiState<T> switchUiState)
        {
            switchUiState.StateMachine = this;
        }

        currentState_ = nextState;
        currentState_.OnStateBegin();
    }

    public T GetCurrentState()
    {
        return currentState_;
    }
}
