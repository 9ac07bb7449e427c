/*
 * Converts hierarchy values into clamped levels and heights. A hierarchy outside Bottom to
 * HierarchyCount - 2 is folded back into that range, and the overflow is carried into height.
 * ILayer copies a window of a layer's grid into a new padded layer of the same hierarchy and
 * height.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
  public interface IHierarchy
  {
    int Hierarchy { get; set; }

    #region Type

    static int ToNaturalHeight (int height, int hierarchy)
    {
      (height, hierarchy) = Clamp(height, hierarchy);

      // 1 - Bottom is 2, so level -1 adds 1 and level 1 adds 3; height is offset by half of
      // StackMaxCount before being scaled by HierarchyCount.
      return ((height + MetaMap.MetaData.StackMaxCount / 2) * Tmx.HierarchyCount) + ((hierarchy + (1 - Bottom)));
    }

    static (int height, int hierarchy) Clamp (int height, int hierarchy)
    {
      // 高さと階層の相対値を絶対値に変換する.
      height += ToHeight(hierarchy);
      // ToHeight above must see the unclamped value, so clamping comes second.
      hierarchy = Clamp(hierarchy);

      return (height, hierarchy);
    }

    #endregion

    #region Value

    static int Top => 1;

    static int Bottom => -1;
    
    // 地表が 0 高所、以降はそこから上下に伸びる.
    public int Height => Layer.CeilingHeight * Hierarchy;

    // real hierarchy values.
    public int Clamped => Clamp(Hierarchy);

    #endregion

    #region Function

    /// <summary>
    /// With HierarchyCount 3, hierarchy 2 gives ((2 + 1) % 3) - 1 = -1, and ToHeight(2) gives (2 +
    /// 3) / 4 = 1, so level 2 becomes level -1 one height up.
    /// </summary>
    public static int Clamp (int hierarchy)
    {
      if (hierarchy >= Tmx.HierarchyCount - 1)
      {
        return ((hierarchy + 1) % Tmx.HierarchyCount) - 1;
      }

      if (hierarchy >= Bottom)
      {
        return hierarchy;
      }

      return -(((Math.Abs(hierarchy) + 1) % Tmx.HierarchyCount) - 1);
    }

    public static int ToHeight (int hierarchy)
    {
      if (hierarchy >= (Tmx.HierarchyCount - 1))
      {
        return (hierarchy + Tmx.HierarchyCount) / (Tmx.HierarchyCount  + 1);
      }

      if (hierarchy >= Bottom)
      {
        return 0;
      }

      return -((Math.Abs(hierarchy) + Tmx.HierarchyCount) / (Tmx.HierarchyCount + 1));
    }

    #endregion
  }

  public interface ILayer : IHierarchy, IHeight
  {
    protected GridData<int> grid_ { get; }

    protected void create (int width, int height) => grid_.Create(width, height);
    protected void set (int x, int y, int val) => grid_.Set(x, y, val);

    /// <summary>
    /// A 4 x 3 rect with padding 1 gives a 6 x 5 grid, with the rect's corner cell copied to (1,
    /// 1).
    /// </summary>
    public T Prune<T> (RectInt rect, int padding = 1) where T : ILayer, new()
    {
      var layer = new T {Hierarchy = Hierarchy};
      ((IHeight)layer).Height = ((IHeight)this).Height;
      layer.create(rect.width + (padding * 2), rect.height + (padding * 2));

      // Loops stop at size, so both borders remain at the grid default.
      for (int y = 0; y < rect.height; y++)
      {
        for (int x = 0; x < rect.width; x++)
        {
          layer.set(x + padding, y + padding, grid_.Get(x + rect.xMin, y + rect.yMin));
        }
      }

      return layer;
    }
  }
}
