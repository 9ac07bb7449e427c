/*
 * Carries attack numbers for damage. AttackParam holds flat attack, extra attack and a rate for
 * one element. AttackParams groups the five elemental params with skill, extra and fixed
 * modifiers, and AttackInfo adds the skill element and a backstab flag. Merge combines two
 * parameter sets, SetExtraDamage fills extra attack from per-element data, and GetAttackParam and
 * TotalAttack read the five elements back.
 */
using Master;
using UnityEngine;

namespace Game
{
	public struct AttackParam
	{
		public int Attack;
		public int ExtraAttack;

		/// <summary>
		/// スキル側で指定するダメージ倍率
		/// </summary>
		public float AttackDamageRate;

		/// <summary>
		/// Rate 1 makes Default neutral under Merge, which multiplies rates; a zeroed AttackParam
		/// has rate 0 instead.
		/// </summary>
		public static AttackParam Default => new AttackParam()
		{
			Attack = 0,
			ExtraAttack = 0,
			AttackDamageRate = 1,
		};

		public override string ToString() => $"Attack: {Attack} + {ExtraAttack}, DamageRate: {AttackDamageRate}";

		/// <summary>
		/// Adds both attack values and multiplies the rates: rates 1.5 and 2 give 3.
		/// </summary>
		public AttackParam Merge(AttackParam source)
		{
			return new AttackParam()
			{
				Attack = this.Attack + source.Attack,
				ExtraAttack = this.ExtraAttack + source.ExtraAttack,
				AttackDamageRate = this.AttackDamageRate * source.AttackDamageRate,
			};
		}

		/// <summary>
		/// Unlike Merge, this adds the rates as well: rates 1.5 and 2 give 3.5.
		/// </summary>
		public static AttackParam operator +(AttackParam a, AttackParam b)
		{
			return new AttackParam()
			{
				Attack = a.Attack + b.Attack,
				ExtraAttack = a.ExtraAttack + b.ExtraAttack,
				AttackDamageRate = a.AttackDamageRate + b.AttackDamageRate,
			};
		}
	}

	public struct AttackInfo
	{
		#region サブクラス
		public struct AttackParams
		{
			public AttackParam StandardAttack;
			public AttackParam MagicAttack;
			public AttackParam FireAttack;
			public AttackParam FrostAttack;
			public AttackParam LightningAttack;

			/// <summary>
			/// スキル側で指定するダメージ倍率
			/// </summary>
			public float SkillAttackDamageRate;

			/// <summary>
			/// 攻撃の効果値として追加的に付与するダメージ倍率
			/// カウンター用で使用するといい感じ
			/// </summary>
			public float ExtraAttackDamageRate;

			/// <summary>
			/// ダメージ倍率を無視して増加する固定ダメージ
			/// </summary>
			public int FixedDamage;

			/// <summary>
			/// Element params merge through AttackParam.Merge, so their rates multiply, while the
			/// skill rate, extra rate and FixedDamage here are summed.
			/// </summary>
			public AttackParams Merge(AttackParams source)
			{
				return new AttackParams()
				{
					StandardAttack = StandardAttack.Merge(source.StandardAttack),
					MagicAttack = MagicAttack.Merge(source.MagicAttack),
					FireAttack = FireAttack.Merge(source.FireAttack),
					FrostAttack = FrostAttack.Merge(source.FrostAttack),
					LightningAttack = LightningAttack.Merge(source.LightningAttack),

					SkillAttackDamageRate = SkillAttackDamageRate + source.SkillAttackDamageRate,
					ExtraAttackDamageRate = ExtraAttackDamageRate + source.ExtraAttackDamageRate,

					FixedDamage = FixedDamage + source.FixedDamage,
				};
			}

