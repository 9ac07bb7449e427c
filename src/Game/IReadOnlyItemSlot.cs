/*
 * Read-only view of an item slot: item ids and their resolved items, the current item, and items
 * reached by an int offset, singly or as a range list.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public interface IReadOnlyItemSlot
    {
        int Index { get;  }
        List<int> ItemIds { get; }
        
        int Count { get; }
        bool CanUse { get; }
        
        IEnumerable<IReadOnlyItemData> Items { get; }
        IReadOnlyItemData this[int i] { get; }
        IReadOnlyItemData Current { get; }
        List<IReadOnlyItemData> CurrentByRange { get; } // コミュ画面の消費アイテムスロットで消費回復選択時に使う想定. 上は回復消費数が1つしかない場合の数

        IReadOnlyItemData GetNextPrevItem(int value);
        List<IReadOnlyItemData> GetNextPrevItemByRange(int value);
    }
}
