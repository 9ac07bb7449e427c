/// <summary>
/// Log channel names, used through nameof.
/// </summary>
public enum LogColor
{
    FigureWarpMove,
    RigActiveSetting,
    UpdateTarget,
    InputAction,
}
