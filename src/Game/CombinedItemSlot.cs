/*
 * Presents several item slots as one flat list with a single selection index that counts across
 * the slots in order. With slots holding 3 and 2 items, Index 4 is the second item of the second
 * slot, and both slotIndex and GetNextPrevItem recover this by walking the slots and subtracting
 * each count. EnabledSlots is read by the same position as Slots, so it needs an entry for every
 * slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class CombinedItemSlot : IReadOnlyCombinedItemSlot, ISlot<IReadOnlyItemData>, IReadOnlySlot<IReadOnlyItemData>
    {
        public List<IReadOnlyItemSlot> Slots = new();
        public List<bool> EnabledSlots = new();

        public IEnumerable<(IEnumerable<IReadOnlyItemData> items, bool allEmpty)> ItemDatas => Slots.Indexed().Select((_, i) => (Slots[i].Items, EnabledSlots[i]));
        public IEnumerable<IReadOnlyItemData> Items => Slots.SelectMany(v => v.Items);

        public int Index { get; private set; } // 選択中のインデックス

        /// 利用できるか
        public bool CanUse => EnabledSlots[slotIndex] && Current.CanUse;

        // 選択中（タッチやクリック）のアイテム
        public IReadOnlyItemData Current => GetNextPrevItem();

        // Index が指しているスロットのインデックス
        private int slotIndex
        {
            // Index 3 with slot counts 3 and 2 yields slot 1; an Index past every slot falls back
            // to 0.
            get
            {
                var index = Index;
                var slotIndex = 0;
                foreach (var slot in Slots)
                {
                    if (slot.Count > index) return slotIndex;
                    slotIndex += 1;
                    index -= slot.Count;
                }

                return 0;
            }
        }
            
        /// 指定インデックス分 ± のアイテムを取得
        public IReadOnlyItemData GetNextPrevItem(int value = 0)
        {
            var index = value == 0 ? Index : getNextPrevIndex(value);
            foreach (var slot in Slots)
            {
                if (slot.Count > index) return slot[index];
                index -= slot.Count;
            }

            return Slots[0][index];
        }

        // 指定インデックスのアイテムをセットする
        public void SetIndex(int index)
        {
            var count = Slots.Sum(s => s.Count);
            // With no items at all the index becomes -1; otherwise it is clamped, so 7 with 5
            // items becomes 4.
            Index = count == 0 ? -1 : Math.Clamp(index, 0, count - 1);
        }
        
        // 次のIndex
        public void NextOrPrev(int value)
        {
            Index = getNextPrevIndex(value);
        }

        // 次のIndex
        public void Next()
        {
            Index = getNextPrevIndex(-1);
        }

        // 前のIndex
        public void Prev()
        {
            Index = getNextPrevIndex(1); 
        }

        private int getNextPrevIndex(int value)
        {
            // Wraps at both ends: with 5 items, Index 4 plus 1 gives 0 and Index 0 minus 1 gives
            // 4.
            var nextIndex = Index + value;
            var itemsCount = Slots.Sum(s => s.Count);
            if (nextIndex >= itemsCount) return 0;
            if (nextIndex < 0) return itemsCount - 1;
            
            return nextIndex;
        }

    }
}
