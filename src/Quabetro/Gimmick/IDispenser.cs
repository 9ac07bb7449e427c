/*
 * The default Fill does nothing when both the Fixed and Lottery counts are zero. Otherwise it
 * finds a DropItemEntity on Self or its children, logs an error and stops if there is none, and
 * else sets the drop items that the current map returns for those counts.
 */
using Command;
using Quabetro.Middleware;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Gimmick
{
    public interface IDispenser : Protocol.IDispenser, Protocol.IItemLot
    {
        GameObject Self { get; }

        void Fill()
        {
            if(Fixed == 0 && Lottery == 0)
            {
                return;
            }

            var dropItemEntity = Self.GetComponentInChildren<DropItemEntity>();
            if (dropItemEntity.IsNull())
            {
                Logger.LogError(Game.Marker.D($"[{Self.name}] アイテム入手の機能を使うためには、dropItemEntity のアタッチが必要です.").Text);
                return;
            }

            // Falls back to an empty list when ReadField is null, so the entity is still set.
            var dropItemInfo = GameMaster.ReadField?.Map.GetDropItems(Lottery, Fixed) ?? new List<DropItemResponse.Types.DropItemInfo>();
            dropItemEntity.Set(dropItemInfo);
        }
    }
}
