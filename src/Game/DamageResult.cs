/*
 * Result of one damage application: the amount, its element, and flags for backstab, block, death
 * and dying moments.
 */
namespace Game
{
    public struct DamageResult
    {
        public int         Damage;
        public SkillElement SkillElement;
        public bool        IsBackstabAttack;
        public bool        IsBlockedAttack;
        public bool        IsDeathMoment;
        public bool        IsDyingMoment;
    }
}
