/*
 * Declares an item shortcut slot, an indexed list of shortcuts, each holding item data under Main,
 * Sub, Opt1 and Opt2, fetched by ShortcutType.
 */
using System.Collections.Generic;
using Command;

namespace Game
{
    public interface IReadOnlyItemShortcutSlot : IReadOnlySlot<IReadOnlyItemShortcut>
    {
        int Index { get; }

        List<IReadOnlyItemShortcut> Shortcuts { get; }
    }

    public interface IReadOnlyItemShortcut
    {
        List<IReadOnlyItemShortcutData> Data { get; }
        bool Contains(int itemId);
        /// <summary>
        /// TryGet and Get both look up by ShortcutType; TryGet reports success through its bool.
        /// </summary>
        bool TryGet(ItemShortcutData.Types.ShortcutType type, out IReadOnlyItemData itemData);
        IReadOnlyItemData Get(ItemShortcutData.Types.ShortcutType type);

        IReadOnlyItemData Main { get; }
        IReadOnlyItemData Sub { get; }
        IReadOnlyItemData Opt1 { get; }
        IReadOnlyItemData Opt2 { get; }
        List<IReadOnlyItemData> Items { get; }
    }

}
