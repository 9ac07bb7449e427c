/*
 * Tombstone selects a prefab from the palette's tombstone list by variant id and returns an empty
 * address path.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Tombstone : Object, IVariant, IRoomGroup
  {
    int IVariant.Id { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      // Only the upper bound is checked here, so any id up to the list count is passed on to
      // GetOrRandom.
      if (((IVariant)this).Id > palette.Tombstones.Count)
      {
        throw new Exception(Game.Marker.D($"Id: {((IVariant)this).Id} の墓石はありません.\n{this}").Text);
      }
      return (((IVariant)this).GetOrRandom(palette.Tombstones), string.Empty);
    }
  }
}
