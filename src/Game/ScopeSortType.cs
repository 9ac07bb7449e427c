/*
 * Sort orders: NoneScopeSortType at 0, then distance and health orders.
 */
namespace Game
{
    public enum ScopeSortType
    {
        NoneScopeSortType,
        NearDist,
        FarDist,
        LowHealth,
        HighHealth,
    }
}
