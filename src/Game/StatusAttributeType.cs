namespace Game
{
    /// <summary>
    /// Special effects a status gives its figure. Stored as numbers in master data
    /// (StatusTemplate.Attribute); the numbering is not known from the repository, so it runs from
    /// 1 in this order.
    /// </summary>
    public enum StatusAttributeType
    {
        NoneStatusAttributeType = 0,
        ObjectBreakElement, GuardElement, DenyInteraction, AvoidDeath, DenyInfight, MindControl,
        AttackParry, DropItemInvalid, WalkingOnly, Levitation, DenyAction, ConsumeStaminaInvalid,
        HitbackInvalid, DamageInvalid, ToughnessDamageInvalid, CooldownNotAvailable,
        StaminaRecoveryInvalid, ToughnessRecoveryInvalid, DenyMove, Immovable, SearchRangeZero,
        HideFromSearch, Invincible,
    }
}
