/*
 * Builds a layered tile stage from meta map data, where each layer is a Width × Depth grid keyed
 * by height and hierarchy. The constructor sizes the whole floor plan from a grid of areas.
 * PlaceArea walks outward from one starting area and places each neighbouring area's tile map
 * straight, vertically or diagonally, linking the facing connections and stamping tiles into the
 * layers. MappingCorridor then works from those linked, fixed connections and carves a flat
 * corridor or a stair path between each pair. Every failure writes the layers out with Dump and
 * returns false; tryCount only labels the dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Cysharp.Threading.Tasks;

using UnityEngine;
using Debug = UnityEngine.Debug;

using Scrmizu;
using Randomizer = Quabetro.Randomizer;

using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Tiled.MetaMap;
using TileTypes = Quabetro.Dungeon.Tiled.TileTypes;
using Quabetro.Dungeon.Tiled.Enums;
using Object = Quabetro.Dungeon.Tiled.Object;
using Quabetro.Dungeon.Patterned;

namespace Quabetro.Dungeon.Cubic
{
    public partial class Stage
    {
        /// <summary>
        /// Chooses how MappingCorridor joins connections on different hierarchy levels: true uses
        /// HeightCorridorMapper, false the older createSpiralStairs routine.
        /// </summary>
        public static bool useNewSpiralStairsGenerater = true;

        /// <summary>
        /// Total tile extent in x, fixed by the constructor; every layer GetLayer creates has this
        /// width and Depth.
        /// </summary>
        public int Width { get; private set; }
        public int Depth { get; private set; }
        /// <summary>
        /// Kept unique per (Height, Hierarchy) only because GetLayer searches it linearly before
        /// adding, so new layers should come through GetLayer.
        /// </summary>
        public HashSet<Layer> Layers = new HashSet<Layer>();
        /// <summary>
        /// Objects taken from stair tile maps, already moved to stage x,z, kept outside the layers.
        /// </summary>
        public List<Object> AdditionalObjects = new List<Object>();

        private readonly MetaData metaData_;
        /// <summary>
        /// Tile width reserved for each grid column, indexed by grid x, with 0 for a column holding
        /// no map object; gridSizeZ_ does the same for grid z.
        /// </summary>
        private readonly List<int> gridSizeX_;
        private readonly List<int> gridSizeZ_;

        /// <summary>
        /// One layer per storey the area spans, from its grid y upward at hierarchy 0, so placement
        /// is tested against every floor a tall area touches.
        /// </summary>
        private IEnumerable<Layer> getLayers(IArea area)
        {
            List<Layer> result = new List<Layer>();

            for (int i = 0; i < area.Height; i++)
            {
                result.Add(GetLayer(area.Position.y + i));
            }

            return result;
        }

        /// <summary>
        /// Arguments are normalized by IHierarchy.Clamp before lookup, so different (height,
        /// hierarchy) pairs can resolve to the same layer.
        /// </summary>
        public Layer GetLayer(int height, int hierarchy = 0)
        {
            (height, hierarchy) = IHierarchy.Clamp(height, hierarchy);

            var result = Layers.FirstOrDefault(v => v.Height == height && v.Hierarchy == hierarchy);

            // Layers are created on first request, so merely asking for one grows Layers.
            if (result == null)
            {
                result = new Layer(Width, Depth) { Height = height, Hierarchy = hierarchy };
                Layers.Add(result);
            }

            return result;
        }

        public Stage(IMetaData metaData)
        {
            metaData_ = metaData as MetaData;

            gridSizeX_ = new List<int>(metaData.Size.x);
            gridSizeZ_ = new List<int>(metaData.Size.y);

            var mapObjs = metaData.GetObjects<IMetaMapObject>();

            // With more than one map object each column gets double its widest footprint, leaving
            // slack for placement; a lone object gets exactly its size.
            float padding = mapObjs.Count() > 1 ? 2.0f : 1;

            int w = 0;
            for (int x = 0; x < metaData.Size.x; x++)
            {
                var areas = mapObjs.Where(v => v.Position.x.Equals(x));
                if (areas.Count() > 0)
                {
                    // Column width is the widest object in this grid column times padding, e.g.
                    // sizes 6 and 9 with padding 2 give 18.
                    int max = (int)(areas.Select(v => v.Size.x).Max() * padding);
                    gridSizeX_.Add(max);
                    w += max;
                }
                else
                {
                    gridSizeX_.Add(0);
                }
            }

            int d = 0;
            for (int z = 0; z < metaData.Size.y; z++)
            {
                var areas = mapObjs.Where(v => v.Position.z.Equals(z));
                if (areas.Count() > 0)
                {
                    int max = (int)(areas.Select(v => v.Size.z).Max() * padding);
                    gridSizeZ_.Add(max);
                    d += max;
                }
                else
                {
                    gridSizeZ_.Add(0);
                }
            }

            // Adds one average corridor between neighbouring occupied columns: gridSizeX_ = [18,
            // 0, 12, 10] gives 40 + 2 × CorridorAvgLength.
            w += MetaData.CorridorAvgLength * (gridSizeX_.Where(v => v > 0).Count() - 1);
            d += MetaData.CorridorAvgLength * (gridSizeZ_.Where(v => v > 0).Count() - 1);
            Width = w;
            Depth = d;
        }

        /// <summary>
        /// Places each still unplaced area stacked above or below `from` (a zero Tmx position marks
        /// unplaced), centred on from's footprint, and maps it as Area2.
        /// </summary>
        private bool placeVerticalArea(IArea from, IEnumerable<IArea> targets)
        {
            Logger.Log(nameof(placeVerticalArea), nameof(PlaceArea));

            var nexts = from.FindVerticals(targets);
            foreach (var target in nexts.Where(v => v.Tmx.Position.IsZero()))
            {
                var layer = GetLayer(target.Position.y);

                // Centres inside the larger footprint: from 10×8 and target 6×4 give (5,4) − (3,2)
                // = (2,2), so the target starts two tiles in from from's corner on each axis.
                var offset = new Vector2Int(Math.Max(from.Tmx.Size.x, target.Tmx.Size.x), Math.Max(from.Tmx.Size.y, target.Tmx.Size.y)) / 2 - target.Tmx.Size / 2;
                var point = new Vector2Int(from.Tmx.Position.x + offset.x, from.Tmx.Position.z + offset.y);
                // The first blocked footprint dumps and aborts; targets placed earlier in this
                // call keep their positions.
                if (layer.IsVoid(point.x, point.y, point.x + target.Tmx.Size.x, point.y + target.Tmx.Size.y))
                {
                    target.Tmx.Position = new Vector3Int(point.x, target.Position.y, point.y);
                    layer.Mapping(target.Tmx, TileTypes.Area2, true);
                    Logger.Log($"{target.Position} を {target.Tmx.Position} に配置.", nameof(PlaceArea));
                }
                else
                {
                    Dump("FailedFindNextVertical");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The origin's real x is the summed width of all grid columns west of it plus one average
        /// corridor per occupied column among them, z likewise; gridSizeX_ = [10, 0, 12] at grid x
        /// 2 gives 10 + CorridorAvgLength.
        /// </summary>
        private Vector3Int calcFirstPosition(IArea origin)
        {
            var areas = metaData_.GetObjects<IArea>().Where(v => v.Tmx != null);

            // A single area goes to the stage corner.
            if (areas.Count() == 1)
            {
                return new Vector3Int(0, origin.Position.y, 0);
            }

            var position = origin.Position;
            int width = 0;
            if (origin.Position.x > 0)
            {
                var xs = gridSizeX_.Take(position.x);
                int n = Math.Max(0, xs.Where(v => v > 0).Count());
                width = xs.Sum() + (MetaData.CorridorAvgLength * n);
            }

            int depth = 0;
            if (origin.Position.z > 0)
            {
                var zs = gridSizeZ_.Take(position.z);
                int n = Math.Max(0, zs.Where(v => v > 0).Count());
                depth = zs.Sum() + (MetaData.CorridorAvgLength * n);
            }

            return new Vector3Int(width, origin.Position.y, depth);
        }

        /// <summary>
        /// Returns true when every area reports IsCoonnectedAll; on any failed placement it dumps
        /// and returns false, leaving earlier placements and links in place.
        /// </summary>
        public bool PlaceArea(int tryCount)
        {
            var areas = metaData_.GetObjects<IArea>().Where(v => v.Tmx != null);
            int westEnd = areas.Min(v => v.Position.x);
            int northEnd = areas.Min(v => v.Position.z);

            // Prefers the area one grid step in from the north-west corner; otherwise takes the
            // middle one sorted by x + z, e.g. index 2 of five.
            var firstArea = areas.FirstOrDefault(v => v.Position.x.Equals(westEnd + 1) && v.Position.z.Equals(northEnd + 1));

            if (firstArea == null)
            {
                firstArea = areas.OrderBy(v => v.Position.x + v.Position.z).ToList() [areas.Count() / 2];
            }

            var origin = firstArea;

            // Only the origin is positioned from the grid; every other area is placed relative to
            // an already placed neighbour's connection.
            origin.Tmx.Position = calcFirstPosition(origin);

            Logger.Log($"最初の区画配置: {origin.Position}, {origin.Tmx.Position}", nameof(PlaceArea));

            mapping(origin);

            int counter = 0;

            // At most n² passes, e.g. 16 for four areas.
            int tryLimit = areas.Count() * areas.Count();

            int values = 0;

            // Because of the postfix increment, counter reaches tryLimit + 1 only when the limit
            // stopped the loop with an area still unconnected; connecting everything exits before
            // that.
            while (areas.Any(v => !v.IsCoonnectedAll) && counter++ < tryLimit)
            {
                Logger.Log($"try: {counter}", nameof(DungeonGenerator));

                var cashed = areas.Where(v => !v.IsCoonnectedAll);
                foreach (var from in cashed)
                {
                    // An unplaced area can't anchor anything yet; it is reached later through a
                    // placed neighbour.
                    if (from.Tmx.Position.IsZero())
                    {
                        continue;
                    }

                    Logger.Log($"接続元: {from.Position}, 実座標: {from.Tmx.Position}, 実寸: {from.Tmx.Size}", nameof(PlaceArea));

                    // 出入口が未設定の直線(東西南北)の場合
                    var straightNexts = from.StraightNexts().Where(v => !v.To.Tmx.GetConnection(v.Dir.Reverse()).IsOpen);
                    foreach (var n in straightNexts)
                    {
                        var next = n.To;

                        Logger.Log($"接続先（直線）: {next.Position}, 実寸: {next.Tmx.Size}", nameof(PlaceArea));

                        // The corridor is at least the difference of the target's sides, so an
                        // 8×14 target forces at least 6 tiles.
                        int length = Math.Max(from.CalcCorridorLength(next), Math.Abs(next.Size.x - next.Size.z));
                        int hierarchy = Math.Abs(from.Position.y - next.Position.y);
                        Connection fromConnection = from.Tmx.GetConnection(n.Dir, hierarchy);
                        Connection nextConnection = next.Tmx.GetConnection(n.Dir.Reverse(), hierarchy);
                        // Linking happens even when next is already placed, so two areas placed
                        // from different sides still end up paired for MappingCorridor.
                        fromConnection.Link(nextConnection);
                        fromConnection.FixPosition();
                        nextConnection.FixPosition();

                        if (!next.Tmx.Position.IsZero())
                        {
                            continue;
                        }

                        var layer = GetLayer(next.Position.y);

                        var connectionPosition = from.Tmx.GetConnectionPosition(n.Dir) + next.CalcConnectOffset(from).ToVector3Int();
                        var to = n.Dir.ToVector3(length);
                        var nextConnectionPoint = next.Tmx.GetConnection(n.Dir.Reverse()).FixedPoisition;
                        var s = next.Tmx.Size;

                        // Free space across the corridor direction, passed to FindPlacedPosition
                        // as walls.
                        var walls = next.FreeSpace(areas, to.ToDirection().ToAxis().Inverse(), to.ToDirection());
                        var idx = Layer.FindPlacedPosition(getLayers(next), connectionPosition, to, nextConnectionPoint, s, walls);
                        int x = idx.x;
                        int z = idx.z;

                        // (0, 0) means no free spot; next is still written at the straight-line
                        // position as Area10 with errors ignored, so the dump shows where it would
                        // have gone.
                        if (x == 0 && z == 0)
                        {
                            int fx = (int)(connectionPosition.x + to.x - nextConnectionPoint.x);
                            int fz = (int)(connectionPosition.z + to.z - nextConnectionPoint.z);
                            next.Tmx.Position = new Vector3Int(fx, next.Tmx.Position.y, fz);
                            mapping(next, TileTypes.Area10, true);
                            Dump($"FailedFindNext{tryCount}");
                            return false;
                        }

                        next.Tmx.Position = new Vector3Int(x, next.Position.y, z);

                        Logger.Log($"{next.Position} を {next.Tmx.Position} に配置.", nameof(PlaceArea));

                        // Each straight placement gets its own id from 322 upward; mapping folds
                        // ids above 330, so the tenth (331) is stored as 1.
                        mapping(next, (TileTypes)(322 + values++));

                        // Areas stacked over the new area are placed right away, centred on it.
                        if (!placeVerticalArea(next, areas))
                        {
                            return false;
                        }
                    }

                    if (!placeVerticalArea(from, areas))
                    {
                        return false;
                    }

                    // 直上/直下の場合
                    var verticalNexts = from.VerticalNexts();
                    // Stacked areas share x,z, so both ends use the same side n.Dir; positions
                    // were already set by placeVerticalArea, so only linking happens here.
                    foreach (var n in verticalNexts)
                    {
                        Logger.Log($"接続先（垂直）: {n.To.Position}, 使用する接続ポイント: {n.Dir}", nameof(PlaceArea));

                        if (n.To.Tmx.GetConnection(n.Dir, n.Hierarchy).IsOpen)
                        {
                            continue;
                        }

                        var fromConnection = from.Tmx.GetConnection(n.Dir);
                        var nextConnection = n.To.Tmx.GetConnection(n.Dir);
                        fromConnection.Link(nextConnection);
                        fromConnection.FixPosition();
                        nextConnection.FixPosition();
                    }

                    var diagonals = from.DiagonalNexts().Where(v => v.To.Tmx.Position.IsZero());
                    foreach (var n in diagonals)
                    {
                        // Grid offset between the two areas, e.g. (1, -1); with Util.CalcDiagonal
                        // it selects the target's facing side and gives the diagonal heading.
                        Vector2Int point = (n.To.Position - from.Position).ToVector2Int();
                        if (n.To.Tmx.GetConnection(Util.CalcDiagonal(n.Dir, point).Reverse()).IsOpen)
                        {
                            continue;
                        }


                        var fromConnection = from.Tmx.GetConnection(n.Dir);
                        var nextConnection = n.To.Tmx.GetConnection(Util.CalcDiagonal(n.Dir, point).Reverse());
                        fromConnection.Link(nextConnection);
                        fromConnection.FixPosition();
                        nextConnection.FixPosition();

                        if (!n.To.Tmx.Position.IsZero())
                        {
                            continue;
                        }


                        Logger.Log($"接続元が使用する接続ポイント: {n.Dir}, {point}", nameof(PlaceArea));
                        Logger.Log($"接続先（斜め）: {n.To.Position}, 使用する接続ポイント: {Util.CalcDiagonal(n.Dir, point).Reverse()}", nameof(PlaceArea));

                        n.To.Tmx.GetConnection(Util.CalcDiagonal(n.Dir, point).Reverse()).FixPosition();

                        var layer = GetLayer(n.To.Position.y);

                        // Diagonal reach is the grid offset scaled by the corridor length times
                        // 1.4 on each axis.
                        var to = point.ToVector3() * (MetaData.CalcCorridorLength() * 1.4f);

                        var idx = Layer.FindPlacedPosition(getLayers(n.To), from.Tmx.GetConnectionPosition(n.Dir), to, n.To.Tmx.GetConnection(Util.CalcDiagonal(n.Dir, point).Reverse()).FixedPoisition, n.To.Tmx.Size);
                        int x = idx.x;
                        int z = idx.z;

                        if (x == 0 && z == 0)
                        {
                            Dump($"FailedFindNextDiagonal{tryCount}");
                            return false;
                        }

                        n.To.Tmx.Position = new Vector3Int(x, n.To.Position.y, z);

                        Logger.Log($"{n.To.Position} を {n.To.Tmx.Position} に配置.", nameof(PlaceArea));

                        mapping(n.To, TileTypes.Area2);
                    }
                }
            }

            if (counter.Equals(tryLimit + 1))
            {
                Dump("Stage3d");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stamps the area's tile map into every layer it spans at hierarchy 0; ids above 330 lose
        /// 330, e.g. 333 becomes 3.
        /// </summary>
        private void mapping(IArea source, TileTypes id = TileTypes.Area1, bool ignoreError = false)
        {
            if ((int)id > 330)
            {
                id = (TileTypes)((int)id - 330);
            }

            for (int i = 0; i < source.Height; i++)
            {
                var layer = GetLayer(source.Position.y + i);
                layer.Mapping(source.Tmx, id, ignoreError);
            }
        }

        /// <summary>
        /// Builds a stair column at the x,z midpoint of the path, loading one stair tile map per
        /// hierarchy level from the lower end to the upper inclusive, so a difference of 2 loads 3
        /// maps, then joins the first and last pieces to the path ends with flat corridors.
        /// </summary>
        private async UniTask<bool> createSpiralStairs(CancellationToken token, PatternDungeonGenerator.Path path)
        {
            int generateCount = Mathf.Abs(path.To.y - path.From.y);
            int startHieght = path.To.y > path.From.y ? path.From.y : path.To.y;

            Vector3Int spiralPoint = Vector3.Lerp(path.From, path.To, 0.5f).ToVector3Int();
            spiralPoint.y = 0;

            for (int i = 0; i <= generateCount; i++)
            {
                // Alternates facing on each level, then turns it a quarter (North becomes West,
                // and so on), so successive pieces wind.
                var dir = (i % 2 == 0) ? path.Dir : path.Dir.Reverse();
                dir = dir switch
                {
                    Direction.North => Direction.West,
                    Direction.South => Direction.East,
                    Direction.East => Direction.South,
                    Direction.West => Direction.North,
                    _ => throw new Exception("不正なDirectionTypes"),
                };

                var height = Mathf.RoundToInt((startHieght + i) / Tmx.HierarchyCount);

                var hierarchy = startHieght + i - (height * Tmx.AreaHeight);

                var baseName = "SpiralStairs";
                // Outside play mode the base name is passed as is instead of searching
                // TmxPool.SituationFiles.
                var fileName = Application.isPlaying ? TmxPool.SituationFiles.FirstOrDefault(v => v.Contains(baseName)) : baseName;
                var tmx = await TmxPool.Get<Tmx>(token, fileName);

                tmx.Position = new Vector3Int(spiralPoint.x - tmx.Size.x / 2, height, spiralPoint.z - tmx.Size.y / 2);
                tmx.Rotate(dir.ToAngle());

                // The top piece adds only tiles; lower pieces' non-connection objects move to
                // stage x,z and are tagged with their level.
                if (i < generateCount)
                {
                    var objs = tmx.GetObjects<Object>().Where(o => o is not Connection);

                    foreach (var o in objs)
                    {
                        o.Offset(new Vector3(tmx.Position.x, 0, tmx.Position.z));
                        o.Hierarchy = startHieght + i;
                        AdditionalObjects.Add(o);
                    }
                }

                bool isFirst = i == 0;
                var layer = GetLayer(0, startHieght + i);
                var map = tmx.Map.First(m => m.Hierarchy == 0);
                for (int x = 0; x < tmx.Size.x; x++)
                {
                    for (int z = 0; z < tmx.Size.y; z++)
                    {
                        int tileId = map.Get(x, z);

                        // On the bottom piece tile id 1 is written as 3.
                        if (isFirst && tileId == 1)
                            tileId = 3;

                        layer.Set(spiralPoint.x - tmx.Size.x / 2 + x, spiralPoint.z - tmx.Size.y / 2 + z, tileId);
                    }
                }

                bool isLast = i == generateCount;
                if (isLast)
                {
                    // The top piece also overlays its Top map, where zero tiles leave the floor
                    // beneath untouched.
                    map = tmx.Map.First(m => m.Hierarchy == IHierarchy.Top);

                    for (int x = 0; x < tmx.Size.x; x++)
                    {
                        for (int z = 0; z < tmx.Size.y; z++)
                        {
                            int tileId = map.Get(x, z);
                            if (tileId == 0)
                                continue;

                            if (isFirst && tileId == 10)
                                tileId = 3;

                            layer.Set(spiralPoint.x - tmx.Size.x / 2 + x, spiralPoint.z - tmx.Size.y / 2 + z, tileId);
                        }
                    }
                }

                if (isFirst || isLast)
                {
                    PatternDungeonGenerator.Path spiralPath = new PatternDungeonGenerator.Path();
                    spiralPath.Dir = path.Dir;
                    spiralPath.Width = path.Width;
                    // Whichever of From and To is lower feeds the first piece, and the other end
                    // feeds the last.
                    if (startHieght == path.From.y)
                    {
                        if (isLast)
                            spiralPath.From = path.To;
                        else
                            spiralPath.From = path.From;
                    }
                    else
                    {
                        if (isLast)
                            spiralPath.From = path.From;
                        else
                            spiralPath.From = path.To;
                    }
                    IEnumerable<Connection> connectins = tmx.GetObjects<Connection>();
                    // The corridor ends at the stair connection nearest the path end in the x,z
                    // plane.
                    Connection targetConnection = connectins.OrderBy(c =>
                    {
                        var from = spiralPath.From;
                        from.y = 0;
                        var to = tmx.Position + c.Position;
                        to.y = 0;
                        return Vector3.Distance(from, to);
                    }).First();
                    spiralPath.To = tmx.Position + targetConnection.Position.ToVector3Int();

                    // North/South paths take the column centre's z, East/West paths its x, with
                    // the other coordinate kept from the chosen connection.
                    switch (spiralPath.Dir)
                    {
                        case Direction.North:
                        case Direction.South:
                            {
                                var point = spiralPath.To;
                                point.z = spiralPoint.z;
                                spiralPath.To = point;
                                break;
                            }

                        case Direction.East:
                        case Direction.West:
                            {
                                var point = spiralPath.To;
                                point.x = spiralPoint.x;
                                spiralPath.To = point;
                                break;
                            }
                    }

                    Route r = mappingCorridor(spiralPath, GetLayer(0, startHieght + i));
                    // On failure both corridor ends are marked with tile 999 on that layer; unlike
                    // MappingCorridor, this path returns without Dump.
                    if (r.IsEmpty)
                    {
                        var failedlayer = GetLayer(0, startHieght + i);
                        failedlayer.Set(spiralPath.From.x, spiralPath.From.z, 999);
                        failedlayer.Set(spiralPath.To.x, spiralPath.To.z, 999);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Works from a snapshot of open connections, so PlaceArea must already have linked and
        /// fixed them; stops at the first corridor that can't be mapped.
        /// </summary>
        public async UniTask<bool> MappingCorridor(CancellationToken token, int tryCount)
        {
            var tmxes = metaData_.GetTmxes();
            foreach (var con in tmxes.SelectMany(v => v.GetObjects<Connection>().Where(a => a.IsOpen)).ToList())
            {
                // Both ends are flagged IsLoser once joined, so the pair's other end is skipped
                // when the snapshot reaches it.
                if (con.IsLoser)
                {
                    continue;
                }

                var from = (Tmx: tmxes.FirstOrDefault(v => v.GetObjects<Connection>().Any(a => a.Equals(con))), Connection: con);
                var to = (Tmx: tmxes.FirstOrDefault(v => v.GetObjects<Connection>().Any(a => a.Equals(from.Connection.Pair))), Connection: from.Connection.Pair);

                // y is a global hierarchy index, storey × Tmx.HierarchyCount + the connection's
                // hierarchy, so storey 2 with hierarchy 1 gives 2 × HierarchyCount + 1; width is
                // the narrower opening.
                PatternDungeonGenerator.Path path = new PatternDungeonGenerator.Path { Dir = con.Direction, From = (new Vector3Int(from.Tmx.Position.x + from.Connection.FixedPoisition.x, from.Tmx.Position.y * Tmx.HierarchyCount + from.Connection.Hierarchy, from.Tmx.Position.z + from.Connection.FixedPoisition.z)), To = new Vector3Int(to.Tmx.Position.x + to.Connection.FixedPoisition.x, to.Tmx.Position.y * Tmx.HierarchyCount + to.Connection.Hierarchy, to.Tmx.Position.z + to.Connection.FixedPoisition.z), Width = Mathf.Min(from.Connection.Width, to.Connection.Width) };

                // Pairs on different levels need stairs; same-level pairs get one straight
                // corridor on layer (0, level).
                if (path.To.y != path.From.y)
                {
                    if (useNewSpiralStairsGenerater)
                    {
                        HeightCorridorMapper mapper = new HeightCorridorMapper(this, path);
                        if (!mapper.Mapping(true))
                        {
                            mapper.failedPathMapping();
                            Dump($"FailedMappingCorridor{tryCount}");
                            return false;
                        }
                        AdditionalObjects.AddRange(mapper.AdditionalObjects);
                    }
                    else
                    {
                        if (!await createSpiralStairs(token, path))
                            return false;
                    }
                }
                else
                {
                    Route r = mappingCorridor(path, GetLayer(0, path.From.y));
                    if (r.IsEmpty)
                    {
                        Dump($"FailedMappingCorridor{tryCount}");
                        return false;
                    }
                }

                // Doors are added only after the corridor succeeds, at the connection's storey
                // (hierarchy / HierarchyCount) with the corridor width.
                from.Tmx.AddConnectDoor(from.Connection.Direction, from.Connection.Hierarchy / Tmx.HierarchyCount, path.Width);
                to.Tmx.AddConnectDoor(to.Connection.Direction, to.Connection.Hierarchy / Tmx.HierarchyCount, path.Width);

                from.Connection.IsLoser = true;
                to.Connection.IsLoser = true;
            }
            return true;
        }

        /// <summary>
        /// North/South uses VerticalCorridorMapper, East/West HorizontalCorridorMapper; callers
        /// treat an empty Route as failure.
        /// </summary>
        private Route mappingCorridor(PatternDungeonGenerator.Path path, GridData<int> target)
        {
            var dir = path.Dir;

            CorridorMapper mapper = dir switch
            {
                Direction.North or Direction.South => new VerticalCorridorMapper(),
                Direction.East or Direction.West => new HorizontalCorridorMapper(),
                _ => throw new Exception(Game.Marker.D($"未実装の型: {dir}").Text)
            };

            return new Route(mapper.Mapping(target, path.From, path.To, path.Width), dir);
        }

        /// <summary>
        /// Collects each layer's wall results into one list, in the set's enumeration order.
        /// </summary>
        public List<Vector2Int> MappingWall()
        {
            List<Vector2Int> result = new List<Vector2Int>();
            foreach (var layer in Layers)
            {
                result.AddRange(layer.MappingWall());
            }

            return result;
        }

        /// <summary>
        /// Picks a random start room, then a random Start in it not yet flagged IsLoser, and flags
        /// every other Start in all tile maps so only that one remains.
        /// </summary>
        public void FixStart()
        {
            var areas = metaData_.GetObjects<IRoom>().Where(v => v.Tmx != null);
            var origin = Randomizer.RandomAt(areas.Where(v => v.IsStart));
            // A map with no room flagged IsStart throws with the meta file name.
            if (origin == null)
            {
                throw new Exception(Game.Marker.D($"[{metaData_.FileName}] スタート区画の設定がない.").Text);
            }

            var originStarts = origin.Tmx.GetObjects<Start>().Where(v => !v.IsLoser);
            var start = Randomizer.RandomAt(originStarts);
            foreach (var s in metaData_.GetTmxes().SelectMany(v => v.GetObjects<Start>().Where(a => !a.Equals(start))))
            {
                s.IsLoser = true;
            }
        }
    }
}
