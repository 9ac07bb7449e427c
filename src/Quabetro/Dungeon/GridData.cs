/*
 * Stores a Width-by-Depth grid of T in one flat row-major array, where a cell counts as empty when
 * it equals empty_ (default(T) unless a subclass overrides it). Create must run, directly or
 * through the two-argument constructor, before Set or Clear touch the array; Get and the
 * IsValidPosition checks only read Width and Depth. Writes go through Set, which checks bounds
 * first, while Get returns empty_ for out-of-range cells instead of failing. Dump and DumpToFile
 * print the grid row by row for debugging.
 */
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// グリッド状に配置されたデータ
    /// </summary>
    public class GridData<T> : IReadOnlyGridData<T> where T : System.IEquatable<T>
    {
        public int Width { get; private set; }
        public int Depth { get; private set; }

        public T[] Data => data_;

        /// <summary>
        /// True when no array exists yet or when no cell passes isValid; with the default isValid
        /// and T = int, a grid of all zeros counts as empty.
        /// </summary>
        public bool IsEmpty => data_ == null || !data_.Any(v => isValid(v));

        protected virtual bool isValid(T v) => !v.Equals(default(T));

        /// <summary>
        /// Value that Clear writes, Get returns outside the grid, and DumpToFile prints as blanks.
        /// </summary>
        protected virtual T empty_ => default(T);

        protected T[] data_ = null;

        public GridData()
        {
        }

        public GridData(int width, int depth)
        {
            Create(width, depth);
        }

        public void Create(int width, int depth)
        {
            Width = width;
            Depth = depth;
            // Allocates a fresh array of width*depth cells holding default(T) and drops any
            // previous contents; a width of 4 and a depth of 3 give 12 cells.
            data_ = new T[width * depth];
        }

        public virtual void Clear()
        {
            for (var j = 0; j < Depth; j++)
            {
                for (var i = 0; i < Width; i++)
                {
                    // Clears through Set, so each write passes the same bounds check, and cells
                    // are reset to empty_ rather than default(T).
                    Set(i, j, empty_);
                }
            }
        }

        public T Get(int x, int z)
        {
            if (x < 0 || x >= Width) return empty_;
            if (z < 0 || z >= Depth) return empty_;
            // Row-major index: with Width 4, cell (1, 2) is at 2*4+1 = 9.
            return data_[z * Width + x];
        }

        /// <summary>
        /// In this overload, an out-of-range position writes an error to the Unity log unless
        /// ignoreError is set, then returns false.
        /// </summary>
        public bool IsValidPosition(int x, int z, bool ignoreError = false)
        {
            if (x < 0 || x >= Width)
            {
                if (!ignoreError) Debug.LogError($"invalid positon X, {x}, {z}\n{nameof(Width)}: {Width}, {nameof(Depth)}: {Depth}");
                return false;
            }

            if (z < 0 || z >= Depth)
            {
                if (!ignoreError) Debug.LogError($"invalid positon Z, {x}, {z}\n{nameof(Width)}: {Width}, {nameof(Depth)}: {Depth}");
                return false;
            }

            return true;
        }

        public bool IsValidPosition(Vector2Int position, bool ignoreError = false)
        {
            if (position.x < 0 || position.x >= Width)
            {
                if (!ignoreError)
                {
                    // Unlike the int overload, this one throws when ignoreError is false, so it
                    // returns false only when ignoreError is set.
                    throw new System.Exception($"invalid positon X, {position}\n{nameof(Width)}: {Width}, {nameof(Depth)}: {Depth}");
                }
                return false;
            }

            if (position.y < 0 || position.y >= Depth)
            {
                if (!ignoreError)
                {
                    throw new System.Exception($"invalid positon Z, {position}\n{nameof(Width)}: {Width}, {nameof(Depth)}: {Depth}");
                }
                return false;
            }

            return true;
        }

        public bool Set(int x, int z, T val, bool ignoreError = false)
        {
            // Out-of-range writes are rejected before indexing and return false.
            if (!IsValidPosition(x, z, ignoreError)) return false;

            data_[z * Width + x] = val;
            return true;
        }

        /// <summary>
        /// After each pair is ordered, fills the half-open rectangle x1 &lt;= x &lt; x2, y1 &lt;= y
        /// &lt; y2 and returns every visited position; (3, 1, 0, 2) covers x 1..2 and y 0..1, which
        /// is four cells.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Vector2Int> Set(int x1, int x2, int y1, int y2, T val)
        {
            if (x1 > x2) (x1, x2) = (x2, x1);
            if (y1 > y2) (y1, y2) = (y2, y1);
            var result = new System.Collections.Generic.List<Vector2Int>();
            for (var j = y1; j < y2; j++)
            {
                for (var i = x1; i < x2; i++)
                {
                    Set(i, j, val);
                    result.Add(new Vector2Int(i, j));
                }
            }
            return result;
        }

        public void Dump()
        {
            Logger.Log("(w,h)=(" + Width + "," + Depth + ")");
            for (var j = 0; j < Depth; j++)
            {
                var line = string.Empty;
                for (var i = 0; i < Width; i++)
                {
                    line += $"{Get(i, j)},";
                }
                Logger.Log($"line {j}: {line}");
            }
        }

        /// <summary>
        /// debug
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void DumpToFile(string fileName, RectInt range = default)
        {
            // Overwrites fileName and writes one line per grid row that falls inside range.
            var sw = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8); //true=追記 false=上書き
            for (var j = 0; j < Depth; j++)
            {
                // Only rows with range.y <= j <= range.height and columns with range.x <= i <=
                // range.width are written, so width and height act here as inclusive end
                // coordinates.
                if (j < range.y || j > range.height) continue;
                var line = string.Empty;
                for (var i = 0; i < Width; i++)
                {
                    if (i < range.x || i > range.width) continue;
                    var c = Get(i, j);
                    // Empty cells print as three spaces. Other values are left-padded with zeros
                    // to three characters, so 7 prints as "007,", and longer strings print in
                    // full.
                    if (c.Equals(empty_))
                    {
                        line += "   ,";
                        continue;
                    }
                    line += $"{c.ToString().PadLeft(3, '0')},";
                }
                sw.WriteLine(line);
            }
            sw.Close();
        }
    }
}
