/// <summary>
/// Settings for an important modal: title, message, button text and whether the button icon is
/// hidden.
/// </summary>
public struct ImportantModalParam
{
    public string Title;
    public string Message;
    public bool HideButtonIcon;
    public string ButtonMessage;
}
