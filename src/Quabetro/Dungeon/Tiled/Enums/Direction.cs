/*
 * Flags for the eight compass directions, one bit each, so combinations such as North | East form
 * valid values and None is zero.
 */
using System;

namespace Quabetro.Dungeon.Tiled.Enums
{
    [Flags]
    public enum Direction
    {
        None = 0,
        North = 1 << 0,
        South = 1 << 1,
        East = 1 << 2,
        West = 1 << 3,
        NorthEast = 1 << 4,
        NorthWest = 1 << 5,
        SouthEast = 1 << 6,
        SouthWest = 1 << 7
    }
}
