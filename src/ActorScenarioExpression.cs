/// <summary>
/// Values an actor's talk scenario uses. SIT_DOWN_ACTION_TYPE names (parsed from the actor's
/// sit-down scenario variable) say how the talk ends: near, standing or sitting.
/// </summary>
public static class ActorScenarioExpression
{
    public enum SIT_DOWN_ACTION_TYPE
    {
        SIT_DOWN_ACTION_TYPE_NEAR,
        SIT_DOWN_ACTION_TYPE_STAND,
        SIT_DOWN_ACTION_TYPE_SIT,
    }
}
