/*
 * WallGroup turns its polygon into grid cells for a WallMap. SetWallId finds the bounding box of
 * the points relative to Position and widens it by one cell on each side. It then tests the centre
 * of each cell in that box with Contains and passes the world cells inside the polygon to
 * map.AutoSet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public class WallGroup : Polygon
  {
    public override bool CanFloating { get; set; } = false;

    public override bool IsSubstance { get; protected set; } = false;

    public void SetWallId(WallMap map)
    {
      // The bounds start at 0, so the box always includes the polygon's origin cell.
      float y_min = 0;
      float y_max = 0;
      float x_max = 0;
      float x_min = 0;

      try
      {
        foreach (var vec in Points)
        {
          if (vec.y < y_min)
          {
            y_min = vec.y;
          }
          else if (vec.y > y_max)
          {
            y_max = vec.y;
          }

          if (vec.x > x_max)
          {
            x_max = vec.x;
          }
          else if (vec.x < x_min)
          {
            x_min = vec.x;
          }
        }
      }
      catch (Exception e)
      {
        Debug.LogError($"ID:{Id}のグルーピングが間違えました\n{e.Message}");
      }
      // The padding keeps edge cells in the scan; for example, points spanning x 0 to 4 scan x
      // from -1 to 5.
      y_min = y_min - 1;
      y_max = y_max + 1;
      x_max = x_max + 1;
      x_min = x_min - 1;

      var area = new List<(int x, int z)>();

      for (var z = y_min; z <= y_max; z++)
      {
        for (var x = x_min; x <= x_max; x++)
        {
          // A cell counts when its centre, offset by 0.5, lies inside the polygon.
          if (!Contains(Position + new Vector3(x + 0.5f, 0, z + 0.5f)))
          {
            continue;
          }
          // The cast truncates toward zero when it turns the local offset back into world cell
          // coordinates.
          area.Add(((int)(Position.x + x), (int)(Position.z + z)));
        }
      }

      map.AutoSet(area);
    }
  }
}
