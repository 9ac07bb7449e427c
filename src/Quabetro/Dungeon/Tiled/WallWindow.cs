/*
 * A wall window is a structure whose prefab is chosen by variant id from the palette's window
 * list.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class WallWindow : Structure, IVariant
  {
    int IVariant.Id { get; set; }

    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      // Only a length of 4 m is accepted, and any other length throws with that length in the
      // message.
      if (Length != 4)
      {
        throw new Exception(Game.Marker.D($"{Length} m の窓は存在しません.\n{this}").Text);
      }

      return (((IVariant)this).GetOrRandom(palette.WallWindows), string.Empty);
    }
  }
}
