/*
 * Read-only view of an item box: its items, capacity and next item id, with queries on possession,
 * usability and counts by template id, item id or ItemType.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public interface IReadOnlyItemBox
    {
        int NextItemId { get; }
        int MaxItemCount { get; }
        List<IReadOnlyItemData> Items { get; }
        IReadOnlyItemData NoneItem { get; }
        
        IEnumerable<IReadOnlyItemData> SortItems { get; }
        bool HasMaxItemPossess(int itemTemplateId);
        bool CanUseItem(int itemTemplateId);
        /// <summary>
        /// Items are checked either by template id or by per-item id in the ById variants; count
        /// defaults to 1.
        /// </summary>
        bool HaveEnoughItem(int itemTemplateId, int count = 1);
        bool HaveEnoughItemById(int itemId, int count = 1);
        bool HaveEnoughItems(ItemType itemType, int count);
        bool HaveEnoughItemTypes(ItemType itemType, int count);
        bool IsItemCountOverFlow(ItemType itemType, int count);
        
        string GetDisplayDesc(int itemTemplateId, string externalDesc = "");
        
        IReadOnlyItemData GetItem(int itemTemplateId, bool errorIfNotFound = true);
        IReadOnlyItemData GetItemById(int itemId);

    }
}
