/// <summary>
/// Switch for hiding what the player's party can't see (Hideable). Off: every Hideable stays shown.
/// </summary>
public static class FieldOfView
{
    public static bool ActiveFieldOfView;
}
