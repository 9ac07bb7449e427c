/*
 * A weapon rack chooses its prefab from the palette's weapon rack list by variant id, and it takes
 * part in themes and room grouping.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using Theme = Quabetro.Dungeon.Theme.ObjectData;


namespace Quabetro.Dungeon.Tiled
{
  public class WeaponRack : Object, Theme.ObjectData.IThemeMaker, IRoomGroup, IVariant
  {
    int IVariant.Id { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (((IVariant)this).GetOrRandom(palette.WeaponRacks), string.Empty);
    }
  }
}
