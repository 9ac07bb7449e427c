using System;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// A link from one area to a neighbour, through the connection point facing Dir. A link made without a
    /// direction (Direction.None) faces the neighbour; Hierarchy is the difference in height level.
    /// </summary>
    public class Next
    {
        public Next(IArea from, IArea to, Direction dir)
        {
            From = from;
            To = to;
            Dir = dir == Direction.None ? from.Dir(to) : dir;
            Hierarchy = Math.Abs(from.Position.y - to.Position.y);
        }

        public IArea From { get; }
        public IArea To { get; }
        public Direction Dir { get; }
        public int Hierarchy { get; }

        public override string ToString() => $"{From.Position} -{Dir}({Hierarchy})-> {To.Position}";
    }
}
