/// <summary>
/// Base UI state whose begin and end hooks do nothing unless a subclass overrides them.
/// </summary>
public class BrowserUiState
{
    public virtual void OnStateBegin() { }
    public virtual void OnStateEnd() { }
}
