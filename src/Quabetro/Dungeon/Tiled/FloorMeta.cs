/*
 * Holds a floor's size and the rectangles of its areas, and maps between area numbers, cell
 * positions and 3D offsets. Until two or more areas are added, the whole floor counts as one area
 * with offset zero and area number 1.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class FloorMeta
  {
    private readonly List<RectInt> area_ = new List<RectInt>();

    private Vector2Int size_;
    public int Width => size_.x;
    public int Height => size_.y;
    public int AreaCount => Math.Max(1, area_.Count);

    public FloorMeta (int width, int height)
    {
      size_.x = width;
      size_.y = height;
    }

    public void AddArea (RectInt rect)
    {
      area_.Add(rect);
    }

    public Vector3Int GetOffset (int areaNo)
    {
      if (AreaCount == 1)
      {
        return Vector3Int.zero;
      }

      // Here areaNo is used directly as a 0-based index into the area list.
      var area = area_[areaNo];

      return new Vector3Int(area.x, 0, area.y);
    }

    public int GetAreaNo (int x, int y)
    {
      if (AreaCount == 1)
      {
        return 1;
      }

      var area = area_.FirstOrDefaultFast(v => v.Contains(new Vector2Int(x, y)));
      
      return area_.IndexOf(area) + 1;
    }
  }
}
