/*
 * Scope codes; NoneScopeCodeType is 0 and each later member is one above the previous, so
 * inserting a member renumbers all after it.
 */
namespace Game
{
    public enum ScopeCodeType
    {
        NoneScopeCodeType,

        Include,
        Exclude,
        IsOpponentTarget,
        IsDeath,
        IsAlive,
        IsChance,
        IsEnemy,
        IsCharacter,
        IsCompanion,
        IsInfight,
        IsInPlayerParty,
        IsOnGround,
        CanStripping,
        CanRevive,
        CanMoving,
        UnableRevive,
        SameRegion,
        SameParty,
        SameSelf,
        HaveItem,
        HasSetItemSlot,
    }
}
