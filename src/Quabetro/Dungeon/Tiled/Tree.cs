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
    /// The variant id is one-based; zero or below clamps to the first prefab.
    /// </summary>
    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      int idx = Math.Max(0, ((IVariant)this).GetOrRandom(palette.Tree.Count - 1) - 1);
      return (palette.Tree[idx], string.Empty);
    }
  }
}
