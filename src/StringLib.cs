/// <summary>
/// Rich-text helpers.
/// </summary>
public static class StringLib
{
    /// <summary>
    /// "&lt;color=#RRGGBBAA&gt;text&lt;/color&gt;".
    /// </summary>
    public static string Color(string text, UnityEngine.Color color)
        => $"<color=#{UnityEngine.ColorUtility.ToHtmlStringRGBA(color)}>{text}</color>";
}
