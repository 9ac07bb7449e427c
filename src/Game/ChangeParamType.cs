/*
 * Numbers each kind of parameter change an effect can apply. Most kinds come in Rate, Up and Down
 * groups for health, stamina, attack, defense, damage dealt, damage taken, move speed and
 * toughness damage, and healing comes in Up and Down pairs with separate potion variants. Later
 * entries adjust hitback, item counts and cooldowns, add or override combat actions and enemy
 * relations, disable debuff stacks or override idle behavior. Zero means none, and the values run
 * contiguously up to 47.
 */
namespace Game
{
    public enum ChangeParamType
    {
        NoneChangeParamType = 0,
        HealthRate = 1,
        HealthUp = 2,
        HealthDown = 3,
        StaminaRate = 4,
        StaminaUp = 5,
        StaminaDown = 6,
        StaminaMaxLimit = 7,
        AttackRate = 8,
        AttackUp = 9,
        AttackDown = 10,
        DefenseRate = 11,
        DefenseUp = 12,
        DefenseDown = 13,
        AttackDamageRate = 14,
        AttackDamageUp = 15,
        AttackDamageDown = 16,
        HurtDamageRate = 17,
        HurtDamageUp = 18,
        HurtDamageDown = 19,
        HurtDamageCutUpByGuard = 20,
        HealUp = 21,
        HealDown = 22,
        HealUpWithPotion   = 23,
        HealDownWithPotion = 24,
        MoveSpeedRate = 25,
        MoveSpeedUp = 26,
        MoveSpeedDown = 27,
        HitbackLevelUp = 28,
        HitbackLevelDown = 29,
        HurtDamageRateByParts = 30,
        ToughnessAttackUp = 31,
        ToughnessDamageRate = 32,
        ToughnessDamageUp = 33,
        ToughnessDamageDown = 34,
        BackstabAttackDamageUp = 35,
        SuckBloodRate = 36,
        ChangeHitback = 37,
        AddItemMaxCount = 38,
        SubItemMaxCount = 39,
        CooldownRate = 40,
        AddCooldownSlot = 41,
        AddCombatAction = 42,
        OverrideCombatAction = 43,
        AddEnemyRelation = 44,
        OverrideEnemyRelation = 45,
        DebuffStackInvalid = 46,
        OverrideIdle = 47,
    }
}
