/*
 * Numbers each base parameter kind: health and stamina in their current, bonus, maximum and
 * missing forms, then attack and defense per element, elemental stack values and resistances, and
 * total toughness. Zero means no parameter. The values are explicit and contiguous from 0 to 28,
 * so a new kind added at the end as 29 leaves every existing number unchanged.
 */
namespace Game
{
    public enum BaseParamType
    {       
        NoneBaseParamType = 0,
        CurrentHealth = 1,
        Health = 2,
        BonusHealth = 3,
        MaximumHealth = 4,
        MissingHealth = 5,
        CurrentStamina = 6,
        Stamina = 7,
        MaxStamina = 8,
        MaxLimitStamina = 9,
        StandardAttack = 10,
        MagicAttack = 11,
        FireAttack = 12,
        FrostAttack = 13,
        LightningAttack = 14,
        StandardDefense = 15,
        MagicDefense = 16,
        FireDefense = 17,
        FrostDefense = 18,
        LightningDefense = 19,
        FireStackValue = 20,
        FrostStackValue = 21,
        LightningStackValue = 22,
        PoisonStackValue = 23,
        FireStackResistance = 24,
        FrostStackResistance = 25,
        LightningStackResistance = 26,
        PoisonStackResistance = 27,
        TotalToughness = 28,        
    }
}
