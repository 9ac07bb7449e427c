/// <summary>
/// Game-wide flags. IS_DIRECTION: a staged scene (direction) is running.
/// </summary>
public static class GlobalFlag
{
    public static bool IS_DIRECTION;
}
