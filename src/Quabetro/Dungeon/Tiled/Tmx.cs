/*
 * Holds one Tiled map area in memory and rewrites it while a dungeon is built: its displayed tile
 * layers (Map), its per-group source layers (Layers), its height maps and its typed object
 * collections. Its methods activate groups and connections, filter objects by caps and
 * probability, and embed attach rooms through SetAttachRooms, which loads other Tmx instances,
 * rotates them and copies them in with OverWrite. Other methods map objects onto layers and derive
 * fog-of-war meshes. Backup snapshots the displayed grids and the object set, and Clean restores
 * that snapshot through revert, then resets per-object offsets so the instance can be reused from
 * a pool. Size and most grid loops read the first displayed layer, so Map must hold at least one
 * layer before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Tiled.Enums;
using Master;
using UnityEngine;
using UnityEngine.Profiling;
using static Quabetro.Dungeon.Cubic.AttachRoomPlacer;
using static Master.Extension;
using Blueprint = Quabetro.Dungeon.Blueprint;
using ConnectionType = Master.MapStage.Types.ConnectionType;

namespace Quabetro.Dungeon.Tiled
{
    // Description: Tiled Map Editor の tmx ファイルオブジェクト
    public class Tmx : IAreaId, RenriRia.IPoolable, ITmx
    {
        /// [ マップチップ 通常 ]
        public const int MapchipCount = 400;

        // --------------------------- プロパティ --------------------------- t.

        /// ダンジョンの高さ
        public static int AreaHeight => HierarchyCount * Quabetro.Dungeon.Tiled.Layer.CeilingHeight;

        /// ダンジョンの高さの深さ
        public static int HierarchyCount => 3;

        /// エリア名
        public string Name { get; }

        /// ファイル名
        public string FileName { get; }

        public GridData<int> Layer => default;

        /// <summary>
        /// エリアのインデックス番号
        /// Note: 正式版では不要になるかも.
        /// </summary>
        public int AreaId { get; set; }

        /// <summary>
        /// ワールド座標
        /// Note: 値は Attack を参照するルームにのみ必要
        /// </summary>
        public Vector3Int Position { get; set; }

        /// <summary>
        /// マップのサイズ
        /// </summary>
        public Vector2Int Size => new(Map.First().Width, Map.First().Depth);

        /// <summary>
        /// 階層ごとの配置情報
        /// </summary>
        public List<Layer> Layers { get; } = new();

        /// <summary>
        /// 地形データ
        /// </summary>
        public List<HeightMap> HeightMaps { get; } = new();

        /// <summary>
        ///　エリアの確率設定
        /// </summary>
        public readonly List<int> PopGroupProb = new();

        /// 現在表示中のレイヤー
        public List<Layer> Map = new();

        /// 既定のグループ名
        public static readonly string DefaultGroup = "Main";

        // ---------------------------- フィールド ---------------------------- f.

        /// リセット用オリジナルデータ
        private readonly Save original_ = new();

        /// タイルオブジェクト
        private readonly Dictionary<Type, ObjectCollection> objectCollections_ = new();

        // --------------------------- メソッド --------------------------- m.

        public Tmx(string fileName)
        {
            FileName = fileName;
            // Name comes from the first area set whose file name matches and whose name is
            // non-empty, and stays null when none matches.
            Name = Game.G.AreaSets.FirstOrDefault(v => v.FileName == FileName && !v.Name.IsNullOrEmpty())?.Name;
        }

        /// <summary>
        /// Looks up the height map for a clamped (height, hierarchy) pair. With createIfNotFound it
        /// adds a new map sized to the current Size; otherwise it returns null when none exists,
        /// and ApplyHeightMap relies on that null to skip objects without terrain.
        /// </summary>
        public HeightMap GetHeightMap(int height, int hierarchy, bool createIfNotFound = false)
        {
            (height, hierarchy) = IHierarchy.Clamp(height, hierarchy);

            HeightMap heightMap
                = HeightMaps.FirstOrDefault(v => v.Height == height && v.Hierarchy == hierarchy);

            if (heightMap == null && createIfNotFound)
            {
                heightMap = new HeightMap(Size.x, Size.y) {Height = height, Hierarchy = hierarchy};
                HeightMaps.Add(heightMap);
            }

            return heightMap;
        }

        /// <summary>
        /// Returns the displayed layer for a clamped height, hierarchy and hierarchy offset,
        /// creating and registering an empty layer of the current Size when none exists. Offset 0
        /// is the base layer that Activate and Mapping write into, while Deformation asks for
        /// offsets 1 and up to stack extra layers above a base layer.
        /// </summary>
        public Layer GetLayer(int height, int hierarchy, int hierarchyOffset = 0)
        {
            (height, hierarchy) = IHierarchy.Clamp(height, hierarchy);

            Layer l = Map.FirstOrDefault(v
                => v.Height == height && v.Hierarchy == hierarchy && v.HierarchyOffset == hierarchyOffset);
            if (l != null)
            {
                return l;
            }

            // Creating a layer changes Map, so Backup below re-snapshots every layer. revert pairs
            // Map layers with saved grids by index, and a layer added without a fresh snapshot
            // would have no saved grid at its index.
            l = new Layer {Height = height, Hierarchy = hierarchy, HierarchyOffset = hierarchyOffset};
            l.Create(Size.x, Size.y);
            Map.Add(l);

            // undo/redo対策
            Backup();

            return l;
        }

        /// <summary>
        /// 検証
        /// Note: ゲーム起動時に一度だけ発火する処理
        /// </summary>
        public static async UniTask Validate(CancellationToken token, MapStage masterData)
        {
            // Runs only in the editor. The query gathers every area id referenced by any lot of
            // any area group and removes duplicates. It resolves each id to its map entries' Tmx
            // file names and requests each from TmxPool; awaiting the resulting sequence of
            // UniTasks waits for all loads together.
            if (!GameSetting.IsEditor)
            {
                return;
            }

            Tmx[] ts = await masterData.AreaGroups
                .SelectMany(v => v.AreaLots.SelectMany(a => a.Area))
                .Distinct()
                .SelectMany(v => Game.G.FindMapAreaByAreaId(v).Select(a => a.Tmx))
                .Select(v => TmxPool.Get<Tmx>(token, v));

            foreach (Tmx t in ts)
            {
                // Each object is validated against a reference carrying this area's map size, so
                // position checks use this area's bounds.
                IValidatable.Reference r = new() {MapSize = t.Size};

                foreach (Object c in t.GetObjects<Object>())
                {
                    c.Validate(r);
                }

                // Each instance goes back to the pool as soon as its objects have been checked.
                TmxPool.Release(t);
            }
        }

        /// <summary>
        /// オブジェクトをまとめて追加
        /// </summary>
        public void AddObjects(IEnumerable<Object> objects)
        {
            foreach (Object o in objects)
            {
                AddObject(o);
            }
        }

        /// <summary>
        /// オブジェクトを追加
        /// </summary>
        public void AddObject(Object o)
        {
            // Collections are keyed by the exact runtime type, so all objects in one collection
            // share a concrete type; GetObjects depends on this when it tests only the first
            // element.
            Type t = o.GetType();
            if (!objectCollections_.TryGetValue(t, out ObjectCollection value))
            {
                // The collection class is chosen from the first object of a type and is kept for
                // later objects of that type. Arm order matters: a type matching an earlier arm
                // never reaches the IFilterableByProb arm, and CharacterGroup or Figure objects
                // fall through to the later arms.
                value = o switch
                {
                    Connection _ => new Connections(), // 接続ポイント
                    Companion _ => new Companions(), // 仲間
                    Camp _ => new Camps(), // キャンプ
                    IFilterableByProb and not CharacterGroup and not Figure => new LimitedItems(), // 制限付きアイテム
                    Stair _ => new Stairs(), // 階段
                    _ => new ObjectCollection()
                };

                objectCollections_[t] = value;
            }

            value.Add(o);
        }

        /// <summary>
        /// オブジェクトのコレクション
        /// </summary>
        public IEnumerable<ObjectCollection> GetCollection<T>() where T : class
        {
            // Collections that themselves implement T are preferred, which is how Filtering finds
            // the IFilterable collection classes. Only when none does are collections matched by
            // their Type property equal to typeof(T). The result is a lazy query over the live
            // dictionary.
            IEnumerable<ObjectCollection>
                collections = objectCollections_.Values.Where(v => v is T);

            return collections.Count() > 0
                ? collections
                : objectCollections_.Values.Where(v => v.Type.Equals(typeof(T)));
        }

        /// <summary>
        /// オブジェクトを取得
        /// </summary>
        public IEnumerable<T> GetObjects<T>() where T : class
        {
            // A collection is included when its first element is a T; because AddObject keys by
            // runtime type, that one test stands for the whole collection. Elements come out cast
            // with as, and the query is lazy, so it reflects objects added or removed before it is
            // enumerated.
            IEnumerable<Type> keys = objectCollections_
                .Where(v => v.Value.Collection.First() is T)
                .Select(v => v.Key);

            return objectCollections_
                .Where(v => keys.Contains(v.Key))
                .SelectMany(v => v.Value.Collection)
                .Select(v => v as T);
        }

        /// <summary>
        /// オブジェクトを取得
        /// </summary>
        public IEnumerable<T> GetObjects<T>(Layer layer) where T : class
        {
            // Keeps only Object instances whose LayerNo equals the layer's Height and whose
            // Hierarchy equals the layer's Hierarchy; non-Object items are dropped.
            return GetObjects<T>().Where(v => v is Object o && o.LayerNo == layer.Height && o.Hierarchy == layer.Hierarchy);
        }

        /// フィルタリング
        /// Note: 値の上限が存在する物の、抽選作業等
        public void Filtering(Blueprint.Param param)
        {
            // Note: 相対座標に再編成処理をする場合は処理順が重要.
            Start start = GetObjects<Start>().FirstOrDefault(v => !v.IsLoser);
            // The first Start not marked as loser is the reference point. Its position and area id
            // feed the stair and start-point filters below, so a missing start throws before
            // anything is filtered.
            if (start == null)
            {
                throw new Exception(Game.Marker.D("スタート地点がない.").Text);
            }

            int startAreaId = start.AreaId;

            // Capped collections are filtered first, each with its own parameter. Camps get the
            // camp cap, LimitedItems get the cap chosen from the type of their first object,
            // Stairs get the start area id, and any other IFilterable collection gets null.
            foreach (ObjectCollection c in GetCollection<IFilterable>())
            {
                object p = c switch
                {
                    Camps _ => param.CampMaxCount, // キャンプ
                    LimitedItems _ => maxCountOf(c.Collection.First()), // 制限付きアイテム
                    Stairs _ => startAreaId, // 階段
                    _ => default(object)
                };

                (c as IFilterable).Filtering(p);
            }

            // After the caps, the per-object filters run in a fixed order: probability rolls
            // first, then filters relative to the start position, then stage id filters, and last
            // the groupable objects with a default argument.
            foreach (IFilterableByProb t in GetObjects<IFilterableByProb>())
            {
                t.Filtering();
            }

            foreach (IFilterableByStartPoint t in GetObjects<IFilterableByStartPoint>())
            {
                t.Filtering(start.Position, t.AreaId);
            }

            foreach (IFilterableByStageId t in GetObjects<IFilterableByStageId>())
            {
                t.Filtering(param.StageId);
            }

            foreach (IGroupable t in GetObjects<IGroupable>())
            {
                (t as IFilterable).Filtering(default);
            }

            // 宝系の上限数
            IEnumerable<int> maxCountOf(Object o)
            {
                // Maps a treasure-like object to its configured cap from the blueprint parameters.
                // Any other type throws, so a LimitedItems collection of another kind stops
                // Filtering with an exception.
                return o switch
                {
                    WodenBox _ => param.WoodenBoxMaxCount,
                    Pot _ => param.PotMaxCount,
                    Treasure _ => param.TresureMaxCount,
                    _ => throw new Exception(Game.Marker.D($"未定義の宝系: {o}").Text)
                };
            }
        }

        /// 接続情報の取得
        public Connection GetConnection(Direction dir, int height = 0)
        {
            // Only active connections facing dir are candidates.
            IEnumerable<Connection> connections = GetObjects<Connection>()
                .Where(v => !v.IsLoser && v.Direction.Equals(dir));

            // 方角ごとに唯一の情報
            if (connections.Count() == 1)
            {
                // A single candidate is returned regardless of its hierarchy or the height
                // argument.
                return connections.First();
            }

            // 「接続ポイント」のように同じ方角に複数接続がある場合
            // 階層 == 移動先の高さ * HierarchyCount
            Connection heightConnection = connections
                .FirstOrDefault(v => !v.IsLoser && v.Direction.Equals(dir) && v.Hierarchy.Equals(height * HierarchyCount));
            // With several candidates, or none, the one whose Hierarchy equals height *
            // HierarchyCount is chosen; height 1 selects hierarchy 3. No match throws, and that
            // includes having no connection in that direction at all.
            if (heightConnection == null)
            {
                throw new Exception(Game.Marker
                    .D($"{FileName} には、{dir} 方向の接続がありません.")
                    .Text);
            }

            return heightConnection;
        }

        /// 接続情報の取得
        public IEnumerable<Connection> GetConnections(IEnumerable<Direction> dirs)
        {
            // Unlike GetConnection, this returns every active connection whose direction is in
            // dirs, with no per-height selection.
            return GetObjects<Connection>().Where(v => !v.IsLoser && dirs.Contains(v.Direction));
        }

        public Vector3Int GetConnectionPosition(Direction dir)
        {
            // Only x and z are taken from the connection's fixed position; y stays the area's
            // Position.y.
            Vector3Int p = Position;
            p.x += GetConnection(dir).FixedPoisition.x;
            p.z += GetConnection(dir).FixedPoisition.z;
            return p;
        }

        /// キャッシュクリア
        public void Clear()
        {
            // Empties only the displayed layers and the object collections; Layers, HeightMaps and
            // the Backup snapshot are kept.
            Map.Clear();
            objectCollections_.Clear();
        }

        /// <summary>
        /// 接続ポイントに Door を追加
        /// </summary>
        public void AddConnectDoor(Direction dir, int height, int length, List<int> masterData = null)
        {
            // The connection is picked by GetConnection, so an ambiguous direction resolves by
            // height and a missing one throws before any door is made.
            Connection cs = GetConnection(dir, height);
            // An empty DoorType is logged as an error and replaced with Both, so Door.Create
            // always receives a value.
            if (cs.DoorType.IsNullOrEmpty())
            {
                Logger.LogError(
                    $"[{cs.FileName}, {cs.Id}] {nameof(cs.DoorType)} が無指定です\n{ConnectionType.Both} として処理します.");
                cs.DoorType = ConnectionType.Both.ToString();
            }

            Door d = Door.Create(cs.DoorType);

            d.Name = Game.Marker.T("接続ポイント").Text;
            d.FileName = FileName;
            d.Position = cs.FixedPoisition;
            // The door spans length tiles along the edge. East and west edges run along the second
            // axis, so length 4 gives scale (1, 4); north and south give (4, 1).
            d.Scale = dir switch
            {
                Direction.East or Direction.West => new Vector2Int(1, length), _ => new Vector2Int(length, 1)
            };

            Door door = d;
            // The door takes the connection's hierarchy, so it sits on the same level as the
            // connection.
            door.Hierarchy = cs.Hierarchy;
            if (!cs.DoorType.IsNullOrEmpty())
            {
                door.SetGid(cs.DoorType);
            }
            else if (masterData.IsEmpty())
            {
                door.SetGid(ConnectionType.Both);
            }
            else
            {
                door.SetGid((ConnectionType)(masterData.RandomChoice() + 1));
            }

            AddObject(door);
        }

        /// <summary>
        /// オリジナルのデータ情報を保管
        /// Note: Reset にて使用する
        /// </summary>
        public void Backup()
        {
            // The previous snapshot is discarded, so only the latest Backup can be restored.
            original_.Grid.Clear();
            foreach (Layer l in Map)
            {
                // Each grid is sized from the first layer and indexed as y * Size.x + x, so on a 5
                // x 3 map cell (2, 1) is stored at index 7. All displayed layers are read with
                // that size.
                int[] grid = new int[Map.First().Width * Map.First().Depth];

                for (int y = 0; y < Size.y; y++)
                {
                    for (int x = 0; x < Size.x; x++)
                    {
                        grid[y * Size.x + x] = l.Get(x, y);
                    }
                }

                original_.Grid.Add(grid);
            }

            // revert re-registers the objects from this set; Clean then resets offsets, rotation
            // and IsLoser on them.
            original_.Objects = new HashSet<Object>();
            original_.Objects.AddRange(GetObjects<Object>());
        }

        /// <summary>
        /// バックアップからリセット
        /// Note: 値のグループ化処理など, 書き換え処理を巻き戻したい場合に使用する
        /// </summary>
        private void revert()
        {
            // Layers are matched to saved grids by their index in Map, so Map must keep the order
            // and count it had at the last Backup. Values are read back with the same y * Width +
            // x layout that Backup used.
            foreach ((Layer l, int i) in Map.Indexed())
            {
                int[] v = original_.Grid[i];
                for (int y = 0; y < l.Depth; y++)
                {
                    for (int x = 0; x < l.Width; x++)
                    {
                        l.Set(x, y, v[y * l.Width + x], false);
                    }
                }

                objectCollections_.Clear();
                AddObjects(original_.Objects);
            }
        }

        /// <summary>
        /// 解放処理(IPoolable.Return 時に呼び出される)
        /// </summary>
        public void Clean()
        {
            // Returns the instance to its pooled state. Placement and area id are zeroed, tiles
            // and object registrations are restored from the snapshot, and then each object's
            // offsets and rotation are cleared.
            Position = Vector3Int.zero;
            AreaId = 0;
            revert();

            foreach (Object t in GetObjects<Object>())
            {
                t.LocalOffset(Vector3Int.zero);
                t.RotateOffset = 0.0f;
                // After the reset only objects in the default group are active; any other group
                // stays lost until Activate enables it.
                t.IsLoser = !t.GroupName.Equals(DefaultGroup);
                (t as IResetable)?.Reset();
            }
        }

        /// <summary>
        /// マップマッピング処理
        /// Note: 抽選後に行う
        ///       このタイミングで Mappable.Height 分マッピングを増やすので, 抽選で勝ち残ったものにのみ処理する.
        /// </summary>
        public void Mapping()
        {
            // Only objects that survived the lotteries are mapped, because each one writes into
            // Height + 1 consecutive hierarchies and may create those layers. For example, Height
            // 2 at hierarchy 3 maps into hierarchies 3, 4 and 5 of its LayerNo, subject to the
            // clamping in GetLayer.
            foreach (IMappable t in GetObjects<IMappable>()
                         .Where(v => !(v as Object).IsLoser))
            {
                Object v = t as Object;
                for (int j = 0; j <= t.Height; j++)
                {
                    int h = v.Hierarchy + j;
                    t.Mapping(GetLayer(v.LayerNo, h));
                }
            }
        }

        /// <summary>
        /// 接続可能か
        /// </summary>
        public bool CanConnect(IEnumerable<Direction> dirs)
        {
            // Every requested direction needs at least one connection, lost or not; an empty dirs
            // sequence returns true.
            IEnumerable<Connection> connections = GetObjects<Connection>();
            return dirs.All(d => connections.Any(v => v.Direction.Equals(d)));
        }

        /// <summary>
        /// 接続有効化
        /// </summary>
        public void Activate(Direction dir, int hierarchy)
        {
            // The group named after the direction itself is enabled first for the given hierarchy,
            // without requiring that it exist.
            string groupName = $"{dir}";
            Logger.Log($"[{FileName}] 有効化: {groupName}, {hierarchy}", nameof(Activate));
            Activate(groupName, hierarchy, false);

            // Then one more group is chosen at random among all layer and object group names that
            // begin with the direction name but are not exactly it, which adds one variant of that
            // direction.
            string otherName = Layers.Select(v => v.GroupName)
                .Union(GetObjects<Object>().Select(v => v.GroupName))
                .Distinct()
                .Where(v => !v.Equals(groupName) && v.StartsWith(dir.ToString())).RandomAt();
            ;
            // When no such group exists, the method ends after the first activation.
            if (otherName.IsNullOrEmpty())
            {
                return;
            }

            Logger.Log($"[{FileName}] 有効化: {otherName}", nameof(Activate));
            Activate(otherName, hierarchy, false);
        }

        /// <summary>
        /// 接続有効化
        /// </summary>
        public void Activate(string groupName, int hierarchy = -1, bool errorIfNotFound = true)
        {
            // The group name none activates nothing.
            if (groupName == "none")
            {
                return;
            }

            // An object is enabled when its group matches and one of three holds: no hierarchy
            // filter was given (-1), its hierarchy equals the requested one, or its hierarchy is
            // not a multiple of HierarchyCount. With hierarchy 3, objects at 3 and 4 are enabled
            // but one at 6 is not.
            foreach (Object t in GetObjects<Object>()
                         .Where(v => v.GroupName.Equals(groupName)
                                     && (hierarchy.Equals(-1) || v.Hierarchy.Equals(hierarchy) || !(v.Hierarchy % HierarchyCount == 0))))
            {
                t.IsLoser = false;
            }

            // Source layers go through the same filter; with errorIfNotFound set, finding none
            // throws.
            IEnumerable<Layer> layers = Layers.Where(v
                => v.GroupName.Equals(groupName)
                   && (hierarchy.Equals(-1) || v.Hierarchy.Equals(hierarchy) || !(v.Hierarchy % HierarchyCount == 0)));
            if (layers.Count() == 0 && errorIfNotFound)
            {
                throw new Exception(Game.Marker.D("[区画内抽選] " + FileName + " の中に、" + groupName + " が存在しません.\nデータを修正してください.\n<a href=\"https://wiki.example/specs/area-lottery\">仕様.</a>").Text);
            }

            foreach (Layer l in layers)
            {
                // Each matching source layer is stamped onto the displayed base layer of the same
                // height and hierarchy, which GetLayer creates if needed.
                Layer o = GetLayer((int)l.Height, l.Hierarchy);

                for (int y = 0; y < l.Depth; y++)
                {
                    for (int x = 0; x < l.Width; x++)
                    {
                        int v = l.Get(x, y);
                        // Source values 0 and 1 are skipped, so a group adds only its own tiles
                        // and never resets cells that other groups placed to those values.
                        if (v <= 1)
                        {
                            continue;
                        }

                        o.Set(x, y, v, false);
                    }
                }
            }
        }

        public void FixConnections()
        {
            fixConnections(Direction.East);
            fixConnections(Direction.West);
            fixConnections(Direction.North);
            fixConnections(Direction.South);
        }

        private void fixConnections(Direction dir)
        {
            // Only active connections in this direction are considered; zero or one candidate
            // leaves nothing to resolve.
            IEnumerable<Connection> dirs = GetObjects<Connection>().Where(v => !v.IsLoser && v.Direction.Equals(dir));
            if (dirs.Count() < 2)
            {
                return;
            }

            // If any candidate sits off the multiples of 3, a single random connection is kept for
            // the whole direction and all others are marked lost.
            if (dirs.Any(v => !(v.Hierarchy % 3 == 0)))
            {
                Connection c = dirs.RandomAt();
                foreach (Connection v in dirs.Where(v => !v.Equals(c)))
                {
                    v.IsLoser = true;
                }

                return;
            }

            // Otherwise one connection is kept per level 0, 3, 6 and so on up to the highest. East
            // connections at 0, 0 and 3 keep one of the two at level 0 and the one at level 3.
            int maxHierarchy = dirs.Max(v => v.Hierarchy);
            for (int i = 0; i <= maxHierarchy; i += 3)
            {
                IEnumerable<Connection> check = dirs.Where(v => v.Hierarchy.Equals(i));
                Connection c = check.RandomAt();
                foreach (Connection v in check.Where(v => !v.Equals(c)))
                {
                    v.IsLoser = true;
                }
            }
        }

        public void OverWrite(Tmx tmx, Vector2Int position, int hierarchy, bool overwriteVoid = false, bool isOverWriteGrid = true)
        {
            Logger.Log($"{FileName} を {tmx.FileName} で上書き.\n原点: {position}, 対象階層: {hierarchy}", nameof(AttachRoom));

            if (isOverWriteGrid)
            {
                // The source's hierarchy-0 displayed layer is copied onto this map's first
                // displayed layer with the target hierarchy, offset by position. Source cell (1,
                // 0) with position (4, 2) lands at (5, 2).
                Layer from = tmx.Map.First(m => m.Hierarchy == 0);
                Layer to = this.Map.First(v => v.Hierarchy.Equals(hierarchy));

                for (int y = 0; y < from.Depth; y++)
                {
                    for (int x = 0; x < from.Width; x++)
                    {
                        int v = from.Get(x, y);
                        // Unless overwriteVoid is set, source cells of 0 or 1 are skipped, so the
                        // host map stays visible around the room.
                        if (overwriteVoid == false && (v == 1 || v == 0))
                        {
                            continue;
                        }

                        to.Set(position.x + x, position.y + y, v, false);
                    }
                }
            }

            // Every source object is shifted by position, moved to the target hierarchy and
            // registered in this map; the source Tmx's own collections are left as they are.
            foreach (Object dst in tmx.GetObjects<Object>())
            {
                dst.LocalOffset(position.ToVector3Int());
                dst.Hierarchy = hierarchy;
                AddObject(dst);
            }
        }

        /// <summary>
        /// 区画画像を正方形にしてTmxオブジェクトを回転処理に耐えうるようにする
        /// </summary>
        private Vector2Int toSquare()
        {
            // A square map stays unchanged and reports a zero offset.
            if (Size.x.Equals(Size.y))
            {
                return Vector2Int.zero;
            }

            // The shorter side is padded equally on both sides. A 6 x 4 map becomes 6 x 6 with
            // diff (0, 1), so old row 0 becomes row 1.
            int max = Math.Max(Size.x, Size.y);
            Vector2Int diff = (new Vector2Int(max, max) - Size) / 2;
            // Layers are copied into a separate list before the new ones are appended. Iteration
            // therefore does not see the added layers, the old ones can be removed afterwards, and
            // the new layers keep the original order.
            List<Layer> fromLayers = Map.ToList();

            foreach (Layer v in fromLayers)
            {
                Layer l = new(max, max) {Hierarchy = v.Hierarchy};

                for (int y = 0; y < v.Depth; y++)
                {
                    for (int x = 0; x < v.Width; x++)
                    {
                        l.Set(x + diff.x, y + diff.y, v.Get(x, y), false);
                    }
                }

                Map.Add(l);
            }

            foreach (Layer l in fromLayers)
            {
                Map.Remove(l);
            }

            // Objects are shifted by the same padding, so they stay aligned with their tiles.
            foreach (Object o in GetObjects<Object>())
            {
                o.LocalOffset(diff.ToVector3());
            }

            return diff;
        }

        /// <summary>
        /// マップ回転
        /// </summary>
        public Vector2Int Rotate(int angle)
        {
            Vector2Int offset = Vector2Int.zero;

            // Angle 0 skips squaring and returns no offset.
            if (angle == 0)
            {
                return Vector2Int.zero;
            }

            // The map is made square first, and the returned padding bounds the tile loops below,
            // so only the original region is rotated.
            offset = toSquare();

            // Tiles rotate about the center of the cell grid, (Size - 1) / 2, which is (1.5, 1.5)
            // on a 4 x 4 map.
            Vector2 center = new((Size.x - 1) / 2.0f, (Size.y - 1) / 2.0f);

            // The map's y axis is negated into Unity z before the Y-axis rotation and negated back
            // afterwards. For 90 degrees on 4 x 4, cell (0, 0) becomes (-1.5, 0, 1.5), rotates to
            // (1.5, 0, 1.5) and ends at (3, 0).
            Vector2 rotateXZ(Vector2 p)
            {
                Vector3 t = Quaternion.Euler(0, angle, 0)
                            * new Vector3(p.x - center.x, 0, -(p.y - center.y));
                t.x += center.x;
                t.z = -(t.z - center.y);

                return new Vector2(t.x, t.z);
            }

            foreach (Layer l in Map)
            {
                Layer layer = new() {Hierarchy = l.Hierarchy};
                layer.Create(l.Width, l.Depth);

                // Note: 四隅回転ができないため, 正方形化した意味がなくなる
                for (int y = offset.y; y < l.Depth - offset.y; y++)
                {
                    for (int x = offset.x; x < l.Width - offset.x; x++)
                    {
                        Vector2 p = rotateXZ(new Vector2Int(x, y));
                        // Each cell is written to its rounded rotated position in a scratch layer,
                        // which is then copied back over the original, so reads never see partly
                        // rotated data.
                        layer.Set((int)Math.Round(p.x), (int)Math.Round(p.y), l.Get(x, y), false);
                    }
                }

                for (int y = 0; y < l.Depth; y++)
                {
                    for (int x = 0; x < l.Width; x++)
                    {
                        l.Set(x, y, layer.Get(x, y), false);
                    }
                }
            }

            // 並んでいる都合で線引き処理を先に行う
            foreach (Object o in GetObjects<Object>().Where(v => v is Line))
            {
                // Lines rotate their tiled position about the same pivot as the tiles, then get
                // per-angle corrections that depend on their Axis and Scale.
                Vector2 from = o.TiledPosition();
                Vector2 to = rotateXZ(from);
                Vector2 p = to - from;
                if (o is Line l)
                {
                    if (angle == 90)
                    {
                        if (l.Axis == AxisTypes.Horizontal)
                        {
                            Vector2Int s = l.Scale;
                            // ScaleOffset is (s.y - s.x, s.x - s.y), so for scale (3, 1) it is
                            // (-2, 2); added to the scale, that gives the swapped (1, 3).
                            l.ScaleOffset = new Vector2Int(s.y - s.x, s.x - s.y);
                        }
                        else
                        {
                            // Vertical lines at 90 degrees are also moved back by Scale.y - 1
                            // along x; a scale y of 3 moves them by -2.
                            p += new Vector2Int(-l.Scale.y + 1, 0);
                            Vector2Int s = l.Scale;
                            l.ScaleOffset = new Vector2Int(s.y - s.x, s.x - s.y);
                        }
                    }
                    else if (angle == 180)
                    {
                        if (l.Axis == AxisTypes.Horizontal)
                        {
                            // At 180 degrees a line moves back by its length minus one along its
                            // own axis, for example by -2 for length 3, and keeps its scale.
                            p += new Vector2Int(-l.Scale.x + 1, 0);
                        }
                        else
                        {
                            p += new Vector2Int(0, -l.Scale.y + 1);
                        }
                    }
                    else if (angle == 270)
                    {
                        if (l.Axis == AxisTypes.Horizontal)
                        {
                            // At 270 degrees, horizontal lines move by Scale.x - 1 along y and
                            // swap their scale axes, while vertical lines only swap.
                            p += new Vector2Int(0, -l.Scale.x + 1);
                            Vector2Int s = l.Scale;
                            l.ScaleOffset = new Vector2Int(s.y - s.x, s.x - s.y);
                        }
                        else
                        {
                            Vector2Int s = l.Scale;
                            l.ScaleOffset = new Vector2Int(s.y - s.x, s.x - s.y);
                        }
                    }
                }

                // The movement is applied as an offset, and RotateOffset records the angle for the
                // object's own orientation.
                o.LocalOffset(new Vector3(p.x, 0, p.y));
                o.RotateOffset = angle;
            }

            // Other objects rotate about Size / 2 instead, the pivot used for their Unity
            // positions; on 4 x 4 that is (2, 2).
            center = new Vector2(Size.x / 2.0f, Size.y / 2.0f);
            Vector2 rotatePoint(Vector2 p)
            {
                Vector3 t = Quaternion.Euler(0, angle, 0)
                            * new Vector3(p.x - center.x, 0, -(p.y - center.y));
                t.x += center.x;
                t.z = -(t.z - center.y);

                return new Vector2(t.x, t.z);
            }


            foreach (Object o in GetObjects<Object>().Where(v => !(v is Line)))
            {
                // The Unity position's z is negated to match the tiled y direction that
                // rotatePoint expects.
                Vector2 from = new(o.UnityPosition().x, -o.UnityPosition().z);
                Vector2 to = rotatePoint(from);
                Vector2 p = to - from;
                o.LocalOffset(new Vector3(p.x, 0, p.y));
                o.RotateOffset = angle;
            }

            // For quarter turns the padding is returned with its axes swapped, matching the
            // rotated map, whose padded sides swap too.
            return angle is 90 or 270 ? new Vector2Int(offset.y, offset.x) : offset;
        }

        public void Reverse(AxisTypes axisType)
        {
            // Tiles are mirrored through a scratch layer. The Horizontal flag reverses rows and
            // the Vertical flag reverses columns, so on a width of 5 column 0 reads from column 4.
            foreach (Layer l in Map)
            {
                Layer layer = new() { Hierarchy = l.Hierarchy };
                layer.Create(l.Width, l.Depth);

                for (int y = 0; y < l.Depth; y++)
                {
                    int _y = (axisType & AxisTypes.Horizontal) == AxisTypes.Horizontal
                        ? l.Depth - 1 - y
                        : y;

                    for (int x = 0; x < l.Width; x++)
                    {
                        int _x = (axisType & AxisTypes.Vertical) == AxisTypes.Vertical
                            ? l.Width - 1 - x
                            : x;

                        layer.Set(x, y, l.Get(_x, _y), false);
                    }
                }

                for (int y = 0; y < l.Depth; y++)
                {
                    for (int x = 0; x < l.Width; x++)
                    {
                        l.Set(x, y, layer.Get(x, y), false);
                    }
                }
            }

            // Objects are mirrored by rotating each about the cell-grid center by minus twice the
            // signed angle between the flag's reference axis and the object's offset from that
            // center.
            Vector2 center = new((Size.x - 1) / 2.0f, (Size.y - 1) / 2.0f);

            foreach (Object o in GetObjects<Object>())
            {
                Vector2 from = o.TiledPosition();
                from.x = axisType.HasFlag(AxisTypes.Horizontal) ? Size.x / 2 - from.x : 0;
                from.y = axisType.HasFlag(AxisTypes.Vertical) ? Size.y / 2 - from.y : 0;

                Vector2 origin = o.TiledPosition() - center;
                float angle = Vector2.SignedAngle(axisType.HasFlag(AxisTypes.Horizontal) ? Vector2.right : Vector2.up,
                    origin);
                angle *= -2.0f;

                Vector2 rotateXZ(Vector2 p)
                {
                    Vector3 t = Quaternion.Euler(0, angle, 0)
                                * new Vector3(p.x - center.x, 0, -(p.y - center.y));
                    t.x += center.x;
                    t.z = -(t.z - center.y);

                    return new Vector2(t.x, t.z);
                }

                Vector2 to = rotateXZ(o.TiledPosition());
                Vector2 p = to - o.TiledPosition();
                // A unit vector divided by the object's scale, floored per component, is
                // subtracted as well. With scale 1 on that axis this is one tile; with 2 or more
                // it floors to zero. The sum is then applied with both components negated.
                Vector2 diff = (axisType.HasFlag(AxisTypes.Horizontal) ? Vector2.up : Vector2.right) / o.Scale;
                diff.x = Mathf.Floor(diff.x);
                diff.y = Mathf.Floor(diff.y);
                p -= diff;
                o.LocalOffset(new Vector3(-p.x, 0, -(p.y)));
            }
        }

        /// <summary>
        /// アタッチルームの組み込み
        /// Note: 外部から使用する
        /// </summary>
        public async UniTask<IEnumerable<Lot>> SetAttachRooms(CancellationToken token, Predicate<Situation> pred, MapStage masterData
            , IEnumerable<string> blackList, bool freeRatio = false)
        {
            Logger.Log($"SetAttachRooms", nameof(DungeonGenerator));
            List<Lot> result = new();
            // A working copy of the blacklist grows with each chosen room file, so later
            // situations in this area draw other rooms; with a null blacklist no exclusion is
            // tracked.
            List<string> bl = blackList?.ToList();
            // Situations are collected once, before any room is attached, so situations brought in
            // by attached rooms are not revisited by this loop.
            List<Situation> objects = GetObjects<Situation>()
                .Where(v => pred(v)).ToList();

            if (objects.Count() == 0)
            {
                Logger.Log("処理対象なし.", nameof(DungeonGenerator));
            }

            foreach (Situation v in objects)
            {
                IEnumerable<Lot> lots = await SetAttachRoom(token, v, masterData, bl, freeRatio);
                bl?.AddRange(lots.Select(b => b.FileName));
                result.AddRange(lots);
            }

            return result;
        }

        /// <summary>
        /// 寄生する形でのアタッチルーム組み込み
        /// </summary>
        public async UniTask<IEnumerable<Lot>> SetAttachRoom(CancellationToken token, Situation s, MapStage masterData
            , IEnumerable<string> blackList, bool freeRatio = false)
        {
            // A lot is drawn only when the situation has no preset Tmx; with a preset Tmx the ??
            // below uses it and no file is loaded.
            Lot lot = getLot();

            Tmx room = s.Tmx ?? await selectTmx(lot.FileName);

            // A missing room, for example when no lot name was resolved, attaches nothing.
            if (room == null)
            {
                return Array.Empty<Lot>();
            }

            Logger.Log($"Attach in Attach.", LogPrefix);
            // The chosen file is blacklisted for nested draws, so a room does not attach a copy of
            // itself inside.
            List<string> bl = blackList?.ToList();
            bl?.Add(lot.FileName);
            // Nested attach points inside the chosen room are processed first, recursively. Only
            // typed, active, non-food-bank situations whose probability is 0 or wins its roll are
            // accepted, and freeRatio is on.
            IEnumerable<Lot> nestedLots = await room.SetAttachRooms(token
                , v => !(v.Type.IsNullOrEmpty()) && !v.IsLoser && !v.IsFoodBank
                       && (v.Prob == 0 || Randomizer.RandomProb(v.Prob))
                , masterData
                , bl
                , true);

            // The room is rotated to the angle derived from the situation's connection direction.
            // The returned padding is subtracted at placement, so the square padding added for
            // rotation does not shift the room.
            Vector2Int diff = room.Rotate(Quabetro.Dungeon.Util.ToAngle(s.Connection));

            // もしアタッチルーム内にスタートがあるならロスト
            foreach (Start v in room.GetObjects<Start>())
            {
                // Starts inside the attached room are marked lost, so Filtering cannot pick one of
                // them as the start.
                v.IsLoser = true;
            }

            // サイズの差分
            Vector2Int offset = (s.Scale + room.Size) / 2 - room.Size;
            // By default the room is centered in the situation's footprint: offset = (s.Scale +
            // room.Size) / 2 - room.Size, so scale (10, 10) and room (4, 6) give (3, 2). Inside
            // alignment instead pushes the room to one edge along the connection axis: the far
            // edge for North and West, the near edge for South, None and East; any other direction
            // throws.
            if (s.Align == Align.Inside)
            {
                switch (s.Connection)
                {
                    case Direction.North:
                        offset.y = s.Scale.y - room.Size.y;
                        break;
                    case Direction.None or Direction.South:
                        offset.y = 0;
                        break;
                    case Direction.West:
                        offset.x = s.Scale.x - room.Size.x;
                        break;
                    case Direction.East:
                        offset.x = 0;
                        break;
                    default:
                        throw new Exception(Game.Marker.D($"サポートしていない方角: {s.Connection}").Text);
                }

                Logger.Log($"{nameof(Align)} が {s.Align} になっているため、部屋の奥に配置します.", LogPrefix);
            }

            // The room's grid and objects are stamped in at the situation's xz position on its
            // hierarchy, and the situation itself is then marked lost.
            OverWrite(room, s.Position.ToVector2Int(false) - diff + offset, s.Hierarchy);

            // ロストアイテム
            s.IsLoser = true;

            // 次段以降に継続して組み込みを行う際の確率フリー設定
            // Note: ルートタイルの確率を 100% に...したら重複の可能性が出るので, サブタイルのロストを無効化 & 確率を 0% に..
            if (freeRatio)
            {
                // With freeRatio, the nested lots have their ratios cleared and this lot's ratio
                // is set to 0.
                foreach (Lot l in nestedLots)
                {
                    l.ClearRatio();
                }

                lot.Ratio = 0;
            }

            // The result lists the nested lots before this room's own lot.
            List<Lot> result = new();
            result.AddRange(nestedLots);
            result.Add(lot);
            return result;

            // Lot 取得
            Lot getLot()
            {
                // A preset Tmx needs no draw.
                if (s.Tmx != null)
                {
                    return default;
                }

                // A fixed file name bypasses the lottery, and this is reported through the error
                // log.
                if (!s.Fixed.IsNullOrEmpty())
                {
                    Logger.LogError(Game.Marker.D($"[{s.FileName}. {s.Id}] {nameof(s.Fixed)} に {s.Fixed} が指定されているため、抽選をおこないません.").Text);
                    return new Lot { FileName = s.Fixed };
                }

                // The situation's own attach room id takes precedence over the stage master's.
                string attachRoomId = s.AttachRoomId ?? masterData?.AttachRoomId;
                if (attachRoomId.IsNullOrEmpty())
                {
                    // Without an id, master data ids at or above the threshold throw, while lower
                    // ids log an error and attach nothing.
                    if (masterData.Id >= 1012301)
                    {
                        throw new Exception(Game.Marker.D($"[{masterData.Id}] {nameof(masterData.AttachRoomId)} に有効な値を入れてください."
                        ).Text);
                    }

                    Logger.LogError($"[{masterData.Id}] {nameof(masterData.AttachRoomId)} の値が無効です.");
                    return default;
                }

                Logger.Log($"[SetAttachRoom.{FileName}] {attachRoomId}, {s.Type}", LogPrefix);
                // Candidates must exist for the id and then for the situation's type; each step
                // throws when it finds nothing.
                List<AttachRoom> ar = Game.G.FindAttachRoomById(attachRoomId);

                if (ar.Count == 0)
                {
                    throw new Exception(Game.Marker.D("アタッチルーム Id: " + attachRoomId + " に該当するデータが存在しません.").Text);
                }

                IEnumerable<AttachRoom
                >
                    typedAr = ar.Where(v => v.Type.Equals(s.Type));

                if (typedAr.Count() == 0)
                {
                    throw new Exception(Game.Marker.D("アタッチルーム Id: " + attachRoomId + " 内に Type: " + s.Type
                                                    + " に該当するデータが存在しません."
                    ).Text);
                }

                // Blacklisted room names are excluded, and each remaining room is paired with its
                // Weight.
                IEnumerable<(AttachRoom, int)> attachRooms = typedAr.Where(v => blackList == null || !blackList.Contains(v.Name))
                    .Select(v => (v, v.Weight));

                if (attachRooms.Count() == 0)
                {
                    // When the blacklist has ruled out every candidate, the draw repeats over all
                    // rooms of this type from the same id, so duplicates become possible.
                    Logger.LogError("アタッチルームの候補がすべて使用済みです.\n重複を許可して抽選します.");
                    attachRooms = Game.G.FindAttachRoomById(attachRoomId)
                        .Where(v => s.Type.Equals(v.Type)).Select(v => (v, v.Weight));
                }

                // The weighted box picks one room from the pairs, and that room is converted into
                // a Lot.
                WeightedLotteryBox<AttachRoom> box = new(attachRooms);

                return box.Pick().ToLot();
            }

            async UniTask<Tmx> selectTmx(string name)
            {
                // An empty name means no room.
                if (name.IsNullOrEmpty())
                {
                    return default;
                }

                // At runtime the first known situation file whose name contains the lot name is
                // used, so a short name can match a longer file name; outside play mode the name
                // is used directly.
                string fileName = Application.isPlaying
                    ? TmxPool.SituationFiles.Where(v => v.Contains(name)).FirstOrDefault()
                    : name;

                return await TmxPool.Get<Tmx>(token, fileName);
            }
        }

        public override string ToString()
        {
            return $"{FileName}, {nameof(Position)}: {Position}, {nameof(Size)}: {Size}";
        }

        public void CreateFogOfWarData()
        {
            List<UnityEngine.Rect> fogs = new();

            List<FogOfWar> fowList = new();

            // トンネルの設置部分を繋げる
            foreach (Layer layer in Map)
            {
                // Cells are scanned in index order and grown into runs. area starts as an empty
                // rect and is only added to fogs once it has a size.
                UnityEngine.Rect area = default;
                foreach ((int v, int i) in layer.Data.Indexed())
                {
                    // Values 1 and 412 break out of the switch and are kept even if the wall or
                    // void checks would reject them. Wall and void cells are skipped, and every
                    // other value is fogged.
                    switch (v)
                    {
                        // 1 と 412 は霧の対象に含める
                        case 1 or 412:
                            break;
                        // 壁またはマップ外ならスキップ
                        case var _ when Util.IsWall(v) || Util.IsVoidOrUndefined(v):
                            continue;
                    }

                    // Index i maps to x = i % Width and y = i / Width; on width 8, index 19 is
                    // cell (3, 2).
                    UnityEngine.Rect r = new()
                    {
                        position = new Vector2(i % layer.Width, Mathf.FloorToInt((i - i % layer.Width) / layer.Width)),
                        size = Vector2.one
                    };

                    // A cell that canMergeSquare accepts grows the current run; any other cell
                    // closes the run and starts a new one.
                    if (!canMergeSquare(ref area, r))
                    {
                        if (area.size != Vector2.zero)
                        {
                            fogs.Add(area);
                        }

                        area = r;
                    }
                }

                if (area.size != Vector2.zero)
                {
                    fogs.Add(area);
                }

                // 細かい正方形の部分を結合する
                for (int i = 0; i < fogs.Count; i++)
                {
                    // Runs are merged pairwise: rect j is absorbed into rect i when it lies
                    // directly south with the same x and width, or directly east with the same y
                    // and height, so equal rows stack into rectangles. j advances only when
                    // nothing merges, because a removal shifts the next rect into slot j.
                    for (int j = i + 1; j < fogs.Count;)
                    {
                        UnityEngine.Rect parent = fogs[i];
                        if (canMergeSquare(ref parent, fogs[j]))
                        {
                            fogs[i] = parent;
                            fogs.RemoveAt(j);
                        }
                        else
                        {
                            j++;
                        }
                    }
                }

                // 霧情報
                List<List<UnityEngine.Rect>> grouping = new();
                // Rects that share an edge are grouped by breadth-first search; contact at a
                // corner alone does not connect them, because checkDirection requires overlap.
                // This loop empties fogs, so the list starts empty for the next layer.
                while (fogs.Count > 0)
                {
                    UnityEngine.Rect fog = fogs[0];
                    fogs.RemoveAt(0);

                    Queue<UnityEngine.Rect> queue = new();
                    queue.Enqueue(fog);
                    List<UnityEngine.Rect> parent = new();
                    while (queue.Count > 0)
                    {
                        fog = queue.Dequeue();
                        parent.Add(fog);
                        for (int i = 0; i < fogs.Count;)
                        {
                            if (checkDirection(fog, fogs[i]) == Direction.None)
                            {
                                i++;
                                continue;
                            }

                            queue.Enqueue(fogs[i]);
                            fogs.RemoveAt(i);
                        }
                    }

                    grouping.Add(parent);
                }

                foreach (List<UnityEngine.Rect> child in grouping)
                {
                    List<Vector2> points = new();
                    foreach (UnityEngine.Rect fog in child)
                    {
                        // Corners are stored relative to the group's first rect with y negated, in
                        // the order (0, 0), (w, 0), (w, -h), (0, -h).
                        Vector2 p = fog.position - child.First().position;
                        p.y = -p.y;
                        Vector2 farCorner = fog.size;
                        farCorner.y = -farCorner.y;

                        points.Add(Vector2.zero + p);
                        points.Add(new Vector2(fog.width, 0) + p);
                        points.Add(farCorner + p);
                        points.Add(new Vector2(0, -fog.height) + p);
                    }

                    // Ids are numbered from 1 in creation order across all layers.
                    FogOfWar fowInChunk = new()
                    {
                        Position = new Vector3(child.First().position.x, 0, child.First().position.y),
                        Hierarchy = layer.Hierarchy,
                        Points = points,
                        Id = fowList.Count() + 1,
                    };

                    // Each chunk is raised by the layer's Height times AreaHeight, which is
                    // HierarchyCount * CeilingHeight.
                    float offsetY = layer.Height * AreaHeight;
                    fowInChunk.Offset(Vector3.up * offsetY);
                    fowInChunk.AddMesh(points.Select(v => new Vector3(v.x, 0, v.y)).ToArray());
                    // 霧を生成
                    fowList.Add(fowInChunk);
                }
            }

            // 階段の部分の霧生成
            fowList.AddRange(GenerateStairsFog());

            // Stair fog is appended after the tile fog, overlapping pieces are then merged, and
            // only the merged fogs are registered as objects.
            AddObjects(MergeFog(fowList));

            // 四角判定
            bool canMergeSquare(ref UnityEngine.Rect parent, UnityEngine.Rect target)
            {
                // Example: a run at (2, 0) of width 1 and a cell at (3, 0) lie east of each other
                // with equal y and height, so the run becomes width 2.
                Direction direction = checkDirection(parent, target);
                // 南向きなら
                if (direction == Direction.South)
                {
                    // YMax と YMin の位置と高さが一致していたら
                    if (parent.x == target.x
                        && parent.width == target.width)
                    {
                        // 両方の高さを足して親に返す
                        parent.height += target.height;
                        return true;
                    }
                }
                // 東向きなら
                else if (direction == Direction.East)
                {
                    // XMax と YMin の位置と高さが一致していたら
                    if (parent.y == target.y
                        && parent.height == target.height)
                    {
                        // 両方の幅を足して親に返す
                        parent.width += target.width;
                        return true;
                    }
                }

                return false;
            }
        }

        private IEnumerable<FogOfWar> GenerateStairsFog()
        {
            // Stair fog ids continue from the number of fog objects already registered, minus one.
            int offset = GetObjects<FogOfWar>().Count()-1;
            List<FogOfWar> fows = new();
            // Only stairs at whole-number x and z positions get fog.
            foreach (AreaStair s in GetObjects<AreaStair>().Where(v => v.Position.x % 1 == 0 && v.Position.z % 1 == 0))
            {
                FogOfWar fow = new() { Position = s.Position, Points = new(), Id = offset++, };
                // y を上に持っていく
                fow.LocalOffset(Vector3.Scale(Vector3.up, s.Position));

                float angle = s.Rotate;
                // 0f は南向き
                // 90f は東向き
                // 180f は北向き
                // 270f は西向き
                if (angle == 90 || angle == 270)
                {
                    // 縦横反転させる
                    fow.Scale = new Vector2Int(s.Scale.y, s.Scale.x);
                }
                else
                {
                    fow.Scale = s.Scale;
                }

                // 階段の霧の位置をマップ座標に合わせる
                fow.LocalOffset(new Vector3(0, 0, fow.Scale.y));

                // The mesh is the four corners of the scaled footprint, listed as (0, 0), (w, 0),
                // (0, h), (w, h).
                List<Vector2> ps = new() { Vector2.zero, new(fow.Scale.x, 0), new(0, fow.Scale.y), fow.Scale };

                fow.AddMesh(ps.Select(p => new Vector3(p.x, 0, p.y)).ToArray());

                fows.Add(fow);
            }

            return fows;
        }

        private bool CanMergeFog(FogOfWar parent, FogOfWar target)
        {
            // Two fogs merge when any of the target's points, moved to world space by adding its
            // position with y negated into z, lies inside the parent.
            foreach (Vector2 p in target.Points)
            {
                if (parent.Contains(new Vector3(p.x + target.Position.x, 0, -p.y + target.Position.z)))
                {
                    return true;
                }
            }

            return false;
        }

        private IEnumerable<FogOfWar> MergeFog(List<FogOfWar> fogs)
        {
            List<FogOfWar> result = new();
            // Fogs are gathered by breadth-first search into connected groups. Each group's first
            // fog absorbs the others' points, translated by their position difference from it, and
            // is the only fog returned for that group.
            while (fogs.Count() > 0)
            {
                FogOfWar parent = fogs[0];

                Queue<FogOfWar> queue = new();
                queue.Enqueue(parent);
                fogs.RemoveAt(0);
                List<FogOfWar> children = new();
                while (queue.Count > 0)
                {
                    FogOfWar fog = queue.Dequeue();
                    children.Add(fog);
                    for (int i = 0; i < fogs.Count();)
                    {
                        if (!CanMergeFog(fog, fogs[i]))
                        {
                            i++;
                            continue;
                        }

                        queue.Enqueue(fogs[i]);
                        fogs.RemoveAt(i);
                    }
                }

                // 子をマージ
                foreach (FogOfWar fow in children.Skip(1))
                {
                    // 親からの距離を求めておく
                    Vector3 dis = fow.Position - parent.Position;

                    // マージされるメッシュの位置計算をする
                    Vector3[] add = fow.Points.Select(p => new Vector3(p.x + dis.x, dis.y, p.y - dis.z)).ToArray();

                    // メッシュを加える
                    parent.AddMesh(add);
                }
                result.Add(parent);
            }

            return result;
        }

        /// <summary>
        /// マップデータの地形変化を反映する
        /// </summary>
        public void ApplyHeightMap()
        {
            // 各オブジェクトに対し地形情報にアクセスし反映させる
            foreach (Object obj in GetObjects<Object>())
            {
                // Height maps are looked up without creating new ones, so objects on levels
                // without terrain keep their height.
                HeightMap heightMap = GetHeightMap(obj.LayerNo, ((IHierarchy)obj).Clamped);
                if (heightMap == null) continue;

                // オブジェクトの xz 座標
                Vector2Int p = obj.UnityPosition().ToVector2Int(false);
                // Unity z is negated to get the map row that the height map is indexed by.
                int h = heightMap.GetHeight(p.x, -(p.y));

                obj.LocalOffset(new Vector3(0, h, 0));
            }
        }

        /// <summary>
        /// 地形のデータ操作
        /// </summary>
        public void Deformation()
        {
            // 地形変化情報を
            foreach (HeightMap heightMap in HeightMaps)
            {
                // For each terrain cell of height h > 0, the base layer's tile is copied into
                // stacked layers with hierarchy offsets 1 through h, which GetLayer creates on
                // first use; a height of 2 fills offsets 1 and 2.
                int w = Size.x;
                int d = Size.y;

                // マップから、現状指定された階、指定された深度のタイル情報を参照する。
                Layer l = GetLayer((int)heightMap.Height, heightMap.Hierarchy);

                for (int j = 0; j < d; j++)
                {
                    for (int i = 0; i < w; i++)
                    {
                        // 高さ取得
                        int height = heightMap.GetHeight(i, j);

                        // 高さ的に変化がないならスル
                        if (height == 0) continue;

                        for (int k = 1; k <= height; k++)
                        {
                            GetLayer((int)heightMap.Height, heightMap.Hierarchy, k).Set(i, j, l.Get(i, j), false);
                        }
                    }
                }
            }
        }

        /// 方角の判定
        Direction checkDirection(UnityEngine.Rect from, UnityEngine.Rect to)
        {
            // yMax は上
            bool south = from.yMax == to.yMin;
            // yMin は下
            bool north = from.yMin == to.yMax;
            // xMax は右
            bool east = from.xMax == to.xMin;
            // xMin は左
            bool west = from.xMin == to.xMax;

            // Edges are compared with y as the row index, so South means to begins at from's yMax.
            // Overlap on the other axis is also required: from (0,0,2,1) and to (1,1,1,1) give
            // South, while a to at (2,1) only touches a corner and gives None.
            bool extendWidth = from.xMax > to.xMin && from.xMin < to.xMax;
            bool extendHeight = from.yMax > to.yMin && from.yMin < to.yMax;

            if (south && extendWidth)
            {
                return Direction.South;
            }
            else if (north && extendWidth)
            {
                return Direction.North;
            }
            else if (east && extendHeight)
            {
                return Direction.East;
            }
            else if (west && extendHeight)
            {
                return Direction.West;
            }

            return Direction.None;
        }

        // --------------------------- クラス --------------------------- c.

        /// <summary>
        /// 抽選処理クラス
        /// Note: 数の上限がある配置物を抽選にかける際に使用する
        /// </summary>
        public class LotteryMachine
        {
            /// 数の上限設定
            private readonly PlacedObjectCounter counter_ = new();

            /// <summary>
            /// 抽選
            /// Note: 登場確率, 配置数の上限を基に抽選する
            /// </summary>
            public IEnumerable<Object> Screening(IEnumerable<Object> collection, IEnumerable<int> param)
            {
                // Setup prepares the cap from param; a non-empty key returned from it aborts the
                // draw with an exception naming the object type.
                string key = counter_.Setup(param);

                if (!key.IsNullOrEmpty())
                {
                    throw new Exception(Game.Marker
                        .D(collection.First().GetType().Name + " 上限数" + key)
                        .Text);
                }

                HashSet<Object> winers = new();

                // 100% は必ず配置
                winers.AddRange(
                    collection.Where(v
                            => (v as IFilterableByProb).Prob == 100)
                        // 100% で一番偉い箇所以上にある場合は捨てる処理
                        .Shuffle()
                        .Take(counter_.max_));

                // Objects at 100% are placed first, in random order, but never more than max_; if
                // they fill the cap, no other object is drawn.
                if (winers.Count == counter_.max_)
                {
                    return winers;
                }

                // 確率に応じた配置個数になるように当選
                foreach (Object v in
                         collection
                             .Where(v => !winers.Contains(v))
                             .Shuffle())
                {
                    // The remaining objects are shuffled, and each rolls its own probability until
                    // the cap is reached.
                    if ((v as IFilterableByProb).Filtering())
                    {
                        winers.Add(v);
                    }

                    if (winers.Count == counter_.max_)
                    {
                        return winers;
                    }
                }

                // まだ満たない場合はあとひくの処理
                winers.AddRange(
                    collection
                        .Where(v => !winers.Contains(v))
                        .Shuffle()
                        .Take(counter_.max_ - winers.Count())
                );

                // Any free slots are then filled with random leftovers, so the cap is reached
                // whenever enough objects exist. For max_ 3 with one 100% object and one roll won,
                // one more object is taken at random.
                return winers;
            }
        }

        /// <summary>
        /// Snapshot written by Backup and read by revert: one flat grid per displayed layer in Map
        /// order, plus the registered objects.
        /// </summary>
        private class Save
        {
            public HashSet<Object> Objects;
            public List<int[]> Grid = new();
        }
    }
}
