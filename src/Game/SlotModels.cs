/*
 * Generic cursor over items: the read-only part gives the index, the current item and an item by
 * offset, and ISlot adds methods that move the index.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// 単体Index（カーソル位置の所持数の様な事）
    /// </summary>
    public interface IReadOnlySlot<T>
    {
        IEnumerable<T> Items { get; }
        int Index { get; }
        T Current { get; }
        T GetNextPrevItem(int value);
    }

    public interface ISlot<T> : IReadOnlySlot<T>
    {
        void SetIndex(int index);
        void NextOrPrev(int value);
        void Next();
        void Prev();
    }


}
