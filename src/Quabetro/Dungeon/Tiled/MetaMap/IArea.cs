/*
 * Defines the shared behaviour of map sections on the meta map as default interface members, so
 * implementing classes mostly hold state. Activate runs the in-section lottery: it switches on the
 * direction layers listed in AvailableConnections, draws one weighted lot per SectionLots entry
 * into ActiveSections, and then fixes the Tmx connections, and FoodCount reads that result. The
 * query members sort Next by each target's relative Position into straight, vertical and diagonal
 * links. CalcCorridorLength, FreeSpace and CalcConnectOffset compare this area with its neighbours
 * to size corridors and place the section, using x and z on the plane and y for height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;
using Logger = Quabetro.Dungeon.Logger;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// 区画のインタフェースです.
    /// </summary>
    public interface IArea : IMetaMapObject, IConnection, IValidatable
    {
        /// <summary>
        /// 予約済みの区画ファイル名を取得します.
        /// </summary>
        public static readonly List<string> ReservedNames = new List<string>() {"Stairs", "Start"};

        /// <summary>
        /// 区画のファイル名を取得または設定します.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// 区画の Tiled Map を取得または設定します.
        /// </summary>
        Tmx Tmx { get; set; }

        /// <summary>
        /// 区画の抽選を取得または設定します.
        /// </summary>
        List<Master.SectionLots> SectionLots { get; set; }

        /// <summary>
        /// 抽選された区画のリストを取得します.
        /// </summary>
        List<Master.SectionLot> ActiveSections { get; }

        /// <summary>
        /// 接続先の区画の情報を取得します.
        /// </summary>
        List<Next> Next { get; }

        /// <summary>
        /// 隣の抽選情報を取得します.
        /// </summary>
        Dictionary<Direction, List<int>> AvailableConnections { get; }
        
        /// <summary>
        /// 高さ取得または設定します.
        /// </summary>
        public int Height { get; set; }

        /// <inheritdoc cref="IMetaMapObject.Size"/>
        Vector3Int IMetaMapObject.Size => Tmx == null
            ? Vector3Int.zero
            : new Vector3Int(Tmx.Size.x, 0, Tmx.Size.y);

        /// <summary>
        /// 接続先の全ての区画と接続が開いているかを取得します.
        /// </summary>
        public bool IsCoonnectedAll => Next
            .All(v =>
            {
                // Each Next entry is checked on the target's side; All returns true for an empty
                // Next and stops at the first closed connection.
                IArea to = v.To;
                Vector3Int d = to.Position - this.Position;
                // The tests run straight, then diagonal, then vertical, so the first matching kind
                // of offset decides which connection of the target is read.
                if (d.IsStraight())
                {
                    // A straight neighbour faces back, so its connection is looked up in the
                    // reverse of v.Dir at the hierarchy stored on the link.
                    return to.Tmx.GetConnection(Tiled.Util.Reverse(v.Dir), v.Hierarchy).IsOpen;
                }
                else if (d.IsDiagonal())
                {
                    // A diagonal link reads the target connection chosen by CalcDiagonal from the
                    // link direction and the x/z offset, again at the stored hierarchy.
                    return to.Tmx.GetConnection(Dungeon.Util.CalcDiagonal(v.Dir, d.ToVector2Int()), v.Hierarchy)
                        .IsOpen;
                }
                else if (d.IsVertical())
                {
                    // A vertical link reads the target connection in v.Dir itself at hierarchy 0,
                    // not at the stored hierarchy.
                    return to.Tmx.GetConnection(v.Dir, 0).IsOpen;
                }
                else
                {
                    // Any other offset ends the whole check with an exception.
                    throw new Exception(Game.Marker.D("接続方向がおかしいです.").Text);
                }
            });

        /// <summary>
        /// 食料の数を求めます.
        /// </summary>
        public float FoodCount =>
            Game.G.AreaSets.FirstOrDefault(v => v.FileName == FileName).Food +
            ActiveSections.Select(v => v.Food).Sum() +
            Tmx.GetObjects<Situation>().Where(v => v.Tmx != null && v.IsFoodBank).Count();

        /// <summary>
        /// 区画内抽選します.
        /// </summary>
        public void Activate()
        {
            Logger.Log($"[{FileName}] 方角レイヤーの有効化");

            // Direction layers are switched on first, before any section lot is applied, and
            // FixConnections runs only after both steps.
            targetActivate(Direction.North);
            targetActivate(Direction.East);
            targetActivate(Direction.South);
            targetActivate(Direction.West);

            Logger.Log($"[{FileName}] 区画内抽選");
            // SectionLots must be set and Tmx loaded; each entry yields one pick. ActiveSections
            // is appended to and not cleared here, so a second call records the lots again.
            foreach (var stlot in SectionLots)
            {
                var box = new WeightedLotteryBox<Master.SectionLot>(stlot.SectionLot.Select(v => (v, v.Weight)));
                var picked = box.Pick();

                Logger.Log($"[{FileName}] 有効化: {picked.Name}");
                // A null lot name is passed as an empty string.
                Tmx.Activate(picked.Name ?? "", -1, true);
                // The picked lot is kept so that FoodCount can add its Food.
                ActiveSections.Add(picked);
            }

            Tmx.FixConnections();
        }

        /// <summary>
        /// 指定された方角のデータを有効化します.
        /// </summary>
        /// <param name="dir">方角.</param>
        private void targetActivate(Direction dir)
        {
            // A dictionary holds at most one entry per key, so this walks only the index list
            // stored for dir; a missing key activates nothing.
            foreach (int k in AvailableConnections
                .Where(v => v.Key.Equals(dir))
                .SelectMany(v => v.Value))
            {
                // Each index is scaled by HierarchyCount, e.g. index 2 with HierarchyCount 3
                // activates 6 in that direction.
                Tmx.Activate(dir, k * Tmx.HierarchyCount);
            }
        }
        
        /// <summary>
        /// Returns links to neighbours with a loaded Tmx that are neither on the same x/z column
        /// nor diagonal; the query is lazy and reads Next again on each enumeration.
        /// </summary>
        public IEnumerable<Next> StraightNexts()
        {
            return Next.Where(v =>
            {
                var to = v.To;

                if (to.Tmx == null)
                {
                    return false;
                }
                else if (Position.x.Equals(to.Position.x) && Position.z.Equals(to.Position.z))
                {
                    // Same x and z means the target lies above or below, which VerticalNexts
                    // covers.
                    return false;
                }
                else if ((Position - to.Position).IsDiagonal())
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Matches targets sharing this area's x and z; unlike StraightNexts, a target without a
        /// Tmx is kept.
        /// </summary>
        public IEnumerable<Next> VerticalNexts()
        {
            return Next.Where(v =>
            {
                var to = v.To;
                return to.Position.x.Equals(Position.x) && to.Position.z.Equals(Position.z);
            });
        }

        /// <summary>
        /// Searches the given areas, not Next, for others on the same x/z column, leaving out this
        /// area itself.
        /// </summary>
        public IEnumerable<IArea> FindVerticals(IEnumerable<IArea> areas)
        {
            var target = areas
                .Where(v => !v.Equals(this) &&
                            v.Position.x.Equals(Position.x) && v.Position.z.Equals(Position.z));
            // The log enumerates the query once, and the returned query runs again for each caller
            // that enumerates it.
            Logger.Log(
                $"{this.Position} の上下にある区画: " +
                $"{target.Select(v => v.Position).ToText(",")}",
                nameof(Dungeon.DungeonGenerator));
            return target;
        }

        /// <summary>
        /// Targets here are not filtered by whether their Tmx is loaded.
        /// </summary>
        public IEnumerable<Next> DiagonalNexts()
        {
            return Next.Where(v => (Position - v.To.Position).IsDiagonal());
        }

        /// <summary>
        /// Uses the plain corridor length when both areas share y and the facing connections at
        /// index 0 have the same Hierarchy, otherwise the stair variant; both areas need a loaded
        /// Tmx.
        /// </summary>
        public int CalcCorridorLength(IArea to)
        {
            // The direction comes from the x/z offset only.
            var d = Util.ToDirection((to.Position - Position).ToVector2Int());
            return (Position.y.Equals(to.Position.y) &&
                    this.Tmx.GetConnection(d, 0).Hierarchy.Equals(to.Tmx.GetConnection(Tiled.Util.Reverse(d), 0).Hierarchy))
                ? MetaData.CalcCorridorLength()
                : MetaData.CalcCorridorWithStairLength();
        }

        /// <summary>
        /// Collects directions from two separate checks: whether the square one step in dir is
        /// free, and whether a side along axis at the same height is empty. The second check can
        /// add a direction other than dir.
        /// </summary>
        public IEnumerable<Direction> FreeSpace(IEnumerable<IArea> areas, AxisTypes axis, Direction dir)
        {
            var list = new List<Direction>();

            // 周囲に配置済みの区画が存在しない場合に方向を追加
            var self = this.Position;
            // Only the four main directions are tested; any other dir adds nothing in this step.
            switch (dir)
            {
                case Direction.North:
                    // North is -z, as Dir treats it.
                    self.z -= 1;
                    var target = areas.FirstOrDefault(v => v.Position == self);
                    // A neighbour whose Tmx sits at the zero position is treated as not placed,
                    // the same test CalcConnectOffset uses; each area found here must have a Tmx.
                    if (target == null || target.Tmx.Position.IsZero())
                    {
                        list.Add(Direction.North);
                    }

                    break;
                case Direction.South:
                    self.z += 1;
                    target = areas.FirstOrDefault(v => v.Position == self);
                    if (target == null || target.Tmx.Position.IsZero())
                    {
                        list.Add(Direction.South);
                    }

                    break;
                case Direction.East:
                    self.x += 1;
                    target = areas.FirstOrDefault(v => v.Position == self);
                    if (target == null || target.Tmx.Position.IsZero())
                    {
                        list.Add(Direction.East);
                    }

                    break;
                case Direction.West:
                    self.x -= 1;
                    target = areas.FirstOrDefault(v => v.Position == self);
                    if (target == null || target.Tmx.Position.IsZero())
                    {
                        list.Add(Direction.West);
                    }

                    break;
            }
            
            switch (axis)
            {
                case AxisTypes.Horizontal:
                    // This check looks along x in the same y and z row and considers only whether
                    // an area exists there, not its Tmx.
                    var horizon = areas.Where(v => !v.Equals(this) && v.Position.y == this.Position.y && v.Position.z == this.Position.z);
                    // West takes priority: East is added only when x-1 is taken and x+1 is not.
                    // With this area at x=3 and another only at x=2, the result gains East.
                    if (horizon.FirstOrDefault(v => v.Position.x == this.Position.x - 1) == null)
                    {
                        list.Add(Direction.West);
                    }
                    else if (horizon.FirstOrDefault(v => v.Position.x == this.Position.x + 1) == null)
                    {
                        list.Add(Direction.East);
                    }

                    break;
                case AxisTypes.Vertical:
                    // This check looks along z in the same y and x column.
                    var vertical = areas.Where(v => !v.Equals(this) && v.Position.y == this.Position.y && v.Position.x == this.Position.x);
                    // Here north is z-1, as in the first step. The list may hold the same
                    // direction twice.
                    if (vertical.FirstOrDefault(v => v.Position.z == this.Position.z - 1) == null)
                    {
                        list.Add(Direction.North);
                    }
                    else if (vertical.FirstOrDefault(v => v.Position.z == this.Position.z + 1) == null)
                    {
                        list.Add(Direction.South);
                    }

                    break;
            }

            return list;
        }

        /// <summary>
        /// Plain areas pass without any checks.
        /// </summary>
        bool IValidatable.Validate(IValidatable.Reference reference)
        {
            return true;
        }

        /// <summary>
        /// Returns zero unless a neighbour of this area is already placed on a side square to the
        /// direction of from; then the offset aligns this area's connection with that placed
        /// neighbour, allowing CorridorMax of corridor between them.
        /// </summary>
        public Vector2Int CalcConnectOffset(IArea from)
        {
            // Neighbours other than from whose Tmx has a non-zero position count as already
            // placed.
            var nexts = Next.Where(v => v.To != from && !v.To.Tmx.Position.IsZero());
            if (nexts.Count() > 0)
            {
                Logger.Log($"{Position} の接続先のうち、配置済みの区画\n{nexts.ToText("\n")}", nameof(Cubic.Stage.PlaceArea));
                var dir = Dir(from);
                // from must be in Next for this lookup. offset is from's connection position on
                // the side facing this area minus this area's fixed connection point toward from
                // at index 0.
                var offset = Next.FirstOrDefault(v => v.To == from).To.Tmx.GetConnectionPosition(Tiled.Util.Reverse(dir))
                    .ToVector2Int() - Tmx.GetConnection(dir, 0).FixedPoisition.ToVector2Int();
                if (dir == Direction.North || dir == Direction.South)
                {
                    // With no placed east or west neighbour there is nothing to align with, and
                    // the offset stays zero.
                    var placed = nexts.FirstOrDefault(v => v.Dir == Direction.East || v.Dir == Direction.West);
                    if (placed == null) return Vector2Int.zero;
                    // Placed position (10,4), offset (3,1) and CorridorMax 5 give x = 10 - 3 + 5 =
                    // 12, so the result is (12,0).
                    var x = (placedConnectionPosition(placed) -
                             offset + new Vector2Int(MetaData.CorridorMax, 0)).x;
                    return new Vector2Int(x, 0);
                }
                else if (dir == Direction.East || dir == Direction.West)
                {
                    // The east/west case mirrors the north/south one on y, using a placed north or
                    // south neighbour.
                    var placed = nexts.FirstOrDefault(v => v.Dir == Direction.North || v.Dir == Direction.South);
                    if (placed == null) return Vector2Int.zero;
                    var y = (placedConnectionPosition(placed) - offset + new Vector2Int(0, MetaData.CorridorMax)).y;
                    return new Vector2Int(0, y);
                }
                else
                {
                    // A diagonal or None direction from Dir ends here with an exception.
                    throw new Exception(Game.Marker.D($"想定外の方角:{dir}").Text);
                }
            }

            return Vector2Int.zero;
        }

        /// <summary>
        /// Reads the placed neighbour's connection position on its side facing back toward this
        /// area, reduced to 2D, and logs it.
        /// </summary>
        private static Vector2Int placedConnectionPosition(Next futureConnection)
        {
            var dir = Tiled.Util.Reverse(futureConnection.Dir);
            var result = futureConnection.To.Tmx.GetConnectionPosition(dir).ToVector2Int();
            Logger.Log($"{dir} に配置済みの区画あり: {result}", nameof(Cubic.Stage.PlaceArea));
            return result;
        }
    }
}
