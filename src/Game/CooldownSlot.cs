/*
 * Tracks per-key cooldown timers against Field.Frame. Set starts a timer scaled by the injected
 * rate. HasEmpty reports whether a slot's timer has elapsed, unless the injected not-available
 * check blocks it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// アクションリザーブボタンのクールダウン用管理
	/// </summary>
	public class CooldownSlot : IReadOnlyCooldownSlot
	{
		public int Count => cooldownSlots_.Count;
		public IEnumerable<IReadOnlyFrameRecord> Slots => cooldownSlots_.Values.OfType<IReadOnlyFrameRecord>();

		public bool IsEmptyWeaponSkill => HasEmpty(CombatActionData.WEAPON_SKILL_ACTION_KEY);
		public bool IsEmptyCommonSkill => HasEmpty(CombatActionData.COMMON_SKILL_ACTION_KEY);

		Func<float> getCooldownRate_;
		Func<bool> getCooldownNotAvailable_;

		Dictionary<string, FrameRecord> cooldownSlots_ = new Dictionary<string, FrameRecord>();

		public CooldownSlot(bool isPlayer, Func<float> getCooldownRate, Func<bool> getCooldownNotAvailable)
		{
			getCooldownRate_ = getCooldownRate;
			getCooldownNotAvailable_ = getCooldownNotAvailable;

			// Only players get a weapon slot, so IsEmptyWeaponSkill throws KeyNotFoundException
			// for others unless getCooldownNotAvailable_ returns true first.
			if(isPlayer)
			{
				cooldownSlots_.Add(CombatActionData.WEAPON_SKILL_ACTION_KEY, FrameRecord.Completed);
			}
			cooldownSlots_.Add(CombatActionData.COMMON_SKILL_ACTION_KEY, FrameRecord.Completed);
		}

		public int Set(string key, int periodFrame)
		{
			var rate = getCooldownRate_.Invoke();
			// Example: periodFrame 600 at rate 0.5 gives 300 before GameMath.FloorToPositive.
			var cooldown = GameMath.FloorToPositive(periodFrame * rate);
			// Throws when the key is missing or when the slot has not yet elapsed at Field.Frame.
			if (cooldownSlots_.TryGetValue(key, out var slot) && slot.HasElapsedFrame(Field.Frame))
			{
				slot.Overwrite(Field.Frame, cooldown);
				return cooldown;
			}
			throw new Exception("クールダウンタイマーが設定できませんでした");
		}

		public void Reset()
		{
			foreach ((_, FrameRecord slot) in cooldownSlots_)
			{
				slot.Reset();
			}
		}

		public bool HasEmpty(string key)
		{
			if (getCooldownNotAvailable_.Invoke())
			{
				return false;
			}

			// A null or empty key means the common-skill slot.
			var keyName = string.IsNullOrEmpty(key) ? CombatActionData.COMMON_SKILL_ACTION_KEY : key;
			if (cooldownSlots_.TryGetValue(keyName, out var slot))
			{
				return slot.HasElapsedFrame(Field.Frame);
			}
			
			throw new KeyNotFoundException("クールダウンタイマーが見つかりません key: " + keyName);
		}
	}
}
