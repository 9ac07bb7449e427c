/*
 * Binds each HUD item slot to the player's inventory slot at the same index, and passes item-use
 * events to the slots holding that item.
 */
using System.Collections.Generic;
using Quabetro.Middleware;
using NaughtyAttributes;
using UnityEngine;

namespace Views.GameResidentUi.PlayerHudView
{
    /// <summary>
    /// アイテムスロット郡クラス
    /// </summary>
    public class DPadItemSlotContainer : MonoBehaviour
    {
        /// <summary>
        /// スロットリスト
        /// </summary>
        [SerializeField, Label("スロットリスト")]
        private List<SlotItemInfo> slotList_;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Slot i reads ItemSlot[i], so the inventory must have at least as many item slots as
            // this list has entries.
            for (int i = 0; i < slotList_.Count; i++)
            {
                var item = GameMaster.Player.Figure.Inventory.ItemSlot[i];
                // The count text is passed as a function over the captured item, so it reflects
                // the count at the moment it is evaluated; infinite items show an empty string.
                slotList_[i].Set(item, () => item.IsInfinite ? string.Empty : item.Count.ToString());
            }
        }

        /// <summary>
        /// アイテムが使用されたときの処理
        /// </summary>
        /// <param name="itemId">使用されたアイテムID</param>
        public void OnUseItem(int itemId)
        {
            // Every slot whose ItemId matches is notified, so duplicate slots for one item all
            // react.
            foreach (var slot in slotList_)
            {
                if (slot.ItemId == itemId)
                {
                    slot.Decide();
                }
            }
        }
    }
}
