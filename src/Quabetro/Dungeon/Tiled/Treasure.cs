/*
 * Treasure is placed as the palette's chest prefab. It carries data that other systems read
 * through its interfaces: spawn probability, start-point removal, area, item locks, trap name,
 * message text, link references, pointer target, item lot values and reuse. Apart from choosing
 * the prefab, it holds no logic.
 */
using System;
using System.Collections.Generic;
using Quabetro.Protocol;
using NaughtyAttributes;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Quabetro.Dungeon.Tiled
{
  public class Treasure : Object, IFilterableByProb, IFilterableByStartPoint, IAreaId, ILockableByItem, IFilterableByConnection, ITrapExecutable, IMessagable, IPointerable, IDispenser, IReuse
  {
    public bool RemoveIfNearTheStart { get; private set; }

    public int AreaId { get; set; }

    /// <summary>
    /// This public value is separate from ILockableByItem.KeyId, so the two can hold different ids.
    /// </summary>
    public int RequireItemId { get; private set; }

    Enums.Direction IFilterableByConnection.Dir { get; set; }

    public int Prob { get; set; }
    int ILockableByItem.KeyId { get; set; }
    string Protocol.ITrap.Name { get; set; }
    string Protocol.IMessageText.Text { get; set; }
    HashSet<IObject> ILinkable.References { get; } = new HashSet<IObject>();

    int IPointerable.Target { get; set; }

    float IPointerable.Height { get; set; }

    string IPointerable.Key { get; set; }

    /// <summary>
    /// The item lot's Prob is implemented explicitly and is kept apart from the public Prob that
    /// IFilterableByProb reads.
    /// </summary>
    int Protocol.IItemLot.Prob { get; set; }
    int Protocol.IItemLot.Lottery { get; set; }
    int Protocol.IItemLot.Fixed { get; set; }
    bool IReuse.Reusable { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
    {
      return (palette.Chest, string.Empty);
    }
  }
}
