/*
 * Read-only 2D grid of equatable cells, read by x across Width and by z across Depth.
 */
using System;

namespace Quabetro.Dungeon
{
    public interface IReadOnlyGridData<T> where T : IEquatable<T>
    {
        int Width { get; }

        int Depth { get; }

        T Get(int x, int z);
    }
}
