/*
 * Equipment slot kinds: four armor slots and three hand options, with zero meaning none.
 */
namespace Game
{
    public enum EquipmentType
    {
        NoEquipmentType = 0,
        Helm     = 1,
        Gauntlet = 2,
        ChestArmor = 3,
        LegArmor = 4,
        RightHand = 5,
        LeftHand = 6,
        TwoHand   = 7,
    }
}
