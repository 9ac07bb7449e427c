/// <summary>
/// Build flags and global settings. The values describe a plain development build outside the
/// editor: debug on, not a release or final build, Japanese text. The host may change them before
/// the game starts.
/// </summary>
public static class GameSetting
{
    public static bool IsEditor { get; set; } = UnityEngine.Application.isEditor;
    public static bool IsDebug { get; set; } = true;
    public static bool IsRelease { get; set; } = false;
    public static bool IsFinal { get; set; } = false;

    /// <summary>
    /// Data checks that run only while editing (see Tmx.Validate), so they follow IsEditor.
    /// </summary>
    public static bool Validate => IsEditor;

    /// <summary>
    /// The repository's commit the game was built from, which the build puts after the '+' of the assembly's
    /// informational version. Empty when the build has none; the label then stays blank.
    /// </summary>
    public static string CommitId { get; set; } = commitOfBuild();

    static string commitOfBuild()
    {
        var version = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>(typeof(GameSetting).Assembly)?.InformationalVersion ?? "";
        var plus = version.IndexOf('+');
        return plus < 0 ? "" : version.Substring(plus + 1);
    }

    public static Game.LangType Lang { get; set; } = Game.LangType.Ja;

    /// <summary>
    /// Game frames per second, to turn frame counts into seconds.
    /// </summary>
    public const float Frame = 60f;

    /// <summary>
    /// Physics steps per second: a displacement per step times this is a velocity.
    /// </summary>
    public static float FixedFrameRate => 1f / UnityEngine.Time.fixedDeltaTime;
}
