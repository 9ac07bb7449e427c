/*
 * Lays floor tiles for a corridor of a given width between two grid points on a shared
 * GridData<int> stage. Mapping is a template method: it stores the stage in stage_ for setFloor
 * and normalises the endpoints with swap and then strip. It then asks the subclass for either one
 * straight rectangle or, when the points are far enough apart, three rectangles: the start leg,
 * the end leg, then the connecting crank. A default Rect from any step ends the run with an empty
 * list. The horizontal mapper builds a Z-shaped crank, while the diagonal mapper always takes the
 * single-call path and lays an L-shaped run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quabetro.Dungeon.Tiled;
using Logger = Quabetro.Dungeon.Logger;
using Rect = Quabetro.Dungeon.Tiled.Rect;

namespace Quabetro.Dungeon.Patterned
{

    /// <summary>
    /// Subclasses supply the geometry, while stage_ and setFloor are shared; stage_ is null until
    /// Mapping first runs, so setFloor only works inside or after a Mapping call.
    /// </summary>
    public abstract class CorridorMapper
    {
        protected GridData<int> stage_;

        protected abstract bool isStaright(Vector3Int start, Vector3Int end);
        protected abstract bool seperated(Vector3Int start, Vector3Int end, int width);
        protected abstract int calCrank(Vector3Int start, Vector3Int end);

        protected abstract (Vector3Int, Vector3Int) swap(Vector3Int start, Vector3Int end);
        protected abstract (Vector3Int, Vector3Int) strip(Vector3Int start, Vector3Int end);

        /// <summary>
        /// Each mapping hook writes tiles through setFloor and returns the rectangle it covered, or
        /// default(Rect) when a tile could not be placed; mapped holds the rectangles already
        /// produced in the current call.
        /// </summary>
        protected abstract Rect mappingStartToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped);
        protected abstract Rect mappingStartToCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped);
        protected abstract Rect mappingCrankToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped);
        protected abstract Rect mappingCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped);

        public static string LogPrefix => $"{nameof(CorridorMapper)}";

        public List<Rect> Mapping(GridData<int> stage, Vector3Int start, Vector3Int end, int width)
        {
            Logger.Log($"{start} to {end}", LogPrefix);
            // Must be stored before any hook runs, because setFloor reads and writes stage_ rather
            // than the hooks' stage parameter.
            stage_ = stage;
            var mapped = new List<Rect>();
            (start, end) = initialize(start, end);

            if (isStaright(start, end))
            {
                var result = mappingStartToEnd(stage, start, end, width, mapped);
                // A default Rect marks failure; reset clears only the returned list, and tiles
                // already set to floor by earlier setFloor calls stay in the stage.
                if (result.Equals(default(Rect)))
                {
                    reset();
                    return mapped;
                }
                mapped.Add(result);
            }
            else if (!seperated(start, end, width))
            {
                // The points are not aligned and not far enough apart for a crank, so nothing is
                // mapped and an empty list is returned.
                Logger.Log("クランク作成不可", LogPrefix);
                return mapped;
            }
            else
            {
                // Both legs are laid before the crank because mappingCrank receives mapped and
                // lets its cells inside those rectangles be overwritten.
                var result = mappingStartToCrank(stage, start, end, width, mapped);
                if (result.Equals(default(Rect)))
                {
                    reset();
                    return mapped;
                }
                mapped.Add(result);

                result = mappingCrankToEnd(stage, start, end, width, mapped);
                if (result.Equals(default(Rect)))
                {
                    reset();
                    return mapped;
                }
                mapped.Add(result);

                result = mappingCrank(stage, start, end, width, mapped);
                if (result.Equals(default(Rect)))
                {
                    reset();
                    return mapped;
                }
                mapped.Add(result);
            }
            return mapped;


            void reset()
            {
                mapped.Clear();
            }
        }

        private (Vector3Int, Vector3Int) initialize(Vector3Int start, Vector3Int end)
        {
            (start, end) = swap(start, end);
            (start, end) = strip(start, end);
            return (start, end);
        }

        /// <summary>
        /// 引数の地点の足場化
        /// </summary>
        protected bool setFloor(int x, int y, bool validation = false)
        {
            // Area tiles from Area1 to Area10, an enum range, always block a corridor.
            var v = (TileTypes)stage_.Get(x, y);
            if ((int)TileTypes.Area1 <= (int)v && v <= TileTypes.Area10)
            {
                return false;
            }
            // With validation on, any non-zero tile also blocks, so only empty cells (value 0)
            // become floor; without it, any tile outside the Area range is overwritten with
            // FloorA.
            if (validation && v != 0)
            {
                return false;
            }
            stage_.Set(x, y, (int)TileTypes.FloorA, false);
            return true;
        }
    }

    /// <summary>
    /// Lays an L-shaped corridor, first along z from start to the corner (start.x, end.z), then
    /// along x from the corner to end; because isStaright returns true, Mapping only ever calls
    /// mappingStartToEnd here.
    /// </summary>
    public class DiagonalCoriddorMapper : CorridorMapper
    {
        protected override int calCrank(Vector3Int start, Vector3Int end) => 0;
        protected override bool isStaright(Vector3Int start, Vector3Int end) => true;
        protected override Rect mappingCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
            => default(Rect);
        protected override Rect mappingCrankToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
            => default(Rect);
        protected override Rect mappingStartToCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
            => default(Rect);
        /// <summary>
        /// 検査済みを前提とする
        /// </summary>
        protected override Rect mappingStartToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
        {
            var corner = Vector3.zero;
            corner.x = start.x;
            corner.z = end.z;
            // preDir is a unit step along z, and width extends each step toward +x; for start
            // (2,0,3) and end (5,0,7) the corner is (2,0,7), magnitude is 4, and rows z 3..7 are
            // laid from x 2 onward.
            var preDir = (corner - (Vector3)start).normalized;
            var magnitude = Mathf.RoundToInt(Vector3.Distance(corner, start));
            for (int dist = 0; dist <= magnitude; dist++)
            {
                for (int w = 0; w < width; w++)
                {
                    var pos = (Vector3)start + preDir * dist;
                    if (preDir.x != 0)
                        pos.z += w;
                    else if (preDir.z != 0)
                        pos.x += w;
                    // The cast truncates the float position, and any blocked tile aborts the whole
                    // corridor with default(Rect).
                    if (!setFloor((int)pos.x, (int)pos.z))
                        return default(Rect);
                }
            }
            // The second leg restarts at the corner, so corner cells are visited by both loops; in
            // the same example dir is +x, magnitude is 3, and columns x 2..5 are laid from z 7
            // onward.
            var dir = ((Vector3)end - corner).normalized;
            magnitude = Mathf.RoundToInt(Vector3.Distance(corner, end));
            for (int dist = 0; dist <= magnitude; dist++)
            {
                for (int w = 0; w < width; w++)
                {
                    var pos = corner + dir * dist;
                    if (dir.x != 0)
                        pos.z += w;
                    else if (dir.z != 0)
                        pos.x += w;
                    if (!setFloor((int)pos.x, (int)pos.z))
                        return default(Rect);
                }
            }
            // Covers the box spanned by start and end on both axes. For example, start (2,0,3) and end
            // (5,0,7) give a size of 4 by 5.
            return new Rect
            {
                Position = new Vector3Int(Math.Min(start.x, end.x), start.y, Math.Min(start.z, end.z)),
                Size = new Vector2Int(Math.Abs(end.x - start.x) + 1, Math.Abs(end.z - start.z) + 1),
            };

        }
        /// <summary>
        /// Never consulted by Mapping, since isStaright always returns true for this mapper.
        /// </summary>
        protected override bool seperated(Vector3Int start, Vector3Int end, int width) => false;

        protected override (Vector3Int, Vector3Int) strip(Vector3Int start, Vector3Int end)
        {
            return (start, end);
        }


        protected override (Vector3Int, Vector3Int) swap(Vector3Int start, Vector3Int end)
        {
            // Orders the points by distance from the origin.
            if (end.sqrMagnitude < start.sqrMagnitude)
            {
                var tmp = end;
                end = start;
                start = tmp;
            }
            return (start, end);
        }

    }

    /// <summary>
    /// Connects two points along x: a straight strip when they share z, otherwise two horizontal
    /// legs on the start and end rows joined by a vertical crank of the same width at the x
    /// midpoint.
    /// </summary>
    public class HorizontalCorridorMapper : CorridorMapper
    {
        protected override bool isStaright(Vector3Int start, Vector3Int end)
            => start.z.Equals(end.z);

        /// <summary>
        /// For example, width 3 needs the stripped endpoints at least 7 columns apart, as with x 4
        /// and 11.
        /// </summary>
        protected override bool seperated(Vector3Int start, Vector3Int end, int width)
            => Math.Abs(start.x - end.x) >= width + 4;

        /// <summary>
        /// Integer midpoint; for x 4 and 11 it is 7.
        /// </summary>
        protected override int calCrank(Vector3Int start, Vector3Int end) => (start.x + end.x) / 2;

        protected override (Vector3Int, Vector3Int) swap(Vector3Int start, Vector3Int end)
        {
            if (start.x > end.x)
            {
                var tmp = end;
                end = start;
                start = tmp;
            }
            return (start, end);
        }

        protected override (Vector3Int, Vector3Int) strip(Vector3Int start, Vector3Int end)
        {
            // Moves each end one column inward, so the endpoint cells themselves are never laid; x
            // 3 and 12 become 4 and 11.
            start.x += 1;
            end.x -= 1;
            return (start, end);
        }

        /// <summary>
        /// 直線通路を作成する.
        /// 
        /// 検査済みを前提とする.
        /// </summary>
        protected override Rect mappingStartToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
        {
            // Runs shorter than the width are rejected; width 3 with x 4..6 gives 2 < 3 and fails.
            if (end.x - start.x < width)
            {
                Logger.LogError($"短すぎる直線通路: {start} to {end}.");
                return default;
            };

            // Fills columns start.x..end.x inclusive and rows start.z..start.z+width-1, so the
            // strip grows toward +z from start.
            for (int x = start.x; x <= end.x; ++x)
            {
                for (int y = 0; y < width; ++y)
                {
                    var z = start.z + y;
                    if (!setFloor(x, z))
                    {
                        return default;
                    }
                }
            }

            return new Rect
            {
                Position = start,
                Size = new Vector2Int(end.x - start.x + 1, width),
            };
        }

        /// <summary>
        /// Start からクランクまでの通路を作成する.
        /// 
        /// 検査済みを前提とする.
        /// </summary>
        protected override Rect mappingStartToCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
        {
            // Stops width/2 past the midpoint so the leg reaches into the crank's columns; for x 4
            // to 11 with width 3, crank is 8, columns 4..7 are filled and the size is 4 by 3.
            var crank = calCrank(start, end) + width / 2;
            for (int x = start.x; x < crank; ++x)
            {
                for (int y = 0; y < width; ++y)
                {
                    var z = start.z + y;
                    if (!setFloor(x, z))
                    {
                        return default;
                    }
                }
            }
            return new Rect
            {
                Position = start,
                Size = new Vector2Int(crank - start.x, width),
            };
        }

        /// <summary>
        /// クランクから End までの通路を作成する.
        /// 
        /// 検査済みを前提とする.
        /// </summary>
        protected override Rect mappingCrankToEnd(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
        {
            // Starts width/2 before the midpoint on end's rows; in the same example it fills
            // columns 6..11, giving size 6 by 3 at x 6.
            var crank = calCrank(start, end) - width / 2;
            for (int x = crank; x <= end.x; ++x)
            {
                for (int y = 0; y < width; ++y)
                {
                    var z = end.z + y;
                    var validation = !mapped.Any(v => v.Contains(new Vector2Int(x, z)));
                    if (!setFloor(x, z))
                    {
                        return default;
                    }
                }
            }
            return new Rect
            {
                Position = new Vector3Int(crank, 0, end.z),
                Size = new Vector2Int(end.x - crank + 1, width),
            };
        }

        /// <summary>
        /// Start と End の間の直線通路まで作る.
        /// 
        /// 検査済みを前提とする.
        /// </summary>
        protected override Rect mappingCrank(GridData<int> stage, Vector3Int start, Vector3Int end, int width, IEnumerable<Rect> mapped)
        {
            // Crank columns run from crank - width/2 for width columns, here 6..8, overlapping
            // both legs.
            var crank = calCrank(start, end);
            // 可視化のため基準となる位置を Start にしている
            if (start.z > end.z)
            {
                var tmp = start;
                start = end;
                end = tmp;
            }
            // Rows run from the lower z to the higher z plus width - 1 so the crank spans both
            // legs fully; z 2 and 10 with width 3 gives rows 2..12 and size 3 by 11.
            for (int z = start.z; z < end.z + width; ++z)
            {
                for (int w = 0; w < width; ++w)
                {
                    var x = crank - width / 2 + w;
                    // Cells inside an already mapped leg may be overwritten, while every other
                    // cell must still be empty (0) for setFloor to accept it.
                    var validation = !mapped.Any(v => v.Contains(new Vector2Int(x, z)));
                    if (!setFloor(x, z, validation))
                    {
                        return default;
                    }
                }
            }
            return new Rect
            {
                Position = new Vector3Int(crank - width / 2, 0, start.z),
                Size = new Vector2Int(width, end.z - start.z + width),
            };
        }

    }
}
