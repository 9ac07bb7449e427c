/*
 * Lays out a dungeon stage as numbered areas in a WidthCount × HeightCount grid, each backed by a
 * Tmx template whose cells are stamped onto this Layer. Create sizes the layer from the largest
 * template frames and corridor lengths. PlaceFixedAreas repeats doPlace, which places the first
 * area and then follows the master corridors outward, until every numbered area fits.
 * PlaceAdditionalAreas inserts extra area-0 templates off free connection points, and the two
 * Connect overloads map corridor cells between areas. All placement steps share the layer cells:
 * Mapping writes area codes, IsVoid treats only zero cells as free, and doPlace sets the IsLoser
 * marks that Connect(fixedAreas, masterData) reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;
using Game;
using UnityEngine;
using DirectionFlag = Quabetro.Dungeon.Tiled.Enums.Direction;
using Placed = System.ValueTuple<int, int>;
using Cysharp.Threading.Tasks;
using System.Threading;
using UniRx;
using Quabetro.Dungeon.Tiled;
using static Quabetro.Dungeon.Patterned.PatternDungeonGenerator;

using static UnityEngine.Vector3Int;

namespace Quabetro.Dungeon.Patterned
{
    /// <summary>
    /// Area numbers run from 1 to AreaCount in row-major order, so with WidthCount 3 area 4 starts
    /// the second row.
    /// </summary>
    public class Stage : Layer
    {
        /// <summary>
        /// Number of area columns and rows, copied from MapStage.AreaCount[0] and [1] in Create.
        /// </summary>
        public int WidthCount;
        public int HeightCount;

        /// <summary>
        /// Largest valid area number; GetAreaNo rejects anything outside 1..AreaCount.
        /// </summary>
        public int AreaCount { get => WidthCount * HeightCount; }

        /// <summary>
        /// Widest and deepest template frame among every area the stage can draw, set once in
        /// Create and used for the layer size and the first area's offset.
        /// </summary>
        protected Vector2Int maxAreaSize_ { get; set; }
        /// <summary>
        /// Largest value in any corridor's Length list.
        /// </summary>
        protected int maxCorridorLength_ { get; set; }
        /// <summary>
        /// Collects every distinct area id referenced by the area lots, resolves each to its
        /// MapArea Tmx names, and awaits TmxPool.GetFrame for each name so that only frame sizes
        /// are read.
        /// </summary>
        static async UniTask<FloorMeta[]> getFrame(CancellationToken token, MapStage masterData)
        {
            var meta = await masterData.AreaGroups
                .SelectMany(v => v.AreaLots.SelectMany(a => a.Area))
                .Distinct()
                .SelectMany(v => G.FindMapAreaByAreaId(v).Select(a => a.Tmx))
                .Select(v => TmxPool.GetFrame(token, v))
            ;

            return meta.ToArray();
        }
        /// <summary>
        /// Two-step construction: the static factory measures all candidate templates, and only
        /// then calls the inherited Create(width, depth) to allocate the cell grid.
        /// </summary>
        public static async UniTask<Stage> Create(CancellationToken token, MapStage masterData)
        {
            var meta = await getFrame(token, masterData);

            // Width and height are maximised independently, so the result can be larger than any
            // single template.
            var maxAreaSize = new Vector2Int(
                meta.Max(v => v.Width),
                meta.Max(v => v.Height)
            );

            var maxCorridorLength = masterData.Corridors.SelectMany(v => v.Length).Max();

            var self = new Stage() {
                WidthCount = masterData.AreaCount[0],
                HeightCount = masterData.AreaCount[1],
                maxAreaSize_ = maxAreaSize,
                maxCorridorLength_ = maxCorridorLength
            };
            // Each axis reserves one max-area slot plus one max-corridor slot per grid cell, with
            // two extra slots for margins. Example: frame width 20, WidthCount 3,
            // MaxCorridorLength 10 gives 20·5 + 10·5 = 150 cells.
            var width = self.maxAreaSize_.x * (self.WidthCount + 2) + masterData.MaxCorridorLength * ((self.WidthCount + 2));
            var depth = self.maxAreaSize_.y * (self.HeightCount + 2) + masterData.MaxCorridorLength * ((self.HeightCount + 2));
            self.Create(width, depth);

            return self;
        }
        /// <summary>
        /// Returns the grid neighbour of area `from` in `dir`, or 0 when `from` sits on that edge
        /// of the grid.
        /// </summary>
        public int GetAreaNo(int from, DirectionFlag dir)
        {
            if(! from.IsRange(1, AreaCount)) throw new Exception($"不正な区画番号: {from}.".D().Text);
            // Example with WidthCount 3 and AreaCount 9: North of 5 is 2, North of 2 is 0, West of
            // 4 is 0 because (4−1) % 3 == 0, and East of 6 is 0 because 6 % 3 == 0.
            return dir switch {
                // 上にエリアがあるか
                DirectionFlag.North => from <= WidthCount ? 0 : from - WidthCount,
                // 下にエリアがあるか
                DirectionFlag.South => from > AreaCount - WidthCount ? 0 : from + WidthCount,
                // 左にエリアがあるか
                DirectionFlag.West => (from - 1) % WidthCount == 0 ? 0 : from - 1,
                // 右にエリアがあるか
                DirectionFlag.East => from % WidthCount == 0 ? 0 : from + 1,
                _ => throw new Exception($"未定義の方向: {dir}.".D().Text)
            };
        }
        /// <summary>
        /// Gives the direction from one area number to another using only their grid rows and
        /// columns; adjacency is not checked.
        /// </summary>
        public DirectionFlag CalcDirection(int from, int to)
        {
            if(from == to) throw new Exception($"同じ値はダメ: {from}".D().Text);
            if(from > AreaCount) throw new Exception($"不正な区画番号: {from}".D().Text);
            if(to > AreaCount) throw new Exception($"不正な区画番号: {to}".D().Text);
            // Zero-based column and row. Example with WidthCount 3: area 5 is (1, 1).
            var from_ = new Vector2Int {
                x = (from - 1) % WidthCount,
                y = (from - 1) / WidthCount
            };
            var to_ = new Vector2Int {
                x = (to - 1) % WidthCount,
                y = (to - 1) / WidthCount
            };

            // Same row compares columns; otherwise only the rows decide. With WidthCount 3, 3→4 is
            // South even though the columns differ, and 5→2 is North.
            return from_.y == to_.y ? from_.x < to_.x ? DirectionFlag.East : DirectionFlag.West
                : from_.y < to_.y ? DirectionFlag.South : DirectionFlag.North
            ;
        }
        /// <summary>
        /// Adds the extra areas from groups whose first area number is 0, branching each off a
        /// connection point of a fixed area. Returns the new areas, the master corridors that
        /// remain, and the corridor paths still to be mapped. Returns three nulls on failure, so
        /// callers must test for null.
        /// </summary>
        public async UniTask<(List<Tmx> AdditionalAreas, List<MapCorridor> Corridors, List<Path> AdditionalCorridors)> PlaceAdditionalAreas(CancellationToken token, MapStage masterData, AreaGroups areaLots, List<Tmx> fixedAreas)
        {
            // Sums Num over all lots of the area-0 groups. That sum is how many extra areas must
            // be placed.
            var AddtionalAreaCount = masterData.AreaGroups.Where(v => v.Areas[0] == 0).Sum(v => v.AreaLots.Sum(a => a.Num));
            // With nothing to add, or no connectables (checked next), the master corridors come
            // back unchanged alongside empty lists.
            if(AddtionalAreaCount == 0) return (Enumerable.Empty<Tmx>().ToList(), masterData.Corridors, Enumerable.Empty<Path>().ToList());

            if(masterData.Connectables.Count == 0) {
                return (Enumerable.Empty<Tmx>().ToList(), masterData.Corridors, Enumerable.Empty<Path>().ToList());
            }

            // The query is deferred, so its lookups, throws and AreaId copying run again each time
            // it is enumerated: on the Count() calls below and inside the LotteryBox.
            var connectableConnections = masterData.Connectables.SelectMany(c => {
                var area = fixedAreas.FirstOrDefault(v => v.AreaId.Equals(c.From));
                if(area == null) throw new Exception(string.Format("接続元となる区画番号 {0} に区画がありません.\nMap.xls::MapStage.connectables のデータ\n{1}", c.From, c).D().Text);
                var connections = area.GetConnections(c.Dirs.Select(v => (DirectionFlag)(1 << (int)v))); // Dir North..West are 0..3, the flags 1..8
                
                // どちらの区画で Areaタグ が設定されているか 調べるために AreaId を移植しておく.
                foreach(var con in connections) con.AreaId = area.AreaId;

                if(connections.IsEmpty()) throw new Exception(string.Format("Map.xls::MapStage.connectables のデータ\n{0}\nに対応する接続ポイントが、{1} にありません.\n{2} の区画番号は、{3} です.", c, area.FileName, area.FileName, area.AreaId).D().Text);
                return connections;
            });
            // Each extra area consumes one connection point, so fewer points than areas can never
            // succeed.
            if(connectableConnections.Count() < AddtionalAreaCount) {
                Logger.LogError($"追加したい区画数 {AddtionalAreaCount} に対して、接続ポイントの数が不足({connectableConnections.Count()}).".D().Text);
                return (null, null, null);
            }

            // Connection points are drawn at random; once the box is empty the loop below gives
            // up.
            var connnectionLots = new LotteryBox<Tiled.Connection>(connectableConnections);

            var cabinet = new List<Tmx>(AddtionalAreaCount);
            var corridors = new List<MapCorridor>();
            corridors.AddRange(masterData.Corridors);

            var additionalCorridors = new List<Path>();
            // `i` advances only at the end of a successful placement; when no position is found
            // the template is released and the loop draws again.
            for(var i = 0; i < AddtionalAreaCount;)
            {
                if(! connnectionLots.CanPick)
                {
                    Logger.LogError("どの接続ポイントからも区画を追加できなかった.".D().Text);
                    return (null, null, null);
                }
                var connection = connnectionLots.Pick();
                // Finds the owner through the AreaId copied onto the connection in the query
                // above.
                var from = fixedAreas.FirstOrDefault(v => v.AreaId.Equals(connection.AreaId));

                // Draws from the lots registered under area number 0, the pool for extra areas.
                var areas = areaLots.Pick(0);
                if(areas.IsEmpty())
                {
                    Logger.LogError("追加区画の抽選ロットを使い切った.".D().Text);
                    return (null, null, null);
                }

                var area = areas.RandomAt();
                var areaFile = area.Tmx;

                var dir = connection.Direction;
                // The new template must have a connection facing back toward `from`.
                var to = await pick(token, areas, dirs: Enumerable.Empty<DirectionFlag>().Append(dir.Reverse()));
                // The grid neighbour in the same direction. A master corridor to it, if one
                // exists, is the corridor the new area will be inserted into.
                var toAeaNo = GetAreaNo(from.AreaId, connection.Direction);
                // Matches either orientation because corridors are stored once with a single
                // From/To pair.
                var path = masterData.Corridors.FirstOrDefault(v =>
                       (v.From.Equals(from.AreaId) && v.To.Equals(toAeaNo))
                    || (v.From.Equals(toAeaNo) && v.To.Equals(from.AreaId))
                );

                // Uses a width of 6 when no corridor is being split; otherwise uses the corridor's
                // fixed width, so that both doors match it.
                var width =     (path == null ? 6 : path.FixWidth());
                // World-space door positions: each template's position plus its connection point
                // adjusted for the corridor width.
                var origin =    from.Position + from.GetConnection(dir, 0).FixPosition(width);
                var toPosition= to  .Position +   to.GetConnection(dir.Reverse(), 0).FixPosition(width);

                // A free branch gets a random length from 6 up to maxCorridorLength_. A split
                // corridor uses half its length, minus half the new area's extent along the
                // direction (next lines), so the area lands near the middle. Example: length 20,
                // East, width 8 gives 10 − 4 = 6.
                var length = path == null ? Randomizer.RandomRange(6, maxCorridorLength_) : Randomizer.GetOrRandomRange(path.Length) / 2;
                var offset = path == null ? 0 : (dir switch {
                    DirectionFlag.North or DirectionFlag.South => to.Size.y,
                    _ => to.Size.x
                } / 2);
                length -= offset;
                   
                // Step vector of `length` cells in the connection direction, handed to
                // findPlacedPosition as the ideal offset.
                var vector = dir.ToVector3(length);
                var (x, z) = findPlacedPosition(origin, vector, toPosition, to.Size);
                // (0, 0) is the failure result of findPlacedPosition; the unused template goes
                // back to the pool before the next draw.
                if(x == 0 && z == 0) {
                    TmxPool.Release(to);
                    continue;
                }

                var toConnection = to.GetConnection(dir.Reverse(), 0);
                connection.Link(toConnection);
                // The split corridor is replaced by the two new paths, so it must not also be
                // mapped from the returned list.
                corridors.Remove(path);
                
                from.AddConnectDoor(dir, 0, width, masterData.ConnectionType);
                to.  AddConnectDoor(dir.Reverse(), 0, width, masterData.ConnectionType);

                to.Position = new Vector3Int(x, 0, z);
                // Extra areas get ids 999, 1000, … so Mapping writes codes distinct from the fixed
                // area numbers.
                to.AreaId = 999 + i;
                Mapping(to);
                cabinet.Add(to);


                // First half: from the existing area's door to the new area.
                additionalCorridors.Add(new Path {
                    Dir = dir,
                    From = from.Position + connection.FixedPoisition, To = to.Position + toPosition,
                    Width = width
                });

                // 行き止まりを作らない. このままだと行き止まりになるので、さらに連結させる。
                if(path != null)
                {
                    // 通路を挟んで propagate
                    var exit = to.GetConnection(dir, 0);
                    // The fixed area at the other end of the removed corridor.
                    var farEndAreaId = from.AreaId.Equals(path.From) ? path.To : path.From;
                    var oldTo = fixedAreas.Find(v => v.AreaId.Equals(farEndAreaId));
                    var oldToConnection = oldTo.GetConnection(dir.Reverse(), 0);
                    var pos= oldTo.Position + oldToConnection.FixPosition(width);
                    
                    additionalCorridors.Add(new Path {
                        Dir = dir,
                        From = to.Position + exit.FixedPoisition, To = pos,
                        Width = width
                    });

                    // Links the new area's opposite-side connection to the far area, so the route
                    // through the old corridor stays open instead of ending at the new area.
                    exit.Link(oldToConnection);

                    to.AddConnectDoor(dir, 0, width, masterData.ConnectionType);
                    oldTo.AddConnectDoor(dir.Reverse(), 0, width, masterData.ConnectionType);
                }
                ++i;
            }
            return (cabinet, corridors, additionalCorridors);
        }
        /// <summary>
        /// Maps every path from PlaceAdditionalAreas into layer cells. Stops at the first empty
        /// route and returns false with a null list; routes mapped before that stay written in the
        /// layer.
        /// </summary>
        public bool Connect(List<Path> additionalCorridors, out List<Route> additionalRects)
        {
            var rects = new List<Route>();
            foreach(var path in additionalCorridors)
            {
                var root = mappingCorridor(path);
                if(root.IsEmpty)
                {
                    Logger.Log("追加区画の連結失敗.", "DungeonGenerator");
                    additionalRects = null;
                    return false;
                }

                rects.Add(root);
            }

            additionalRects = rects;
            return true;
        }
        /// <summary>
        /// Deferred edit for an area joined without a corridor: which side's walls to fix, and an
        /// optional door object to add.
        /// </summary>
        struct DirectConnectParam
        {
            public int AreaId;
            public DirectionFlag Dir;
            public Door Door;
        }
        /// <summary>
        /// One placement attempt for all fixed areas, starting from an empty layer and reset lots.
        /// Returns an empty list when an area cannot be placed, and the full list otherwise.
        /// </summary>
        private async UniTask<List<Tmx>> doPlace(CancellationToken token, MapStage masterData, AreaGroups lots, DungeonGenerator.FileList usedFiles)
        {
            // Capacity is the largest area number in any group.
            var cabinet = new List<Tmx>(masterData.AreaGroups.SelectMany(v => v.Areas).Max());
            lots.Reset();
            Clear();

            // Clears per-attempt corridor state so a retry does not inherit the previous attempt's
            // widths or flags.
            masterData.Corridors.Reset();
            var directCoonectParams = new List<DirectConnectParam>();

            // Corridors are walked in ascending From order. Each step expects path.From to be
            // placed already, by the first area or an earlier corridor.
            var corridors = masterData.Corridors.OrderBy(v => v.From);
            var first = corridors.First();
            
            // The first area must connect in every direction its own corridors leave in.
            cabinet.Add(await placeFirstArea(token, corridors.Where(v => v.From.Equals(first.From)), lots));
            foreach(var path in corridors)
            {
                // An area reached by more than one corridor is placed only via the first one; the
                // others are joined later by Connect.
                if(cabinet.Exists(c => c.AreaId.Equals(path.To))) continue;

                path.FixWidth();
                var from = cabinet.Find(v => v.AreaId.Equals(path.From));
                var dir = CalcDirection(path.From, path.To);
                // 実際にTmxに設定してある方向の値は fromの通路

                from.GetConnection(dir, 0).FixPosition(path.FixedWidth);

                var areaNo = path.To;
                var areas = lots.Pick(areaNo);
                var pathes = corridors.Where(v => v.From.Equals(path.To));
                // The chosen template must offer connections for every corridor leaving this area,
                // plus one facing back to `from`.
                var tmx = await pick(token, areas, pathes.Select(v => CalcDirection(v.From, v.To)).Append(dir.Reverse()));
                tmx.GetConnection(dir.Reverse(), 0).FixPosition(path.FixedWidth);

                // Local connection points; both templates had their connection fixed to the
                // corridor width just above.
                var origin = from.GetConnectionPosition(dir);
                
                var length = Randomizer.GetOrRandomRange(path.Length);
                var vector = dir.ToVector3(length);
                var to = tmx.GetConnectionPosition(dir.Reverse());

                int x = 0, z = 0;

                // A direct connection butts the new area against `from` with no corridor cells. It
                // is forced by DirectConnectAll, or chosen with the corridor's DirectProb
                // percentage.
                if(DirectConnectAll || Randomizer.RandomProb(Randomizer.GetOrRandomRange(path.DirectProb)))
                {
                    var dirVector2 = vector.normalized;
                    // One unit step past `from`'s door, minus the new area's own door offset,
                    // gives its corner position.
                    var pos = origin + new Vector3Int((int)dirVector2.x, 0, (int)dirVector2.z) - to;
                    (x, z) = (pos.x, pos.z);
                    // Any occupied cell aborts the whole attempt: all templates are returned to
                    // the pool and an empty list signals the caller to retry.
                    if(! IsVoid(x, z, x + tmx.Size.x, z + tmx.Size.y))
                    {
                        TmxPool.Release(cabinet);
                        cabinet.Clear();
                        return cabinet;
                    }

                    // After the emptiness check, the position moves one cell lower on the axis of
                    // travel.
                    if(dirVector2.x != 0) x--; else z--;

                    // Wall fixing has to wait until all templates are chosen, so both sides are
                    // queued here and applied after the loop.
                    directCoonectParams.Add(new DirectConnectParam { AreaId = path.From, Dir = dir });
                    // The door runs across the connection: East for a North/South link, South
                    // otherwise, spanning the corridor width.
                    directCoonectParams.Add(new DirectConnectParam {
                        AreaId = areaNo, Dir = dir.Reverse(),
                        Door = Door.Create(new Door.Vector {
                         origin = tmx.GetConnection(dir.Reverse(), 0).FixedPoisition,
                         dir = dir.DownOrRight() == DirectionFlag.South ? DirectionFlag.East : DirectionFlag.South,
                         length = path.FixedWidth
                        })
                    });

                    // Marked so that Connect(fixedAreas, masterData) does not map a corridor for
                    // this pair.
                    path.IsLoser = true;
                }
                else {
                    (x, z) = findPlacedPosition(origin, vector, to, tmx.Size);
                    // Same failure handling as a blocked direct connection.
                    if(x == 0 && z == 0) {
                        TmxPool.Release(cabinet);
                        cabinet.Clear();
                        return cabinet;
                    }
                }
                tmx.AreaId = areaNo;
                tmx.Position = new Vector3Int(x, 0, z);
                Mapping(tmx);

                cabinet.Add(tmx);
            }

            foreach(var p in cabinet)
            {
                usedFiles.Register(p.FileName);
            }

            // Applies the queued wall fixes to every map of each area, then adds the door where
            // one was recorded.
            foreach(var cParam in directCoonectParams)
            {
               
                var tmx = cabinet.Find(v => v.AreaId.Equals(cParam.AreaId));

                foreach(var map in tmx.Map)
                {
                    map.FixWall(cParam.Dir);
                }
                if(cParam.Door != null) tmx.AddObject(cParam.Door);
            }

            return cabinet;
        }

        /// <summary>
        /// Picks and places the template for the lowest corridor From number at a fixed spot.
        /// </summary>
        private async UniTask<Tmx> placeFirstArea(CancellationToken token, IEnumerable<MapCorridor> pathes, AreaGroups lots)
        {
            var areas = lots.Pick(pathes.First().From);
            var tmx = await pick(token, areas, pathes.Select(v => CalcDirection(v.From, v.To)));

            tmx.AreaId = pathes.First().From;
            // Offset by one max-area plus one max-corridor slot, matching the margin Create
            // reserved. Example: frames up to 20×16 and corridors up to 10 give (30, 0, 26).
            tmx.Position = new Vector3Int(
                maxAreaSize_.x + maxCorridorLength_,
                0,
                maxAreaSize_.y + maxCorridorLength_
            );
            Mapping(tmx);

            return tmx;
        }
        /// <summary>Map間の通路を埋める.</summary>
        /// <param name="fixedAreas">固定構造のリスト</param>
        /// <param name="masterData">MapStage</param>
        /// <returns>挿入した通路の情報</returns>
        public List<Route> Connect(List<Tmx> fixedAreas, MapStage masterData)
        {
            // Maps a corridor for every master corridor not joined directly, linking the two
            // connections and adding doors at both ends.
            var additionalRects = new List<Route>();

            foreach(var path in masterData.Corridors.Where(v => ! v.IsLoser))
            {
                var dir = CalcDirection(path.From, path.To);
                var from = fixedAreas.Find(v => v.AreaId.Equals(path.From));
                var to = fixedAreas.Find(v => v.AreaId.Equals(path.To));

                // Both connections are looked up only by direction; the opposite area faces back
                // with dir.Reverse().
                var fromConnection = from.GetConnection(dir);
                var toConnection = to.GetConnection(dir.Reverse());
                fromConnection.Link(toConnection);

                var fromPosition = from.Position + fromConnection.FixedPoisition;
                var toPosition = to.Position + toConnection.FixedPoisition;

                // A width of 0 means no earlier step fixed it, so it is fixed now.
                if(path.FixedWidth.Equals(0)) path.FixWidth();

                var rect = new Path {
                    Dir = dir,
                    From = fromPosition, To = toPosition,
                    Width = path.FixedWidth
                };
                var root = mappingCorridor(rect);
                if(root.IsEmpty)
                {
                    Logger.Log("構造の連結失敗.", "DungeonGenerator");
                    // Returns null rather than a partial list; routes mapped before this one stay
                    // in the layer.
                    return null; // 固定構造の連結失敗.
                }

                additionalRects.Add(root);

                from.AddConnectDoor(dir, 0, path.FixedWidth, masterData.ConnectionType);
                to.  AddConnectDoor(dir.Reverse(), 0, path.FixedWidth, masterData.ConnectionType);
            }

            return additionalRects;
        }
        /// <summary>
        /// Draws Tmx names for the given areas until a loaded template can connect in all `dirs`.
        /// Throws once the names run out, with a separate message when there were no candidates at
        /// all.
        /// </summary>
        private static async UniTask<Tmx> pick(CancellationToken token, IEnumerable<MapArea> self, IEnumerable<DirectionFlag> dirs)
        {
            var lots = new LotteryBox<string>(self.Select(v => v.Tmx));

            Tmx tmx;
            do {
                if(! lots.CanPick)
                {
                    if(self.IsEmpty()) throw new Exception("接続設定があるが、抽選データがない？\nMap.xls::MapStage の area_groups および corridors を見直してください.".D().Text);
                    throw new Exception($"Map.xls::MapArea:{self.First().AreaId} には、{dirs.ToText(", ")} 方向に接続できるファイルが登録されていません.".D().Text);
                }

                var fileName = lots.Pick();
                tmx = await TmxPool.Get<Tmx>(token, fileName);
            } while(false == tmx.CanConnect(dirs));

            return tmx;
        }
        /// <summary>
        /// A default or zero-sized range is replaced by the bounds of the occupied cells.
        /// </summary>
        public override void DumpToFile(string fileName, RectInt range = default)
        {
            base.DumpToFile(fileName, range.width == 0 || range.height == 0 ? calcFairArea() : range);
        }

        /// <summary>
        /// Scans for cells valued 2 or more. x and y end as the smallest column and row found;
        /// width and height end as the largest column and row, not extents. Example: hits at (5,3)
        /// and (9,7) give x=5, y=3, width=9, height=7.
        /// </summary>
        RectInt calcFairArea()
        {
            // Mins start at the layer size and maxes at 0, so a layer with no hits returns (Width,
            // Depth, 0, 0).
            var area = new RectInt {
                x = this.Width,
                y = this.Depth
            };

            for(var h = 0; h < this.Depth; ++h)
            {
                for(var w = 0; w < this.Width; ++w)
                {
                    var v = Get(w, h);
                    if(2 > v) continue;

                    if(area.x > w) area.x = Mathf.Min(area.x, w);
                    if(area.y > h) area.y = Mathf.Min(area.y, h);
                    
                    if(area.width <  w) area.width = Mathf.Max(area.width, w);
                    if(area.height < h) area.height = Mathf.Max(area.height, h);
                }
            }
            Logger.Log($"{area}", "DungeonGenerator");
            return area;
        }
        public void Mapping(IEnumerable<Tmx> tmxes)
        {
            foreach(var tmx in tmxes)
            {
                Mapping(tmx);
            }
        }
        /// <summary>
        /// Fills the template's footprint, using the size of its first map, with code 321 + (AreaId
        /// − 1): area 1 writes 321 and the first extra area (999) writes 1319.
        /// </summary>
        public void Mapping(Tmx tmx)
        {
            var x = tmx.Position.x;
            var z = tmx.Position.z;
            Set(x, x + tmx.Map.First().Width, z, z + tmx.Map.First().Depth, 321 + (tmx.AreaId - 1));
        }
        /// <summary>
        /// Writes 2 into every empty cell among the eight neighbours of any cell holding 3, and
        /// returns those cells. Cells set to 2 here do not expand further.
        /// </summary>
        public List<Vector2Int> MappingWall()
        {
            var mapped = new List<Vector2Int>();
            // Only cells still 0 are claimed, so a cell is recorded at most once and no area or
            // corridor cell is overwritten.
            void GridInsert(int x, int y)
            {
                if(Get(x, y) != 0) return;
                Set(x, y, 2);
                mapped.Add(new Vector2Int(x, y));
            }

            for(var h = 0; h < Depth; ++h)
            {
                for(var w = 0; w < Width; ++w)
                {
                    if(Get(w, h) == 3)
                    {
                        GridInsert(w - 1, h - 1);
                        GridInsert(w + 0, h - 1);
                        GridInsert(w + 1, h - 1);

                        GridInsert(w - 1, h);
                        GridInsert(w + 1, h);

                        GridInsert(w - 1, h + 1);
                        GridInsert(w + 0, h + 1);
                        GridInsert(w + 1, h + 1);
                    }
                }
            }
            return mapped;
        }
        /// <summary>
        /// True when every cell in the half-open box [x1,x2)×[y1,y2) is 0. Corners may be given in
        /// either order, and an empty box is void.
        /// </summary>
        public bool IsVoid(int x1, int y1, int x2, int y2)
        {
            // A negative corner dumps the current layer to InvalidPosition.tmx before throwing.
            if(x1 < 0 || y1 < 0 || x2 < 0 || y2 < 0)
            {
                ToTmxLayer().DumpToFile("InvalidPosition.tmx");
                throw new Exception(string.Format("Invalid Position\n{0} : {1}\n{2}: {3}\n{4}: {5}\n{6}: {7} ", "x1",x1, "x2",x2, "y1",y1, "y2",y2).D().Text); 
            }
            if(x1 > x2) (x1, x2) = (x2, x1);
            if(y1 > y2) (y1, y2) = (y2, y1);

            for(var y = y1; y < y2; ++y)
            {
                for(var x = x1; x < x2; ++x)
                {
                    if(0 != Get(x, y)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Chooses the vertical or horizontal mapper by corridor direction and wraps the mapped
        /// cells in a Route. An empty Route means mapping failed.
        /// </summary>
        Route mappingCorridor(Path path)
        {
            var dir = path.Dir;
            
            CorridorMapper mapper = dir switch {
                 DirectionFlag.North
              or DirectionFlag.South => new VerticalCorridorMapper(),
                 DirectionFlag.East
              or DirectionFlag.West => new HorizontalCorridorMapper(),
              _ => throw new Exception($"未実装の型: {dir}".D().Text)
            };

            return new Route(mapper.Mapping(this, path.From, path.To, path.Width), dir);
        }
        /// <summary>
        /// Finds a top-left position for a template of `size` whose door ends up `vector` away from
        /// `origin`. `offset` is the template's own door position. Returns (0, 0) when nothing
        /// fits.
        /// </summary>
        private Placed findPlacedPosition(Vector3 origin, Vector3 vector, Vector3 offset, Vector2 size)
        {
            // Candidate yaw angles from −45 to 45 degrees, 91 values.
            var lots = new LotteryBox<int>(Enumerable.Range(-45, 91));
            var count = 0;

            // With 80% probability the straight-line spot is tried first; otherwise only rotated
            // spots are tried.
            if(Randomizer.RandomProb(80))
            {
                var x = (int)(origin.x + vector.x - offset.x);
                var z = (int)(origin.z + vector.z - offset.z);
                if(IsVoid(x, z, x + (int)size.x, z + (int)size.y))
                {
                    return (x, z);
                }
            }
            
            while(lots.CanPick)
            {
                var y = lots.Pick();
                // Rotates the step around the Y axis. Example: (10, 0, 0) at 30° becomes about
                // (8.66, 0, −5), truncated to (8, −5) when added.
                var v = Quaternion.Euler(0, y, 0) * vector;

                var x = (int)(origin.x + v.x - offset.x);
                var z = (int)(origin.z + v.z - offset.z);
                // The angle lottery holds 91 values, so count stays below 100. The loop therefore
                // ends either at the first free spot or when the angles run out.
                if(! IsVoid(x, z, x + (int)size.x, z + (int)size.y) && count++ <= 100) continue;
                
                if(! (count < 100)) { x = z = 0; }
                return (x, z);
            }
            return (0, 0);
        }
        /// <summary>
        /// Repeats doPlace until every area number from the master data is placed. After too many
        /// failed attempts it dumps the layer to Failure.tmx and throws.
        /// </summary>
        public async UniTask<List<Tmx>> PlaceFixedAreas(CancellationToken token, MapStage masterData, AreaGroups lots, DungeonGenerator.FileList usedFiles)
        {
            var failCount = 0;
            var areaNumbers = masterData.GetAllAreaNumber();
            List<Tmx> cabinet;
            while(true) {
                lots.Reset();
                // Registered file names are cleared each attempt, so the list reflects only the
                // successful layout.
                usedFiles.List.Clear();

                cabinet = await doPlace(token, masterData, lots, usedFiles);
                
                // 全ての区画が配置できた試行が通路配置に失敗したとき、 doPlace(...) の時点ではすべての区画がマップに配置されているため、
                // この時点で 区画の数をカウントしては失敗したと判定できない
                if(!cabinet.Count.Equals(areaNumbers.Count()) && failCount++ <= 100) continue;
                break;
            }
            
            // failCount grows once per failed attempt, so any count of 100 or more ends here.
            if(! (failCount < 100)) {
                ToTmxLayer().DumpToFile("Failure.tmx");
                throw new Exception("構造生成に 100 回失敗しました.".D().Text);
            }

            Logger.Log($"構造生成の試行回数: {failCount}", "DungeonGenerator");
            return cabinet;
        }
        /// <summary>
        /// Copies every cell into a fresh Layer with the same Hierarchy, used for the diagnostic
        /// dumps.
        /// </summary>
        public Layer ToTmxLayer()
        {
            var layer = new Layer {
                Hierarchy = this.Hierarchy
            };

            layer.Create(Width, Depth);
            for(var h = 0; h < Depth; ++h)
            {
                for(var w = 0; w < Width; ++w)
                {
                    layer.Set(w, h, Get(w, h), false);
                }
            }

            return layer;
        }
    }
}
