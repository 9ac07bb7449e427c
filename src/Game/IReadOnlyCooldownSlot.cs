/*
 * Read-only view of recorded cooldown slots, with flags saying whether a weapon-skill slot or a
 * common-skill slot is free.
 */
using System.Collections.Generic;

namespace Game
{
    public interface IReadOnlyCooldownSlot
    {
        /// <summary>
        /// 記録しているクールダウン数
        /// </summary>
        int Count { get; }

        IEnumerable<IReadOnlyFrameRecord> Slots { get; }

        public bool IsEmptyWeaponSkill { get; }

        /// <summary> コモンスキルのスロットが一つでも空いているかどうか </summary>
        public bool IsEmptyCommonSkill { get; }

        /// <summary>
        /// The key chooses the flag. The weapon skill action key checks IsEmptyWeaponSkill, and
        /// every other key, including an unknown one, checks IsEmptyCommonSkill.
        /// </summary>
        bool HasEmpty( string key ) => key switch {
            CombatActionData.WEAPON_SKILL_ACTION_KEY => IsEmptyWeaponSkill,
            _                          => IsEmptyCommonSkill,
        };
    }
}
