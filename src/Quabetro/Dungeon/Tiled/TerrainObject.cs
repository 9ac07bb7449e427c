/*
 * A terrain object looks up its prefab by variant id in the palette's terrain object list and
 * returns an empty address path.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class TerrainObject : Object, IVariant
  {
    int IVariant.Id { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (((IVariant)this).TryGetObjectFromList(palette.TerrainObject), string.Empty);
    }
  }
}
