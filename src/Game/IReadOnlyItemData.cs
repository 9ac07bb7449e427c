
/*
 * Read-only view of an item's ids, counts and status flags; the EquipmentParam default member
 * forwards to Template, so implementers only supply Template.
 */
namespace Game
{
    public interface IReadOnlyItemData
    {
        int Id { get; }
        int TemplateId { get; }
        int MaxCount { get; }
        int Count { get; }
        bool Sealed { get; }

        bool IsEmpty { get; }
        bool IsPossess { get; }
        bool CanUse { get; }
        bool AvailableForSale{ get; }
        bool IsInfinite{ get; }
        bool HaveEnough(int count = 1);

        public Master.EquipmentParam EquipmentParam => Template.EquipmentParam;
        Master.ItemTemplate Template { get; }
    }
}
