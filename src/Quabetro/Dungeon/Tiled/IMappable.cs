/*
 * Lists mapped tiles, each a layer paired with a cell, filtered by the value that layer holds at
 * that cell.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IMappable
  {
    HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; }
    int Height { get; }
    void Mapping (Layer layer);

    public List<KeyValuePair<Layer, Vector2Int>> GetStructureMappingTiles ()
    {
      if (MappedTile.IsEmpty())
      {
        return new List<KeyValuePair<Layer, Vector2Int>>();
      }

      // The result follows HashSet enumeration, so its order is not fixed.
      return MappedTile
        .Where(i => !(i.Key.Get(i.Value.x, i.Value.y) == 1))
        .ToList();
    }
  }
}
