/*
 * Chooses a path shape: straight, curving right, or curving left.
 */
namespace Game
{
    public enum CurveType
    {
        Straight   = 0,
        RightCurve = 1,
        LeftCurve  = 2,
    }
}
