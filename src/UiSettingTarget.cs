/// <summary>
/// UI element that exposes the holder of its UI settings.
/// </summary>
public interface UiSettingTarget
{
    QuabetroUiSettingHolder SettingHolder { get; }
}
