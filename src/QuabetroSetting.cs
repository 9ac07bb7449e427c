using System.Linq;

/// <summary>
/// Runtime switches, changed from the debug menu. The Hack switches turn on workarounds and are
/// off by default.
/// </summary>
public static class QuabetroSetting
{
    /// <summary>
    /// Active A/B test tags as a comma separated list, e.g. "InteractDist_A,HideInteractionArea".
    /// </summary>
    public static string AbTestTags { get; set; } = "";

    public static bool AbTestContains(string tag) =>
        !string.IsNullOrEmpty(tag) && (AbTestTags ?? "").Split(',').Any(v => v.Trim() == tag);

    public static bool IsVisibleSkillCollider;
    public static bool ShowSearchRange;

    public static bool HackCollaboDisableGroundIk;
    public static bool HackGetVelocityAfterCheckingCollisionZeroOfY;
    public static bool HackFigurePushBoxAutoResize;
    public static bool HackRetargetParentConstraint;
    public static bool HackFootGrounder;
    public static bool HackManuallyParentConstraint;
    public static bool HackDisableArrowHitDirection;

    /// <summary>
    /// Called after a switch changes. Every switch is read where it is used, so nothing needs
    /// pushing here.
    /// </summary>
    public static void Apply()
    {
    }
}
