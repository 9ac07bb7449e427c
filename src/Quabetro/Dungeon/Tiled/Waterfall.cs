using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Waterfall : Core.Object
  {
    public override (GameObject prefab, string path) UnityPrefab(Palette palette)
    {
      return (palette.Waterfall, string.Empty);
    }
  }
}
