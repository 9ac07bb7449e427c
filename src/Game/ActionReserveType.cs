/*
 * Enumerates how an action is reserved, with Standard as the zero default.
 */
namespace Game
{
    public enum ActionReserveType
    {
        Standard = 0,
        Sequence = 1,
        Reaction = 2,
        BreakParts = 3,
    }
}
