using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Tombstone : Object, IVariant, IRoomGroup
  {
    int IVariant.Id { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      // Rejects ids above the palette size before falling back to a random variant.
      if (((IVariant)this).Id > palette.Tombstones.Count)
      {
        throw new Exception(Game.Marker.D($"Id: {((IVariant)this).Id} の墓石はありません.\n{this}").Text);
      }
      // One-based variant id converted to a list index and clamped at 0.
      int idx = Math.Max(0, ((IVariant)this).GetOrRandom(palette.Tombstones.Count - 1) - 1);
      return (palette.Tombstones[idx], string.Empty);
    }
  }
}
