/*
 * Torture devices pick a variant prefab from the palette's torture device list by id, with an
 * empty address path.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class TortureDevices : Object, IVariant
  {
    int IVariant.Id { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (((IVariant)this).GetOrRandom(palette.TortureDevices), string.Empty);
    }
  }
}
