using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Tree : Object, IVariant, IDispenser, IRoomGroup
  {
    int IVariant.Id { get; set; }

    int Protocol.IItemLot.Prob { get; set; }
    int Protocol.IItemLot.Lottery { get; set; }
    int Protocol.IItemLot.Fixed { get; set; }

    /// <summary>
    /// The variant id is one-based; zero picks a prefab at random.
    /// </summary>
    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (((IVariant)this).GetOrRandom(palette.Tree), string.Empty);
    }
  }
}
