/*
 * Pairs an item template id with a count, and resolves the name, icon and flag through
 * G.FindItemById(TemplateId) again on every property read.
 */
using Game;

namespace Quabetro.Scenario
{
    public class ItemInfo
    {
        public int TemplateId { get; set; }

        public int Count { get; set; }

        public string					   Name                   => G.FindItemById(TemplateId).Name;
        public string                         Icon                   => G.FindItemById(TemplateId).Icon;
        public bool									       IsWaitInputCloseMessage => G.FindItemById(TemplateId).IsSpecialItem;
    }
}
