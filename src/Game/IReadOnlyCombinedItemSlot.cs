/*
 * Read-only view of combined item slots: item groups, each with an all-empty flag, the current
 * item, and the full item sequence.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    public interface IReadOnlyCombinedItemSlot
    {
        IEnumerable<(IEnumerable<IReadOnlyItemData> items, bool allEmpty)> ItemDatas { get; }
        IReadOnlyItemData Current { get; }
        IEnumerable<IReadOnlyItemData> Items { get; }
    }
}
