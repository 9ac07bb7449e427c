/*
 * Builds two-way Next links between an area and the areas it references, with one linker class for
 * each kind of placement. The diagonal linker joins a diagonal neighbour through one of two pairs
 * of straight exits. The straight linker joins areas offset along exactly one of x and z. The
 * vertical linker joins stacked areas through a randomly drawn compass exit that is free on both
 * sides. Each link is added to both areas' Next lists, so later calls see those exits as taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled.MetaMap {
    public class AreaLinkerForDiagonal : IAreaLinker {
        public bool CalcNext(IArea from) {
            // Only diagonal references with a loaded Tmx are linked. Those flanked by more
            // straight neighbours of from go first, so they claim exits before the rest; for a
            // NorthWest target, these are the neighbours lying North or West.
            foreach (var to in from.References.Cast<IArea>().Where(v => v.Tmx != null && from.Dir(v).IsDiagonal()).OrderByDescending(v => from.References.Cast<IArea>().Count(nx => {
                var dir = from.Dir(v);
                switch (dir) {
                    case Direction.NorthWest: return from.Dir(nx) is Direction.North or Direction.West;
                    case Direction.NorthEast: return from.Dir(nx) is Direction.North or Direction.East;
                    case Direction.SouthWest: return from.Dir(nx) is Direction.South or Direction.West;
                    case Direction.SouthEast: return from.Dir(nx) is Direction.South or Direction.East;
                    default: return false;
                }
            }))) {
                Direction dirA, dirB;
                var floorDiff = Math.Abs(from.Position.y - to.Position.y);

                // Two candidate pairs, [0,1] and [2,3], each give from's exit and to's entry. For
                // a NorthWest target, either from leaves West and to is entered from South, or
                // from leaves North and to is entered from East.
                Direction[] usedDirs = from.Dir(to) switch {
                    Direction.NorthWest => new[] {Direction.West, Direction.South, Direction.North, Direction.East},
                    Direction.NorthEast => new[] {Direction.East, Direction.South, Direction.North, Direction.West},
                    Direction.SouthWest => new[] {Direction.West, Direction.North, Direction.South, Direction.East},
                    Direction.SouthEast => new[] {Direction.East, Direction.North, Direction.South, Direction.West},
                    _ => throw new Exception(Game.Marker.D($"不正な方角: {from.Dir(to)}").Text)
                };
                // Half the time the second pair is tried first.
                if (Randomizer.RandomProb(50)) {
                    (usedDirs[0], usedDirs[2]) = (usedDirs[2], usedDirs[0]);
                    (usedDirs[1], usedDirs[3]) = (usedDirs[3], usedDirs[1]);
                }

                dirA = dirB = Direction.None;
                // An exit counts as taken by any Next in that direction, except a ladder link
                // whose Hierarchy differs from floorDiff. On success the pair is written into dirA
                // and dirB, so after the || below they hold whichever pair passed first.
                bool connectable(Direction a, Direction b) {
                    var dirsA = from.Next.Count(v => v.Dir.Equals(a) && (!(v.To is Ladder) || v.Hierarchy.Equals(floorDiff)));
                    var dirsB = to.Next.Count(v => v.Dir.Equals(b) && (!(v.To is Ladder) || v.Hierarchy.Equals(floorDiff)));
                    var bothFree = dirsA == 0 && dirsB == 0;
                    if (bothFree) {
                        dirA = a;
                        dirB = b;
                    }
                    return bothFree;
                }

                if (connectable(usedDirs[0], usedDirs[1]) || connectable(usedDirs[2], usedDirs[3])) {
                    from.Next.Add(new Next(from, to, dirA));
                    to.Next.Add(new Next(to, from, dirB));
                }
                else {
                    Logger.LogError(Game.Marker.D($"{from.Position}, と {to.Position} を接続できません.\n候補となる接続ポイントが占有されています.").Text);
                    // The call stops at the first area that cannot be linked; links added earlier
                    // in this call stay.
                    return false;
                }
            }

            return true;
        }
    }

    public class AreaLinkerForStraight : IAreaLinker {
        public bool CalcNext(IArea from) {
            foreach (var area in from.References.Cast<IArea>().Where(v => v.Tmx != null)) {
                var vec = area.Position - from.Position;
                // True when exactly one of the x and z offsets is zero, with y ignored: an offset
                // of (0, 0, 3) links, while (2, 0, 3) and (0, 1, 0) do not.
                if (vec.x == 0 != (vec.z == 0)) {
                    // Straight links carry Direction.None rather than a compass exit.
                    from.Next.Add(new Next(from, area, Direction.None));
                    area.Next.Add(new Next(area, from, Direction.None));
                }
            }

            return true;
        }
    }

    public class AreaLinkerForVertical : IAreaLinker {
        public bool CalcNext(IArea from) {
            var mainDirsList = new List<Direction> {
                Direction.North,
                Direction.South,
                Direction.East,
                Direction.West
            };
            
            foreach (var area in from.References.Cast<IArea>().Where(v => v.Tmx != null)) {
                var vec = area.Position - from.Position;
                // Only areas in the same x, z column, whatever their y, are linked here.
                if (vec.x != 0 || vec.z != 0) {
                    continue;
                }

                // 「はしご」はStraightな方角しか使わない前提
                var lotteryBox = new LotteryBox<Direction>(mainDirsList);
                // A fresh box for each area draws directions until one is unused in both from.Next
                // and area.Next, and that exit is then recorded on both sides.
                while (true) {
                    var dir = lotteryBox.Pick();
                    if ((from.Next.Count(v => v.Dir.Equals(dir)) == 0) && (area.Next.Count(v => v.Dir.Equals(dir)) == 0)) {
                        Logger.Log(Game.Marker.D($"({from.Position}, {from.Tmx.FileName}), " +
                                                 $"({area.Position}, {area.Tmx.FileName}), の垂直接続に {dir} を使用.").Text, "DungeonGenerator");
                        from.Next.Add(new Next(from, area, dir));
                        area.Next.Add(new Next(area, from, dir));

                        // Returning here ends the call after the first stacked area is linked.
                        return true;
                    }

                    // A pick of Direction.None is treated as no shared free exit being left.
                    if (dir == Direction.None) {
                        throw new Exception(Game.Marker.D($"({from.Position}, {from.Tmx.FileName}), " +
                                                          $"({area.Position}, {area.Tmx.FileName}), が共通して未使用の接続方向がない.").Text);
                    }
                }
            }

            return true;
        }
    }
}
