/// <summary>
/// Yes/no modal setup: message, whether to show a background, and both button labels.
/// </summary>
public struct YesNoModalParam
{
    public string Message;
    public bool UseBackground;

    public string YesText;
    public string NoText;
}
