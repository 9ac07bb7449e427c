/*
 * Carves z-axis corridors into a grid for the CorridorMapper base class. It tests endpoints for a
 * shared x column, checks whether their z gap leaves room for a bend, orders them by z and trims
 * one cell off each end. It then marks floor cells for one of four shapes: a straight run, the leg
 * from start to the crank row, the leg from the crank row to end, or the crossing band at the
 * crank row. Each mapping method returns the Rect it covered, or default when the span is too
 * short or setFloor reports failure.
 */
using System;
using System.Linq;
using UnityEngine;
using Quabetro.Dungeon.Tiled;
using Rect = Quabetro.Dungeon.Tiled.Rect;

namespace Quabetro.Dungeon.Patterned
{
    public class VerticalCorridorMapper : CorridorMapper
    {
        /// <summary>
        /// The corridor is straight only when both ends sit in the same x column.
        /// </summary>
        protected override bool isStaright(Vector3Int start, Vector3Int end) => start.x.Equals(end.x);

        /// <summary>
        /// A bend needs a z gap of at least width + 4; for example, width 3 needs a gap of 7 or
        /// more.
        /// </summary>
        protected override bool seperated(Vector3Int start, Vector3Int end, int width) => Math.Abs(start.z - end.z) >= width + 4;

        /// <summary>
        /// The crank row is the integer midpoint of the two z values, truncated toward zero: z 3
        /// and 10 give 6, and z -3 and 0 give -1.
        /// </summary>
        protected override int calCrank(Vector3Int start, Vector3Int end) => (start.z + end.z) / 2;

        /// <summary>
        /// Returns the pair ordered so that end.z is not below start.z; when the z values are equal
        /// the original order is kept.
        /// </summary>
        protected override (Vector3Int, Vector3Int) swap(Vector3Int start, Vector3Int end)
        {
            if (start.z > end.z) // XZ を XについてEndのZが大きくなるように挿げ変える.
                (start, end) = (end, start);
            return (start, end);
        }

        protected override (Vector3Int, Vector3Int) strip(Vector3Int start, Vector3Int end)
        {
            // Vector3Int is a struct, so only the returned tuple carries the change: z 2..9
            // becomes 3..8.
            ++start.z;
            --end.z;
            return (start, end);
        }

        //----------- 直線 ------------
        protected override Rect mappingStartToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width,
                                                  System.Collections.Generic.IEnumerable<Rect> mapped)
        {
            // endの座標がstart以下ならエラー
            if (end.z - start.z < width)
            {
                // The span must be at least width rows: with width 3, z 5 to 7 gives a gap of 2,
                // so the error is logged and an empty Rect is returned.
                Logger.LogError($"短すぎる直線通路: {start} to {end}.");
                return default;
            }

            // 頂点を1つ取ったつもりでループ.
            for (int z = start.z; z <= end.z; ++z)
                for (int d = 0; d < width; ++d) // 幅の数だけ床に変えてぃく
                {
                    // The corridor grows in +x from start.x and covers columns start.x .. start.x
                    // + width - 1.
                    var x = start.x + d;
                    // Cells already set earlier in the loop are not reverted when a later cell
                    // fails.
                    if (!setFloor(x, z))
                        return default;
                }

            // The z range is inclusive, so z 2..9 gives a height of 8.
            return new Rect()
            {
                Position = start,
                Size = new Vector2Int(width, end.z - start.z + 1)
            };
        }

        //----------- 途中まで ------------
        protected override Rect mappingStartToCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width,
                                                    System.Collections.Generic.IEnumerable<Rect> mapped)
        {
            // The first leg runs half a width past the crank row so that it reaches the crossing
            // band: start.z 0, end.z 10 and width 3 give 5 + 1 = 6, so rows 0..5 are filled and
            // the height is 6.
            var crank = calCrank(start, end) + width / 2;
            for (int z = start.z; z < crank; ++z)
                for (int d = 0; d < width; ++d) // 幅の数f 床に変えてぃく
                {
                    var x = start.x + d;
                    if (!setFloor(x, z))
                        return default;
                }

            return new Rect()
            {
                Position = start,
                Size = new Vector2Int(width, crank - start.z)
            };
        }

        protected override Rect mappingCrankToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width,
                                                  System.Collections.Generic.IEnumerable<Rect> mapped)
        {
            // The second leg starts half a width before the crank row: with the same numbers it
            // covers z 4..10 and has a height of 7.
            var row= calCrank(start, end) - width / 2 ;
            for (int z = row; z <= end.z; ++z) // 指定の位置から Endまで.
                for (int d = 0; d < width; ++d)
                {
                    // After the bend the corridor lies in end's column, so x is based on end.x.
                    var x = end.x + d;
                    var ignore = !mapped.Any(v => v.Contains(new Vector2Int(x, z)));
                    if (!setFloor(x, z))
                        return default;
                }

            return new Rect()
            {
                Position = new Vector3Int(end.x, 0, row),
                Size = new Vector2Int(width, end.z - row + 1)
            };
        }

        //---------- 曲がり道 -----------
        protected override Rect mappingCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width,
                                             System.Collections.Generic.IEnumerable<Rect> mapped)
        {
            // The crossing band is centred on the crank row; for width 3 and crank 5 it covers z
            // 4..6, and for width 4 it covers z 3..6.
            var crank = calCrank(start, end);
            // Ordering by x lets one ascending loop cover both directions of the bend.
            if (start.x > end.x)
                (start, end) = (end, start);
            // x runs to end.x + width - 1 so both corridor columns are spanned in full: start.x 2,
            // end.x 8 and width 3 give x 2..10 and a Rect width of 9.
            for (int x = start.x; x < end.x + width; ++x)
                for (int d = 0; d < width; ++d)
                {
                    var z = crank - width / 2 + d;
                    // The flag is true for cells that lie in no Rect already mapped, and it is
                    // passed on to setFloor.
                    var ignore = !mapped.Any(v => v.Contains(new Vector2Int(x, z)));
                    if (!setFloor(x, z, ignore))
                    {
                        Debug.Log("失敗した");
                        return default;
                    }
                }

            // Position uses y 0, and Size is (x extent, z extent).
            return new Rect()
            {
                Position = new Vector3Int(start.x, 0, crank - width / 2),
                Size = new Vector2Int(end.x - start.x + width, width)
            };
        }
    }
}
