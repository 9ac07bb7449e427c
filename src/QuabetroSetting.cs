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
    /// Called after a switch changes. The other switches are read where they are used; the player's search range
    /// switch (FigureSearchSensor.DebugDrawFigureType1) also shows the player's search target scores.
    /// </summary>
    public static void Apply()
    {
        ShowSearchRange = FigureSearchSensor.DebugDrawFigureType1 == Game.FigureType.Player;
    }
}
