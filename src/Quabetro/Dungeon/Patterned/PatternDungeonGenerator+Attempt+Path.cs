/*
 * Holds one corridor path as a mutable record: its direction, its from and to grid points, and its
 * width.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;
using Logger = Quabetro.Dungeon.Logger;

namespace Quabetro.Dungeon.Patterned
{
    public partial class PatternDungeonGenerator
    {
        public record Path : IResetable
        {
            public Direction Dir { get; set; }
            public Vector3Int From { get; set; } = Vector3Int.zero;
            public Vector3Int To { get; set; } = Vector3Int.zero;

            public int Width { get; set; } = 0;

            /// <summary>
            /// Returns From, To and Width to their zero values and Dir to Direction.None.
            /// </summary>
            public void Reset()
            {
                Dir = Direction.None;
                From = Vector3Int.zero;
                To = Vector3Int.zero;
                Width = 0;
            }
        }
    }
}
