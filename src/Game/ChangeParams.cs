/*
 * Holds a fixed set of change parameters and drives them together: Reset returns each to its
 * starting state, and each Update passes the same master entry list to every parameter, which
 * picks out the entries whose type, and for element variants whose element, it matches. Parameters
 * keep what earlier Update calls applied until the next Reset, so the expected cycle is one Reset
 * followed by one Update per source of modifiers. The Get methods map a BaseParamType or
 * SkillElement onto the matching element-specific parameter.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class ChangeParams
    {
        /// <summary>
        /// The list that Reset and Update iterate, filled in the constructor from the properties
        /// below. A property that is declared but not added to this list keeps its starting value
        /// forever, because nothing else resets or updates it.
        /// </summary>
        private List<IChangeParam> params_;

        /// <summary>
        /// HealthRate and HealthFixed match the same HealthUp and HealthDown types, so one such
        /// entry changes both: the rate parameter reads the entry's Rate and the fixed one its
        /// Amount. Only HealthRate also answers to HealthRate entries, which multiply.
        /// </summary>
        public RateChangeParam HealthRate { get; private set;} = new(
            "HP倍率", upType: ChangeParamType.HealthUp, downType: ChangeParamType.HealthDown, rateType: ChangeParamType.HealthRate);
        public FixedValueChangeParam HealthFixed { get; private set; } = new(
            "HP固定値", upType: ChangeParamType.HealthUp, downType: ChangeParamType.HealthDown);

        public RateChangeParam StaminaRate { get; private set; } = new(
            "スタミナ倍率", upType: ChangeParamType.StaminaUp, downType: ChangeParamType.StaminaDown, rateType: ChangeParamType.StaminaRate);
        public FixedValueChangeParam StaminaFixed { get; private set; } = new(
            "スタミナ固定値", upType: ChangeParamType.StaminaUp, downType: ChangeParamType.StaminaDown);

        /// <summary>
        /// Has only a rate type, so it starts at 1 and can only be multiplied; for example two
        /// stacks of a 1.1 entry give 1.21.
        /// </summary>
        public RateChangeParam StaminaMaxLimitRate { get; private set; } = new(
            "スタミナ限界値", rateType: ChangeParamType.StaminaMaxLimit);

        /// <summary>
        /// Attack entries tagged SkillElement.All reach only the Standard variants, because
        /// ElemParamUtil.Match lets Standard accept All while Fire, Frost, Lightning and Magic
        /// accept their own element only. An AttackUp entry tagged Fire therefore changes
        /// FireAttackRate and FireAttackFixed and nothing else.
        /// </summary>
        public ElemRateChangeParam StandardAttackRate { get; private set; } = new(
            "標準攻撃力倍率", elem: SkillElement.Standard, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown, rateType: ChangeParamType.AttackRate);
        public ElemFixedValueChangeParam StandardAttackFixed { get; private set; } = new(
            "標準追加攻撃力", elem: SkillElement.Standard, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown);

        public ElemRateChangeParam FireAttackRate { get; private set; } = new(
            "炎攻撃力倍率", elem: SkillElement.Fire, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown, rateType: ChangeParamType.AttackRate);
        public ElemFixedValueChangeParam FireAttackFixed { get; private set; } = new(
            "炎追加攻撃力", elem: SkillElement.Fire, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown);

        public ElemRateChangeParam FrostAttackRate { get; private set; } = new(
            "氷攻撃力倍率", elem: SkillElement.Frost, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown, rateType: ChangeParamType.AttackRate);
        public ElemFixedValueChangeParam FrostAttackFixed { get; private set; } = new(
            "氷追加攻撃力", elem: SkillElement.Frost, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown);

        public ElemRateChangeParam LightningAttackRate { get; private set; } = new(
            "雷攻撃力倍率", elem: SkillElement.Lightning, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown, rateType: ChangeParamType.AttackRate);
        public ElemFixedValueChangeParam LightningAttackFixed { get; private set; } = new(
            "雷追加攻撃力", elem: SkillElement.Lightning, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown);

        public ElemRateChangeParam MagicAttackRate { get; private set; } = new(
            "魔法攻撃力倍率", elem: SkillElement.Magic, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown, rateType: ChangeParamType.AttackRate);
        public ElemFixedValueChangeParam MagicAttackFixed { get; private set; } = new(
            "魔法追加攻撃力", elem: SkillElement.Magic, upType: ChangeParamType.AttackUp, downType: ChangeParamType.AttackDown);

        public ElemRateChangeParam StandardDefenseRate { get; private set; } = new(
            "標準防御力倍率", elem: SkillElement.Standard, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown, rateType: ChangeParamType.DefenseRate);
        /// <summary>
        /// Declared as FixedValueChangeParam but built as ElemFixedValueChangeParam, as are the
        /// four defense fixed values below; since update is overridden, the element filter still
        /// applies, and readers see only the int Value.
        /// </summary>
        public FixedValueChangeParam StandardDefenseFixed { get; private set; } = new ElemFixedValueChangeParam(
            "標準追加防御力", elem: SkillElement.Standard, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown);

        public ElemRateChangeParam FireDefenseRate { get; private set; } = new(
            "炎防御力倍率", elem: SkillElement.Fire, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown, rateType: ChangeParamType.DefenseRate);
        public FixedValueChangeParam FireDefenseFixed { get; private set; } = new ElemFixedValueChangeParam(
            "炎追加防御力", elem: SkillElement.Fire, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown);

        public ElemRateChangeParam FrostDefenseRate { get; private set; } = new(
            "氷防御力倍率", elem: SkillElement.Frost, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown, rateType: ChangeParamType.DefenseRate);
        public FixedValueChangeParam FrostDefenseFixed { get; private set; } = new ElemFixedValueChangeParam(
            "氷追加防御力", elem: SkillElement.Frost, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown);

        public ElemRateChangeParam LightningDefenseRate { get; private set; } = new(
            "雷防御力倍率", elem: SkillElement.Lightning, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown, rateType: ChangeParamType.DefenseRate);
        public FixedValueChangeParam LightningDefenseFixed { get; private set; } = new ElemFixedValueChangeParam(
            "雷追加防御力", elem: SkillElement.Lightning, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown);

        public ElemRateChangeParam MagicDefenseRate { get; private set; } = new(
            "魔法防御力倍率", elem: SkillElement.Magic, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown, rateType: ChangeParamType.DefenseRate);
        public FixedValueChangeParam MagicDefenseFixed { get; private set; } = new ElemFixedValueChangeParam(
            "魔法追加防御力", elem: SkillElement.Magic, upType: ChangeParamType.DefenseUp, downType: ChangeParamType.DefenseDown);


        /// <summary>
        /// Attack damage has rate parameters for all five elements and no fixed counterpart; the
        /// Standard one again also takes entries tagged All.
        /// </summary>
        public ElemRateChangeParam StandardAttackDamageRate { get; private set; } = new(
            "標準攻撃ダメージ倍率", elem: SkillElement.Standard, upType: ChangeParamType.AttackDamageUp, downType: ChangeParamType.AttackDamageDown, rateType: ChangeParamType.AttackDamageRate);
        public ElemRateChangeParam MagicAttackDamageRate { get; private set; } = new(
            "魔法攻撃ダメージ倍率", elem: SkillElement.Magic, upType: ChangeParamType.AttackDamageUp, downType: ChangeParamType.AttackDamageDown, rateType: ChangeParamType.AttackDamageRate);
        public ElemRateChangeParam FireAttackDamageRate { get; private set; } = new(
            "炎攻撃ダメージ倍率", elem: SkillElement.Fire, upType: ChangeParamType.AttackDamageUp, downType: ChangeParamType.AttackDamageDown, rateType: ChangeParamType.AttackDamageRate);
        public ElemRateChangeParam FrostAttackDamageRate { get; private set; } = new(
            "氷攻撃ダメージ倍率", elem: SkillElement.Frost, upType: ChangeParamType.AttackDamageUp, downType: ChangeParamType.AttackDamageDown, rateType: ChangeParamType.AttackDamageRate);
        public ElemRateChangeParam LightningAttackDamageRate { get; private set; } = new(
            "雷攻撃ダメージ倍率", elem: SkillElement.Lightning, upType: ChangeParamType.AttackDamageUp, downType: ChangeParamType.AttackDamageDown, rateType: ChangeParamType.AttackDamageRate);

        /// <summary>
        /// HurtDamageRate has no element and so only takes entries tagged All, while the four below
        /// take their own element. There is no Standard variant, so a hurt-damage entry tagged
        /// Standard reaches none of these five.
        /// </summary>
        public RateChangeParam HurtDamageRate { get; private set; } = new(
            "受けるダメージ倍率", upType: ChangeParamType.HurtDamageUp, downType: ChangeParamType.HurtDamageDown, rateType: ChangeParamType.HurtDamageRate);
        public ElemRateChangeParam FireHurtDamageRate { get; private set; } = new(
            "炎被ダメージ倍率", elem: SkillElement.Fire, upType: ChangeParamType.HurtDamageUp, downType: ChangeParamType.HurtDamageDown, rateType: ChangeParamType.HurtDamageRate);
        public ElemRateChangeParam FrostHurtDamageRate { get; private set; } = new(
            "氷被ダメージ倍率", elem: SkillElement.Frost, upType: ChangeParamType.HurtDamageUp, downType: ChangeParamType.HurtDamageDown, rateType: ChangeParamType.HurtDamageRate);
        public ElemRateChangeParam LightningHurtDamageRate { get; private set; } = new(
            "雷被ダメージ倍率", elem: SkillElement.Lightning, upType: ChangeParamType.HurtDamageUp, downType: ChangeParamType.HurtDamageDown, rateType: ChangeParamType.HurtDamageRate);
        public ElemRateChangeParam MagicHurtDamageRate { get; private set; } = new(
            "魔法被ダメージ倍率", elem: SkillElement.Magic, upType: ChangeParamType.HurtDamageUp, downType: ChangeParamType.HurtDamageDown, rateType: ChangeParamType.HurtDamageRate);

        /// <summary>
        /// Has only an up type, so entries add Rate times count onto the starting value of 1; for
        /// example 0.1 with count 2 gives 1.2.
        /// </summary>
        public RateChangeParam HurtDamageCutRateByGuard { get; private set; } = new(
            "ガード時のダメージカット率上昇値", upType: ChangeParamType.HurtDamageCutUpByGuard);

        public PartsDamageChangeParam HurtDamageRateByParts { get; private set; } = new();

        /// <summary>
        /// No rate type here: heal entries only add or subtract, and the same HealUp or HealDown
        /// entry feeds HealRate through its Rate and HealFixed through its Amount.
        /// </summary>
        public RateChangeParam HealRate { get; private set; } = new(
            "回復量倍率", upType: ChangeParamType.HealUp, downType: ChangeParamType.HealDown);
        public FixedValueChangeParam HealFixed { get; private set; } = new(
            "回復量倍率", upType: ChangeParamType.HealUp, downType: ChangeParamType.HealDown);

        /// <summary>
        /// Same pairing as the heal parameters above, but driven by the potion-specific up and down
        /// types.
        /// </summary>
        public RateChangeParam HealRateWithPotion { get; private set; } = new(
            "回復薬による回復量倍率", upType: ChangeParamType.HealUpWithPotion, downType: ChangeParamType.HealDownWithPotion);
        public FixedValueChangeParam HealFixedWithPotion { get; private set; } = new(
            "回復薬による回復量倍率", upType: ChangeParamType.HealUpWithPotion, downType: ChangeParamType.HealDownWithPotion);

        /// <summary>
        /// Takes all three kinds: MoveSpeedRate entries multiply, MoveSpeedUp and MoveSpeedDown add
        /// and subtract, each in the order the entries arrive.
        /// </summary>
        public RateChangeParam MoveSpeed { get; private set; } = new(
            "移動速度倍率", upType: ChangeParamType.MoveSpeedUp, downType: ChangeParamType.MoveSpeedDown, rateType: ChangeParamType.MoveSpeedRate);

        /// <summary>
        /// Up type only, so the value starts at 1 and moves only by adding Rate times count.
        /// </summary>
        public RateChangeParam ToughnessAttackRate { get; private set; } = new(
            "強靭値の減らす量が増加値", upType: ChangeParamType.ToughnessAttackUp);
        public RateChangeParam ToughnessDamage { get; private set; } = new(
            "強靭値の減る量倍率", upType: ChangeParamType.ToughnessDamageUp, downType: ChangeParamType.ToughnessDamageDown, rateType: ChangeParamType.ToughnessDamageRate);

        /// <summary>
        /// Like ToughnessAttackRate, additive from 1 with no down or rate type.
        /// </summary>
        public RateChangeParam BackstabAttackDamageRate { get; private set; } = new(
            "致命の攻撃ダメージが増加値", upType: ChangeParamType.BackstabAttackDamageUp);

        /// <summary>
        /// Rate type only: starts at 1 and is multiplied by Rate raised to the count, so a 1.5
        /// entry with count 2 gives 2.25.
        /// </summary>
        public RateChangeParam SuckBloodRate { get; private set; } = new(
            "吸血攻撃倍率", rateType: ChangeParamType.SuckBloodRate);

        /// <summary>
        /// Rate type only, multiplied the same way as SuckBloodRate.
        /// </summary>
        public RateChangeParam CooldownRate { get; private set; } = new(
            "クールダウン倍率", rateType: ChangeParamType.CooldownRate);

        /// <summary>
        /// Starts at 0 and grows with each AddCooldownSlot entry.
        /// </summary>
        public CooldownSlotNumChangeParam CooldownSlotNum { get; private set; } = new();

        public ExtraCombatActionChangeParam ExtraCombatAction { get; private set; } = new();

        /// <summary>
        /// A FixedKeyChangeParam keeps the first non-empty key it receives after a Reset, so when
        /// several OverrideCombatAction entries arrive, the earliest wins.
        /// </summary>
        public FixedKeyChangeParam OverrideCombatAction { get; private set; } = new(
            "CombatAction変更", changeParamType: ChangeParamType.OverrideCombatAction);

        /// <summary>
        /// Per-item-id net change to the maximum count, positive or negative.
        /// </summary>
        public ItemMaxCountChangeParam ItemMaxCount { get; private set; } = new ItemMaxCountChangeParam();

        /// <summary>
        /// Enemy relations are kept in two forms: keyed additions with a hostility flag, and a
        /// plain list of override keys that keeps duplicates.
        /// </summary>
        public AddEnemyRelationChangeParam AddEnemyRelationChangeParam { get; private set; } = new();

        public OverrideEnemyRelationChangeParam OverrideEnemyRelationChangeParam { get; private set; } = new();

        /// <summary>
        /// First non-empty key wins, as for OverrideCombatAction.
        /// </summary>
        public FixedKeyChangeParam ChangeHitback { get; private set; } = new(
            "ヒットバック変更", changeParamType: ChangeParamType.ChangeHitback);
        /// <summary>
        /// Starts at 0; HitbackLevelUp adds and HitbackLevelDown subtracts Amount times count.
        /// </summary>
        public FixedValueChangeParam HitbackLevel { get; private set; } = new(
            "ヒットバックレベル", upType: ChangeParamType.HitbackLevelUp, downType: ChangeParamType.HitbackLevelDown);

        /// <summary>
        /// Elements collected from DebuffStackInvalid entries; repeats are kept.
        /// </summary>
        public DebuffStackInvalidChangeParam DebuffStackInvalid { get; private set; } = new DebuffStackInvalidChangeParam();

        /// <summary>
        /// First non-empty key wins, as for OverrideCombatAction.
        /// </summary>
        public FixedKeyChangeParam OverrideIdle { get; private set; } = new FixedKeyChangeParam(
            "アイドル変更", changeParamType: ChangeParamType.OverrideIdle);

        public ChangeParams()
        {
            // Each parameter reads the entry list on its own and shares no state with the others,
            // so the order here changes no value; it only sets the order in which Reset and Update
            // visit them.
            params_ = new()
            {
                HealthRate,
                HealthFixed,
                StaminaRate,
                StaminaFixed,
                StaminaMaxLimitRate,

                StandardAttackRate,
                StandardAttackFixed,

                FireAttackRate,
                FireAttackFixed,

                FrostAttackRate,
                FrostAttackFixed,

                LightningAttackRate,
                LightningAttackFixed,

                MagicAttackRate,
                MagicAttackFixed,

                StandardDefenseRate,
                StandardDefenseFixed,

                FireDefenseRate,
                FireDefenseFixed,

                FrostDefenseRate,
                FrostDefenseFixed,

                LightningDefenseRate,
                LightningDefenseFixed,

                MagicDefenseRate,
                MagicDefenseFixed,

                StandardAttackDamageRate,
                MagicAttackDamageRate,
                FireAttackDamageRate,
                FrostAttackDamageRate,
                LightningAttackDamageRate,

                HurtDamageRate,
                FireHurtDamageRate,
                FrostHurtDamageRate,
                LightningHurtDamageRate,
                MagicHurtDamageRate,

                HurtDamageCutRateByGuard,

                HurtDamageRateByParts,

                HealRate,
                HealFixed,

                HealRateWithPotion,
                HealFixedWithPotion,

                MoveSpeed,

                ToughnessAttackRate,
                ToughnessDamage,

                BackstabAttackDamageRate,

                SuckBloodRate,

                CooldownRate,
                CooldownSlotNum,

                ExtraCombatAction,
                OverrideCombatAction,

                ItemMaxCount,

                AddEnemyRelationChangeParam,
                OverrideEnemyRelationChangeParam,

                ChangeHitback,
                HitbackLevel,

                DebuffStackInvalid,

                OverrideIdle
            };
        }

        /// <summary>
        /// Must run before a fresh set of sources is applied; otherwise Update stacks new entries
        /// on top of the previous totals. Each parameter's own Reset decides what its starting
        /// state is, for example an empty list or the constructor value.
        /// </summary>
        public void Reset()
        {
            for ( int i = 0; i < params_.Count; ++i )
            {
                params_[i].Reset();
            }
        }

        /// <summary>
        /// An empty list returns at once. Otherwise every parameter sees the whole list, and count
        /// is the stack multiplier for entries not flagged OnlyOne; the default of 0 is applied as
        /// 1 by BaseChangeParam. Calling this several times between Resets adds each list's effect:
        /// two lists each carrying a HealthUp Amount of 5 leave HealthFixed at 10.
        /// </summary>
        public void Update(List<Master.ChangeParam> changeParams, int count = 0)
        {
            if ( changeParams.Count == 0 )
            {
                return;
            }

            for ( int i = 0; i < params_.Count; ++i )
            {
                params_[i].Update(changeParams, count);
            }
        }

        /// <summary>
        /// 属性攻撃力の倍率を取得
        /// </summary>
        public float GetAttackRate(BaseParamType baseParamType)
        {
            // Only the five attack kinds are mapped; any other BaseParamType, such as a defense
            // kind, throws a plain Exception rather than returning a neutral value.
            switch ( baseParamType )
            {
                case BaseParamType.StandardAttack:
                    return StandardAttackRate.Value;
                case BaseParamType.FireAttack:
                    return FireAttackRate.Value;
                case BaseParamType.FrostAttack:
                    return FrostAttackRate.Value;
                case BaseParamType.LightningAttack:
                    return LightningAttackRate.Value;
                case BaseParamType.MagicAttack:
                    return MagicAttackRate.Value;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// 属性攻撃力の固定値を取得
        /// </summary>
        public int GetAttackFixed(BaseParamType baseParamType)
        {
            // Same mapping as GetAttackRate but for the additive values; any non-attack kind
            // throws.
            switch ( baseParamType )
            {
                case BaseParamType.StandardAttack:
                    return StandardAttackFixed.Value;
                case BaseParamType.FireAttack:
                    return FireAttackFixed.Value;
                case BaseParamType.FrostAttack:
                    return FrostAttackFixed.Value;
                case BaseParamType.LightningAttack:
                    return LightningAttackFixed.Value;
                case BaseParamType.MagicAttack:
                    return MagicAttackFixed.Value;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// 属性防御力の倍率を取得
        /// </summary>
        public float GetDefanseRate(BaseParamType baseParamType)
        {
            // Maps the five defense kinds to their rate parameters; any other kind, including an
            // attack kind, throws.
            switch ( baseParamType )
            {
                case BaseParamType.StandardDefense:
                    return StandardDefenseRate.Value;
                case BaseParamType.FireDefense:
                    return FireDefenseRate.Value;
                case BaseParamType.FrostDefense:
                    return FrostDefenseRate.Value;
                case BaseParamType.LightningDefense:
                    return LightningDefenseRate.Value;
                case BaseParamType.MagicDefense:
                    return MagicDefenseRate.Value;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// 属性防御力の固定値を取得
        /// </summary>
        public int GetDefanseFixed(BaseParamType baseParamType)
        {
            // Fixed-value counterpart of GetDefanseRate, with the same throwing default.
            switch ( baseParamType )
            {
                case BaseParamType.StandardDefense:
                    return StandardDefenseFixed.Value;
                case BaseParamType.FireDefense:
                    return FireDefenseFixed.Value;
                case BaseParamType.FrostDefense:
                    return FrostDefenseFixed.Value;
                case BaseParamType.LightningDefense:
                    return LightningDefenseFixed.Value;
                case BaseParamType.MagicDefense:
                    return MagicDefenseFixed.Value;
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// 属性攻撃に対する被ダメージの倍率を取得
        /// </summary>
        public float GetHurtDamageRate(SkillElement elem)
        {
            // Unlike the other getters this never throws: Standard, All and any other element
            // return 1, the neutral multiplier. The element-free HurtDamageRate is not part of the
            // result.
            switch ( elem )
            {
                case SkillElement.Fire:
                    return FireHurtDamageRate.Value;
                case SkillElement.Frost:
                    return FrostHurtDamageRate.Value;
                case SkillElement.Lightning:
                    return LightningHurtDamageRate.Value;
                case SkillElement.Magic:
                    return MagicHurtDamageRate.Value;
                default:
                    return 1;
            }
        }
    }
}
