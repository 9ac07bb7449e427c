// Options handed to a page or modal when the Browser opens it (ModalOption adds the modal-only flags).
public class PageOption
{
    /// <summary>
    /// Page-specific data; each page tests it with `Param is X`.
    /// </summary>
    public object Param;

    /// <summary>
    /// Whether UiMediator plays the open/close sound for this navigation.
    /// </summary>
    public bool PlayUiSe = true;

    /// <summary>
    /// Input to the opened page or modal is refused for this many real-time seconds after it activates.
    /// </summary>
    public float DelayAcceptInputSecond;
}
