/*
 * A waterfall always uses the palette's single waterfall prefab, with an empty address path.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Waterfall : Object
  {
    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (palette.Waterfall, string.Empty);
    }
  }
}