			/// <summary>
			/// Mutates this struct, so it only affects a stored field such as AttackInfo.Params,
			/// not a copy. Elements absent from the dictionary keep their ExtraAttack, and keys
			/// other than the five handled here are ignored.
			/// </summary>
			public void SetExtraDamage(System.Collections.Generic.Dictionary<SkillElement, SkillEventCode.Types.ExtraDamageParam> extraDamages)
			{
				if(extraDamages.TryGetValue(SkillElement.Standard, out var standardDamage))
				{
					StandardAttack.ExtraAttack = standardDamage.Attack;
				}

				if(extraDamages.TryGetValue(SkillElement.Magic, out var magicDamage))
				{
					MagicAttack.ExtraAttack = magicDamage.Attack;
				}

				if(extraDamages.TryGetValue(SkillElement.Fire, out var fireDamage))
				{
					FireAttack.ExtraAttack = fireDamage.Attack;
				}

				if (extraDamages.TryGetValue(SkillElement.Frost, out var frostDamage))
				{
					FrostAttack.ExtraAttack = frostDamage.Attack;
				}

				if (extraDamages.TryGetValue(SkillElement.Lightning, out var lightningDamage))
				{
					LightningAttack.ExtraAttack = lightningDamage.Attack;
				}
			}

			/// <summary>
			/// Only the five stored elements are mapped; any other value, such as All or Poison,
			/// throws.
			/// </summary>
			public AttackParam GetAttackParam(SkillElement elem)
			{
				switch (elem)
				{
					case SkillElement.Standard:
						return StandardAttack;

					case SkillElement.Magic:
						return MagicAttack;

					case SkillElement.Fire:
						return FireAttack;

					case SkillElement.Frost:
						return FrostAttack;

					case SkillElement.Lightning:
						return LightningAttack;

					default:
						throw new System.Exception($"Unimplemented SkillElement. {elem}");
				}
			}

			public float AttackDamageRate => 
				this.SkillAttackDamageRate.ValueOrDefault(1) *
				this.ExtraAttackDamageRate.ValueOrDefault(1);

			public int TotalAttack
			{
				get
				{
					// Merge is used here only to sum attack values, and the merged rate is
					// discarded. Example: Standard 10 + 2 and Fire 5 + 0, with the rest zero, give
					// 17.
					var total = GetAttackParam(SkillElement.Standard);
					total = total.Merge(GetAttackParam(SkillElement.Magic));
					total = total.Merge(GetAttackParam(SkillElement.Fire));
					total = total.Merge(GetAttackParam(SkillElement.Frost));
					total = total.Merge(GetAttackParam(SkillElement.Lightning));

					return total.Attack + total.ExtraAttack;
				}
			}
		}
		#endregion

		/// <summary>
		/// All-zero value, so each element's rate is 0, unlike the constructor, which uses Default
		/// with rate 1.
		/// </summary>
		public static AttackInfo None => new ();

		/// <summary>
		/// ExtraAttackDamageRate is left at 0, and skillDamageRate defaults to 0.
		/// </summary>
		public AttackInfo(int fixedDamage, float skillDamageRate = 0.0f, SkillElement skillElement = SkillElement.All, bool isBackstab = false)
		{
			Params = new AttackParams()
			{
				StandardAttack = AttackParam.Default,
				MagicAttack = AttackParam.Default,
				FireAttack = AttackParam.Default,
				FrostAttack = AttackParam.Default,
				LightningAttack = AttackParam.Default,
				FixedDamage = fixedDamage,
				SkillAttackDamageRate = skillDamageRate,
			};
			IsBackstabAttack = isBackstab;
			SkillElement = skillElement;
		}

		public AttackParams Params;

		public SkillElement SkillElement;

		public bool IsBackstabAttack;

		public override string ToString()
		{
			return $"SkillDamageRate: {Params.SkillAttackDamageRate}\n" +
				$"ExtraDamageRate: {Params.ExtraAttackDamageRate}\n" +
				$"SkillElement: {this.SkillElement}\n" +
				$"IsBackstabAttack: {IsBackstabAttack}\n" +
				$"StandardAttack: {Params.StandardAttack}\n" +
				$"MagicAttack: {Params.MagicAttack}\n" +
				$"FireAttack: {Params.FireAttack}\n" +
				$"FrostAttack: {Params.FrostAttack}\n" +
				$"LightningAttack: {Params.LightningAttack}";
		}
	}
}
