/*
 * Item categories numbered from 0 in declaration order, so NoItemType is 0, Armor 12 and Food 13.
 */
namespace Game
{
    public enum ItemType
    {
        NoItemType,
        KeyItem,
        QuestItem, // 使用後は消費しないNoneStock
        BattleAssistItem,
        Potion,
        SpecialPotion,
        AttackTech,
        SupportTech,
        PassiveItem,
        Amulet,
        Weapon,
        Shield,
        Armor,

        Food,
        SubIngredient,
        KeyIngredient,
        Seasoning,
    }   
}
