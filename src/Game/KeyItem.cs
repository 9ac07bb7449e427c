/*
 * Gives named access to a few fixed item templates in an ItemBox and derives debt state from them.
 * Each property looks its item up again through GetItem on every read.
 */
using Master;

namespace Game
{
    public class KeyItem : IReadOnlyKeyItem
    {
        private ItemBox itemBox_;
        
        public const int HEAL_POTION_ITEM_TEMPLATE_ID = 1003;
        public const int REVIVAL_POTION_ITEM_TEMPLATE_ID = 1009;
        public const int GOLD_ITEM_TEMPLATE_ID = 6101;
        public const int DEBT_ITEM_TEMPLATE_ID = 6103;
        public const int CAMP_ITEM_TEMPLATE_ID = 1011;
        
        public KeyItem(ItemBox itemBox)
        {
            itemBox_ = itemBox;
        }

        public IReadOnlyItemData Gold => itemBox_.GetItem(GOLD_ITEM_TEMPLATE_ID);
        public IReadOnlyItemData Debt => itemBox_.GetItem(DEBT_ITEM_TEMPLATE_ID);
        public IReadOnlyItemData HealPotion => itemBox_.GetItem(HEAL_POTION_ITEM_TEMPLATE_ID);
        public IReadOnlyItemData RevivalPotion => itemBox_.GetItem(REVIVAL_POTION_ITEM_TEMPLATE_ID);
        public IReadOnlyItemData CampingSet => itemBox_.GetItem(CAMP_ITEM_TEMPLATE_ID);
        
        // 所持金と借金から、現在借金ではないかどうかを取得する
        public bool NonDebt => Gold.HaveEnough(Debt.Count);
        /// <summary>
        /// True only when debt items exist and NonDebt holds, meaning Gold.HaveEnough(Debt.Count)
        /// passes; with an empty debt it is false.
        /// </summary>
        public bool RepaymentRequiredAndRepayable => !Debt.IsEmpty && NonDebt;
        /// <summary>
        /// Consumes every debt item in the box and returns the item data that ConsumeAllItem gives
        /// back.
        /// </summary>
        public IReadOnlyItemData EmptyDebt() => itemBox_.ConsumeAllItem(DEBT_ITEM_TEMPLATE_ID);
    }
}
