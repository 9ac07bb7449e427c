/// <summary>
/// Keys of the LeaveFromWorld skill event (compared with a string key in a switch).
/// </summary>
public static class LeaveFromWorldKey
{
    /// <summary>
    /// Leave once the action's recovery frames are over.
    /// </summary>
    public const string ActionRecoveryFrameOver = "ActionRecoveryFrameOver";
}
