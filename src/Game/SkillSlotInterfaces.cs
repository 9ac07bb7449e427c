/*
 * Read-only view of a skill slot and its per-slot entries: attack, support, passive and current
 * skill items, with lookups by index, slot type or item id.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public interface IReadOnlySkillSlot
    {
        int Index { get; }
        List<IReadOnlySkillSlotData> SlotData { get; }
        
        IReadOnlyItemData AttackSkill { get; }
        IReadOnlyItemData SupportSkill { get; }
        IReadOnlyItemData PassiveSkill { get; }
        IReadOnlyItemData CurrentSkill { get; } // 攻撃スキルと補助スキルはスロットを切り替えて使うことができる

        bool HasEquipped(int itemId);
        /// <summary>
        /// Slot data is reached by position or by SlotType; TryGetEquipItem and TryGetByItemId
        /// return a bool and pass the result through an out parameter.
        /// </summary>
        IReadOnlySkillSlotData Get(int index);
        IReadOnlySkillSlotData Get(SkillSlotData.Types.SlotType slotType);
        bool TryGetEquipItem(SkillSlotData.Types.SlotType slotType, out IReadOnlyItemData item);
        bool TryGetByItemId(int itemId, out IReadOnlySkillSlotData slotData);
        IReadOnlyItemData GetItem(int index);
    }

    public interface IReadOnlySkillSlotData
    {
        int Index { get; }
        SkillSlotData.Types.SlotType SlotType { get; }
        int ItemId { get; }
        IReadOnlyItemData Item { get; }
        bool Equipped { get; }
        bool HasEquipable(int itemId);
    }
}
