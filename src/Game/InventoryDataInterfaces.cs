/*
 * Read-only view of a figure's inventory, linking item slot, skill slot, equipment, item box,
 * amulets and key items such as gold, debt and potions.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public interface IReadOnlyInventoryData
    {
        IReadOnlyItemSlot ItemSlot { get;  }
        
        IReadOnlySkillSlot SkillSlot { get; }
        IReadOnlyEquipmentData Equipment { get;  }
        IReadOnlyItemBox ItemBox { get;  }
        List<int> AmuletItemIds { get;  }

        IReadOnlyKeyItem KeyItem { get; }
        
       
        
        IEnumerable<IReadOnlyItemData> Amulets { get; }
        IEnumerable<IReadOnlyItemData> UniqueAmulets { get; }
    }

    public interface IReadOnlyKeyItem
    {
        IReadOnlyItemData Gold { get; }
        IReadOnlyItemData Debt { get; }
        IReadOnlyItemData HealPotion { get; }
        IReadOnlyItemData RevivalPotion { get; }
        IReadOnlyItemData CampingSet { get; }
        /// <summary>
        /// NonDebt and RepaymentRequiredAndRepayable are flags beside the Debt item.
        /// </summary>
        bool NonDebt { get; }
        bool RepaymentRequiredAndRepayable { get; }
    }
}
