/*
 * Water spawns the palette's water prefab. When IsOverwriteGrid is set, it writes the value 1 over
 * its scaled rectangle in a layer and records the cells it touched in MappedTile.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class Water : Object, IScalable, IMappable, IHeight
  {
    HashSet<KeyValuePair<Layer, Vector2Int>> IMappable.MappedTile { get; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();
    /// <summary>
    /// The mapping height is fixed at 0 and is separate from the public Height.
    /// </summary>
    int IMappable.Height => 0;

    public float Height { get; set; }

    public bool IsOverwriteGrid { get; private set; }
    public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
    {
      return (palette.Water, string.Empty);
    }

    void IMappable.Mapping(Layer layer)
    {
      if (IsOverwriteGrid == false)
      {
        // Without the flag the layer is left untouched and MappedTile stays empty.
        return;
      }

      var vec = Position;
      // The rectangle runs from Position.x to Position.x + Scale.x and from Position.z to
      // Position.z + Scale.y.
      var positions =
        layer.Set((int)vec.x, (int)(vec.x + Scale.x), (int)vec.z, (int)(vec.z + Scale.y), 1);
      ((IMappable)this).MappedTile.AddRange(positions.Select(i => new KeyValuePair<Layer, Vector2Int>(layer, i)));

    }
  }
}
