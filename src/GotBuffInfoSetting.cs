/// <summary>
/// Setting with a single flag for showing a background.
/// </summary>
public struct GotBuffInfoSetting
{
    public bool ShowBackground;
}
