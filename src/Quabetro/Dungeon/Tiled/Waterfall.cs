using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Waterfall : Core.Object
  {
    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
    {
      return (palette.Waterfall, string.Empty);
    }
  }
}
