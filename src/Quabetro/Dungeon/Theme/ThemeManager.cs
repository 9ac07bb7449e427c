/*
 * Turns a Tiled map into themed scene objects in two phases. PrepareMapThemeData must finish
 * first. It loads the link logic helper and the theme assets for the walkable floor, not-walkable
 * floor and wall-with-torch module types. It stores them in ThemeObjectDatas and indexes which
 * module types each tile type is registered under. MakeMapTheme then merges the map layers and,
 * for each layer, runs the matching floor, remaining-tile and torch-wall processes with a shared
 * input object and a parent Transform from parentMap. Afterwards it groups in-wall torch objects
 * by grid position and has TileBase build the wall objects with the "Main" link logic; the static
 * counters only fill when UseDebugMode is on.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.ObjectGroup.ObjectCombiner;
using Quabetro.Dungeon.Theme.HeightMapExtension;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Dungeon.Theme.TileData;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Map;
using Quabetro.Dungeon.Theme.Item;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;
namespace Quabetro.Dungeon.Theme
{
    public class ThemeManager : MonoBehaviour
    {
        [Header("テーマシステムの拡張処理の外部アクセスブリッジ")]
        public AddOnDataProcessHelper AddOnDataProcessHelper = null;
        /// <summary>
        /// Tile types added to every layer's tile set before processing, so their processes run
        /// even when the layer contains no such tile.
        /// </summary>
        public List<Tiled.TileTypes> ForceCheckTileTypes = new List<Tiled.TileTypes>();
        public bool ShowLog = false;
        /// <summary>
        /// Single stopwatch shared by every process timing in printStartAndEnd; each start resets
        /// it, so process timings must not overlap.
        /// </summary>
        private Stopwatch timer_ = new Stopwatch();
        /// <summary>
        /// Created anew by each MakeMapTheme call; AttachSelfToGroupPoint reads its group point
        /// data, so calling that before MakeMapTheme meets a null reference.
        /// </summary>
        private TileBase tileBase_;

        // テストAPIでみるやつ
        public static bool UseDebugMode = false;
        /// <summary>
        /// Static, so these counters are shared by all ThemeManager instances; MakeMapTheme clears
        /// them at its start and OnDestroy replaces them.
        /// </summary>
        public static Dictionary<string, int> ObjectCounter = new Dictionary<string, int>();
        public static Dictionary<string, int> ObjectVertexCounter = new Dictionary<string, int>();
        public static Dictionary<string, int> ProcessTimeCounter = new Dictionary<string, int>();

        /// <summary>
        /// Counts occurrences per name in dic, starting a new name at 1; returns at once unless
        /// UseDebugMode is set, so the counters stay empty in normal runs.
        /// </summary>
        public static void AddObjectToCounter(string objectName, Dictionary<string, int> dic)
        {
            if (!UseDebugMode)
                return;

            if (!dic.ContainsKey(objectName))
            {
                dic.Add(objectName, 1);
            }
            else
            {
                dic[objectName]++;
            }
        }

        /// <summary>
        /// Records, once per object name, the summed vertex count of every MeshFilter under obj
        /// including inactive children, skipping filters with no shared mesh. A later object with
        /// the same name is ignored even if its meshes differ, and an object without filters is
        /// stored as 0.
        /// </summary>
        public static void AddObjectVertexCounter(GameObject obj)
        {
            if (!UseDebugMode)
                return;

            if (!ObjectVertexCounter.ContainsKey(obj.name))
            {
                var meshFilters = obj.GetComponentsInChildren<MeshFilter>(true);
                if (meshFilters.Count() > 0)
                {
                    ObjectVertexCounter.Add(obj.name,
                        meshFilters
                            .Where(i => i.sharedMesh != null)
                            .Select(i => i.sharedMesh.vertexCount)
                            .Sum()
                    );
                }
                else
                {
                    ObjectVertexCounter.Add(obj.name,0);
                }
            }
        }

        /// <summary>
        /// Lowest layer base seen by MakeMapTheme. It is not reset there, so starting from 0 it can
        /// only move down: a layer at hierarchy height -2 with Height 0 lowers it to -2.
        /// </summary>
        public float MiniFloor = 0f;
        private Theme.HeightMapExtension.HeightMapEx heightMapEx_ = new HeightMapEx();
        /// <summary>
        /// Merged layers of the current map; after the layer pass it is narrowed to layers with
        /// HierarchyOffset 0, and that narrowed list is what AttachSelfToGroupPoint passes on.
        /// </summary>
        private List<Layer> layers_ = new List<Layer>();
        #region 使用するテーマ情報
        /// <summary>
        /// Each value is a HashSet of the theme object class for its key; the getters and
        /// addNewListDataToTargetList cast it back, so a key must keep the set type
        /// initThemeObjectData gives it.
        /// </summary>
        public Dictionary<ThemeModuleTypes,object> ThemeObjectDatas = new Dictionary<ThemeModuleTypes,object>();
        #endregion


        #region 生成関連

        // 特殊ケースに向けた個別データをためる先
        public static List<Torch> WallWithTorches = new List<Torch>();
        /// <summary>
        /// Both static lists are cleared at the start of MakeMapTheme and again right after
        /// setupInWallWallWithTorches reads them, so they only hold data inside one MakeMapTheme
        /// call.
        /// </summary>
        public static List<GameObject> InWallWallWithTorches = new List<GameObject>();


        // TileTypeから対応するプロセスを検索をbindする先
        private Dictionary<TileTypes, HashSet<ThemeModuleTypes>> tileTypeToThemeModuleTypeMap_ =
            new Dictionary<TileTypes,HashSet<ThemeModuleTypes>>();
        #endregion

        /// <summary>
        /// Replaces the theme data with one empty set per module type and clears the tile type
        /// index, so loading a theme drops everything from the previous one.
        /// </summary>
        private void initThemeObjectData()
        {
            ThemeObjectDatas = new Dictionary<ThemeModuleTypes,object>(){
                { ThemeModuleTypes.WalkableFloor, new HashSet<WalkableFloorThemeObject>()},
                { ThemeModuleTypes.NotWalkableFloor, new HashSet<NotWalkableFloorThemeObject>()},
                { ThemeModuleTypes.Straight, new HashSet<StraightThemeObject>()},
                { ThemeModuleTypes.Corner, new HashSet<CornerThemeObject>()},
                { ThemeModuleTypes.Special, new HashSet<SpecialThemeObject>()},
                { ThemeModuleTypes.WallWithTorch, new HashSet<WallWithTorchThemeObject>()}
            };
            tileTypeToThemeModuleTypeMap_ = new Dictionary<TileTypes,HashSet<ThemeModuleTypes>>();
        }

        #region マップ生成処理
        /// <summary>
        /// LinkLogicData is read later, and only tile types registered by PrepareMapThemeData are
        /// processed. parentMap must hold a Transform for each module type a process uses, and
        /// always for WallWithTorch, because setupInWallWallWithTorches indexes it directly and a
        /// missing key throws.
        /// </summary>
        public void MakeMapTheme(Tiled.Tmx tmx, WallMap wallMap, Dictionary<ThemeModuleTypes,Transform> parentMap,
            DungeonThemeData dungeonThemeData, UiMap miniMap, Dictionary<Tiled.Torch,GameObject> allTorch)
        {
            // Debug Mode 取得用
            ObjectCounter.Clear();
            // The debug counters are emptied first so they describe only this map.
            ProcessTimeCounter.Clear();
            ObjectVertexCounter.Clear();
            // プロセスタグ。順番に処理される。
            List<ThemeModuleTypes> walkableFloorProcessTags = new List<ThemeModuleTypes>(){
                ThemeModuleTypes.WalkableFloor,
            };
            List<ThemeModuleTypes> notWalkableFloorProcessTags = new List<ThemeModuleTypes>(){
                ThemeModuleTypes.NotWalkableFloor,
            };
            List<ThemeModuleTypes> wallWithTorchProcessTags = new List<ThemeModuleTypes>(){
                ThemeModuleTypes.WallWithTorch,
            };
            // These two input objects are reused for every layer; the loop overwrites their
            // per-layer fields before any process sees them.
            FloorTypeThemeProcessInput floorData = new FloorTypeThemeProcessInput(){
                Tmx = tmx,
                MiniMap = miniMap,
            };
            WallTypeThemeProcessInput wallData = new WallTypeThemeProcessInput(){
                Tmx = tmx,
                MiniMap = miniMap,
                WallMap = wallMap,
                AllTorch = allTorch,
            };

            WallWithTorches.Clear();
            InWallWallWithTorches.Clear();

            Stopwatch total = new Stopwatch();
            total.Start();

            tileBase_ = new TileBase();
            layers_ = Tiled.Util.MergeLayers(tmx.Map);


            // Height maps are built for all merged layers before the loop, because each layer's
            // pass reads its own height map.
            Profiler.BeginSample("HeightMapEx_Init");
            heightMapEx_.Init(layers_);
            Profiler.EndSample();

            // WallWithTorchを作っていく
            wallData.Maps = layers_;
            wallData.GroupLog = new HashSet<TileTypes>();
            // ここに置くか、使用するテーマに合わせて入れ替える
            var wallTypesInGameObjectSummonPack = new TileTypes[] {
                TileTypes.WallWithTorch,
            };

            // Wall系の生成処理
                foreach(var layer in layers_) {
                    // Keeps the lower of MiniFloor and this layer's base, which is its hierarchy
                    // height plus its Height scaled by Tmx.AreaHeight.
                    MiniFloor = Mathf.Min(((Tiled.IHierarchy)layer).Height + layer.Height * Tiled.Tmx.AreaHeight, MiniFloor);


                    floorData.Map = layer;
                    floorData.HeightMapExData = heightMapEx_.GetLayerHeightMap(layer);

                    wallData.Map = layer;
                    wallData.GroupLog.Clear();

                    // A fresh set per layer; the passes below remove types from it as they handle
                    // them.
                    var allTileTypes = new HashSet<TileTypes>(layer.GetMapAllTileTypes());
                    allTileTypes.AddRange(ForceCheckTileTypes);

                    Profiler.BeginSample("checkOnlyEdgeOrHandrail");
                    // Must run before the floor pass so that the floor types it adds are caught by
                    // the "Floor" filter.
                    checkOnlyEdgeOrHandrail(allTileTypes);
                    Profiler.EndSample();

                    Profiler.BeginSample("Floor");
                    // Every type whose name contains "Floor" goes to the walkable pass and is
                    // removed from the set whether or not a process matched, so the next pass
                    // never sees it.
                    checkAllTileTypes(allTileTypes, "Floor",
                        (result) => walkableProcess(result, allTileTypes, parentMap, dungeonThemeData, walkableFloorProcessTags, floorData));
                    Profiler.EndSample();

                    Profiler.BeginSample("NotWalkableFloor");
                    // An empty filter hands over the whole remaining set, so every non-floor type
                    // is tried against the not-walkable tag.
                    checkAllTileTypes(allTileTypes, string.Empty,
                        (result) => notWalkableProcess(result, allTileTypes, parentMap, dungeonThemeData, notWalkableFloorProcessTags, floorData));
                    Profiler.EndSample();


                    // Torch walls are processed only when the map holds at least one Torch object,
                    // and the tile types tried are the fixed array above rather than the layer's
                    // own types.
                    if (!tmx.GetObjects<Tiled.Torch>().IsEmpty())
                    {
                        wallWithTorchProcess(wallTypesInGameObjectSummonPack, allTileTypes, parentMap,
                            dungeonThemeData, wallWithTorchProcessTags, wallData);
                    }
                }

            Profiler.BeginSample("setupInWallWallWithTorches");
            // Runs once after all layers, on every in-wall torch object added since the clear at
            // the start.
            setupInWallWallWithTorches(parentMap);
            Profiler.EndSample();

            WallWithTorches.Clear();
            InWallWallWithTorches.Clear();

            Profiler.BeginSample("Load Current Style Logic Data");
            // LinkLogicData is the helper created by PrepareMapThemeData; without that call this
            // line throws.
            var linkLogicData = LinkLogicData.TryGetDataByName("Main");
            Profiler.EndSample();

            // 壁系
            layers_ = layers_.Where(i => i.HierarchyOffset == 0).ToList();

            // From here layers_ holds only layers with HierarchyOffset 0. The wall steps run in
            // order: MakeData builds tile data from the height maps, ProcessWallLayer works on
            // that data, and CreateWallTypeObjects spawns the objects and receives this manager as
            // an argument.
            Stopwatch totalSide = new Stopwatch();
            totalSide.Start();
            Profiler.BeginSample("TileBase_.MakeData");
            tileBase_.MakeData(tmx, layers_, heightMapEx_);
            Profiler.EndSample();

            // 各タイルのタイプ判定
            // Groupを使用する最基礎情報になる
            Profiler.BeginSample("TileBase_.ProcessWallLayer");
            tileBase_.ProcessWallLayer(tmx, layers_);
            Profiler.EndSample();

            Profiler.BeginSample("TileBase_.CreateWallTypeObjects");
            tileBase_.CreateWallTypeObjects(layers_, parentMap, linkLogicData, dungeonThemeData, this);
            Profiler.EndSample();
            totalSide.Stop();
            Log(string.Format("壁系の生成とPTPグルーピングの処理時間：{0}", totalSide.ElapsedMilliseconds / 1000f));

            // 全体終了報告
            total.Stop();
            Log(string.Format("ThemeManageの合計処理時間：{0}", total.ElapsedMilliseconds / 1000f));
        }

        /// <summary>
        /// The enum name minus its last character: "EdgeA" gives "Edge" and "HandrailA" gives
        /// "Handrail", the markers searched for in tile type names.
        /// </summary>
        private string edge_ = TileTypes.EdgeA.ToString().Substring(0, TileTypes.EdgeA.ToString().Length - 1);
        private string handrail_ = TileTypes.HandrailA.ToString().Substring(0, TileTypes.HandrailA.ToString().Length - 1);
        /// <summary>
        /// Reused buffer of floor type names derived for the current layer; emptied on each call.
        /// </summary>
        private HashSet<string> toFloorList = new HashSet<string>();
        private string floorStr_ = "Floor";
        /// <summary>
        /// Gives a layer with edge or handrail tiles the matching floor types. Each type name
        /// containing Edge or Handrail has that part replaced by Floor, so EdgeA becomes FloorA,
        /// and the result is parsed back into TileTypes and added. Enum.Parse throws if a derived
        /// name is not a TileTypes member.
        /// </summary>
        private void checkOnlyEdgeOrHandrail(HashSet<TileTypes> allTileTypes)
        {
            bool hasFloor = false;
            toFloorList.Clear();
            toFloorList.AddRange(allTileTypes.Where(i => i.ToString().Contains(edge_) || i.ToString().Contains(handrail_))
                .Select(i =>
                {
                    var typeName = i.ToString();
                    if (typeName.Contains(edge_))
                    {
                        return typeName.Replace(edge_, floorStr_);
                    }
                    if (typeName.Contains(handrail_))
                    {
                        return typeName.Replace(handrail_, floorStr_);
                    }

                    if (typeName.Contains(floorStr_))
                    {
                        hasFloor = true;
                    }

                    return string.Empty;
                }));
            // Removes the empty string the selector returns when neither replacement applies.
            toFloorList.Remove(string.Empty);

            if (hasFloor)
                // もともとFloorがあったら無視
                return;
            if (toFloorList.Valid())
            {
                var tiles = toFloorList.Select(i => Enum.Parse<TileTypes>(i));
                allTileTypes.AddRange(tiles);
            }
        }

        /// <summary>
        /// Groups in-wall torch objects by x and z rounded to whole units, so objects stacked in
        /// one column share a key: (2.4, 0, 3.6) and (1.6, 2, 4.4) both map to (2, 4). Each group
        /// then goes to the multi group point add-on as one entity.
        /// </summary>
        private void setupInWallWallWithTorches( Dictionary<ThemeModuleTypes,Transform> parentMap)
        {
            var tmpInWallWallWithTorches = new Dictionary<Vector2Int, List<GameObject>>();
            foreach (var InWallWallWithTorch in InWallWallWithTorches)
            {
                var key = new Vector2Int(Mathf.RoundToInt(InWallWallWithTorch.transform.position.x), Mathf.RoundToInt(InWallWallWithTorch.transform.position.z));
                if (!tmpInWallWallWithTorches.ContainsKey(key))
                {
                    tmpInWallWallWithTorches.Add(key,new List<GameObject>(){InWallWallWithTorch});
                }
                else
                {
                    tmpInWallWallWithTorches[key].Add(InWallWallWithTorch);
                }
            }

            var joinParentWallWithTorch = parentMap[ThemeModuleTypes.WallWithTorch];
            // One entity instance is refilled for every group, so each call overwrites the fields
            // set for the previous group.
            var andPointPack = new GroupPointProcessMultiEntity();
            foreach (var (_, gameObjects) in tmpInWallWallWithTorches)
            {
                // The y range spans the group's lowest and highest object, e.g. objects at y 1 and
                // 3 give (1, 3); the 999 and -999 starts clip values beyond them.
                float minY = 999, maxY=-999;
                minY = Mathf.Min(minY, gameObjects.Min(i => i.transform.position.y));
                maxY= Mathf.Max(maxY, gameObjects.Max(i => i.transform.position.y));
                
                andPointPack.Container = joinParentWallWithTorch;
                // The first object's name stands for the whole group.
                andPointPack.ProcessGameObjectName = gameObjects[0].name;
                andPointPack.GroupObjects = gameObjects;
                andPointPack.TotalLength = 1;
                andPointPack.YRange = new Vector2(minY, maxY); ;
                SetupGroupPointMulti(andPointPack);
            }
        }

        /// <summary>
        /// Hands g to the add-on helper under the AutoSetupGroupPointProcess name; nothing happens
        /// when g is reported null or no helper is assigned.
        /// </summary>
        public void SetupGroupPoint(UnityEngine.GameObject g)
        {
            if (g.IsNull())
                return;
            AddOnDataProcessHelper?.TryDoAddOnProcessWithNameFilter(g, "AutoSetupGroupPointProcess");
        }

        /// <summary>
        /// Same hand-off as SetupGroupPoint for a whole group entity, without a null check on the
        /// entity.
        /// </summary>
        public void SetupGroupPointMulti(GroupPointProcessMultiEntity entity)
        {
            AddOnDataProcessHelper?.TryDoAddOnProcessWithNameFilter(entity, "AutoSetupGroupPointProcessMulti");
        }

        /// <summary>
        /// Single entity reused by every AttachSelfToGroupPoint call; each call overwrites all four
        /// inputs before use.
        /// </summary>
        private AddSelfToTargetGroupPointEntity attachSelfToGroupPointEntity_ = new AddSelfToTargetGroupPointEntity();
        /// <summary>
        /// Tries to add g to an existing group point using the tile, tileBase_'s per-layer group
        /// point data, the map and the current layers_. If the add-on does not report success, g
        /// gets its own group point through SetupGroupPoint instead.
        /// </summary>
        public void AttachSelfToGroupPoint(Tiled.Object tile, GameObject g, Tiled.Tmx tmx)
        {
            if (g.IsNull())
                return;
            attachSelfToGroupPointEntity_.Target = new KeyValuePair<Tiled.Object, UnityEngine.GameObject>(tile, g);
            attachSelfToGroupPointEntity_.PerLayerGroupPointDatas = tileBase_.PerLayerGroupPointDatas;
            attachSelfToGroupPointEntity_.Tmx = tmx;
            attachSelfToGroupPointEntity_.Maps = layers_;

            AddOnDataProcessHelper?.TryDoAddOnProcessWithNameFilter(attachSelfToGroupPointEntity_, "AutoAddSelfToTargetGroupPointProcess");
            if (!attachSelfToGroupPointEntity_.IsSuccess)
                SetupGroupPoint(g);
        }

        // テーマが無いときも使用する「座標を検索して対応するテーマの生成」への対応
        private void checkAllTileTypes(HashSet<Tiled.TileTypes> checkTileTypeList, string filter,
            System.Action<IEnumerable<Tiled.TileTypes>> result)
        {
            // With a filter, a lazy Where over the same set is passed, so the callback must copy
            // it before removing items, as the process methods do with ToArray.
            if (!string.IsNullOrEmpty(filter))
            {
                result(checkTileTypeList.Where(i => i.ToString().Contains(filter)));
            }
            else
            {
                result(checkTileTypeList);
            }
        }

        #region プロセスワーク
        /// <summary>
        /// Runs the walkable floor theme object for each given tile type whose registered module
        /// types include every tag in processTags, then removes the type from allTileTypes. ToArray
        /// copies first because tileTypes can be a lazy view of allTileTypes, and removing from a
        /// HashSet while enumerating it throws.
        /// </summary>
        private void walkableProcess(IEnumerable<Tiled.TileTypes> tileTypes, HashSet<Tiled.TileTypes> allTileTypes,
            Dictionary<ThemeModuleTypes,Transform> parentMap,
            DungeonThemeData dungeonThemeData, List<ThemeModuleTypes> processTags, FloorTypeThemeProcessInput data)
        {
            foreach (var tileType in tileTypes.ToArray())
            {
                // Unregistered types come back as a set holding only Unknown, which contains none
                // of the tags, so they are skipped.
                var currentThemeModuleTypes = TryFindThemeModuleWithTileType(tileType);

                if (currentThemeModuleTypes.IsContainsAllElements(processTags))
                {
                    doProcess(GetWalkableFloorThemeObjectData(tileType), parentMap, dungeonThemeData, data);
                }

                // 消す
                allTileTypes.Remove(tileType);
            }
        }

        
        /// <summary>
        /// Same flow as walkableProcess with the not-walkable floor data; here tileTypes is
        /// allTileTypes itself, which makes the ToArray copy required.
        /// </summary>
        private void notWalkableProcess(IEnumerable<Tiled.TileTypes> tileTypes, HashSet<Tiled.TileTypes> allTileTypes,
            Dictionary<ThemeModuleTypes,Transform> parentMap,
            DungeonThemeData dungeonThemeData, List<ThemeModuleTypes> processTags, FloorTypeThemeProcessInput data)
        {
            foreach (var tileType in tileTypes.ToArray())
            {
                var currentThemeModuleTypes = TryFindThemeModuleWithTileType(tileType);

                if (currentThemeModuleTypes.IsContainsAllElements(processTags))
                {
                    doProcess(GetNotWalkableFloorThemeObjectData(tileType), parentMap, dungeonThemeData, data);
                }

                // 消す
                allTileTypes.Remove(tileType);
            }
        }

        /// <summary>
        /// Same flow for torch walls, using the shared wall input that carries the torch objects
        /// and wall map.
        /// </summary>
        private void wallWithTorchProcess(IEnumerable<Tiled.TileTypes> tileTypes,
            HashSet<Tiled.TileTypes> allTileTypes,
            Dictionary<ThemeModuleTypes,Transform> parentMap, DungeonThemeData dungeonThemeData,
            List<ThemeModuleTypes> processTags, WallTypeThemeProcessInput data)
        {
            foreach (var tileType in tileTypes.ToArray())
            {
                var currentThemeModuleTypes = TryFindThemeModuleWithTileType(tileType);

                if (currentThemeModuleTypes.IsContainsAllElements(processTags))
                {
                    var processData = GetWallWithTorchThemeObjectData(tileType);
                    // Set only when processData provides IFaceCheckData; otherwise the wall input
                    // keeps the value it already held.
                    if (processData is IFaceCheckData checkData)
                        data.FaceCheckData = checkData;
                    
                    doProcess(processData, parentMap, dungeonThemeData, data);
                }

                // 消す
                allTileTypes.Remove(tileType);
            }
        }

        /// <summary>
        /// Drives one theme object through its interfaces: records it as owner on an input that
        /// accepts one, binds the theme data, sets its spawn parent from parentMap by module type,
        /// then calls DoProcess for the input type it accepts. Because of ?., each cast argument is
        /// evaluated only when the process implements that interface. process must implement
        /// IEnableGetThemeTypes, or the log call dereferences null.
        /// </summary>
        private void doProcess(object process, Dictionary<ThemeModuleTypes,Transform> parentMap,
            DungeonThemeData dungeonThemeData, object data = null)
        {
            var convertProcess = process as IEnableGetThemeTypes;
            if (data is IOwnerTypeInfo ownerData)
                ownerData.OwnerTypeInfo = convertProcess;
            
            printStartAndEnd(convertProcess.GetProcessClassName(), convertProcess.GetTileType());

            (process as IBindThemeMaker)?.BindThemeData(dungeonThemeData);
            (process as ISpawnContainer)?.SetContainer(parentMap[convertProcess.GetThemeModuleType()]);
            (process as IThemeProcess<FloorTypeThemeProcessInput>)?.DoProcess((FloorTypeThemeProcessInput)data);
            (process as IThemeProcess<WallTypeThemeProcessInput>)?.DoProcess((WallTypeThemeProcessInput)data);

            printStartAndEnd(convertProcess.GetProcessClassName(), convertProcess.GetTileType(),true);
        }

        /// <summary>
        /// Logs a process start or end when ShowLog or UseDebugMode is on and className is not
        /// empty. A start resets and restarts timer_. An end stops it, logs the seconds and, in
        /// debug mode, counts a ProcessTimeCounter entry whose key includes the elapsed time, so
        /// equal types with different timings get separate entries.
        /// </summary>
        private void printStartAndEnd(string className, Tiled.TileTypes tileType, bool isEnd = false)
        {
            if ((ShowLog || UseDebugMode) && !string.IsNullOrEmpty(className))
            {
                if (isEnd)
                {
                    Log(string.Format("【{0}|{1}】Process End", className, tileType));
                }
                else
                {
                    Log(string.Format("Start【{0}|{1}】Process", className, tileType));
                }

                if (isEnd)
                {
                    timer_.Stop();
                    Log(string.Format("{0}の置換処理時間：{1}", tileType, timer_.ElapsedMilliseconds / 1000f));
                    if (ShowLog || UseDebugMode)
                    {
                        AddObjectToCounter(
                            $"処理のデータタイプ(ProcessDataName):{className} || タイルの種類(Tile Type): {tileType}\n L 処理時間(CostTime):{timer_.ElapsedMilliseconds / 1000f}ms",
                            ProcessTimeCounter);
                    }
                }
                else
                {
                    timer_.Reset();
                    Log(string.Format("Start {0} Type Process", tileType));
                    timer_.Start();
                }
            }
        }
        #endregion

        #region MakeData用
        /// <summary>
        /// Returns the live set stored in the index, so changes by a caller alter the index;
        /// unregistered types get a new set holding only Unknown.
        /// </summary>
        public HashSet<ThemeModuleTypes> TryFindThemeModuleWithTileType(Tiled.TileTypes tileType)
        {
            if (tileTypeToThemeModuleTypeMap_.ContainsKey(tileType))
                return tileTypeToThemeModuleTypeMap_[tileType];

            return new HashSet<ThemeModuleTypes>() { ThemeModuleTypes.Unknown };
        }

        /// <summary>
        /// First loaded object whose CheckData tile type equals the given type, or null when none
        /// matches; throws if initThemeObjectData has not built ThemeObjectDatas.
        /// </summary>
        public WalkableFloorThemeObject GetWalkableFloorThemeObjectData(Tiled.TileTypes targetTmxType)
        {
            return ((HashSet<WalkableFloorThemeObject>)ThemeObjectDatas[ThemeModuleTypes.WalkableFloor])
                .FirstOrDefault(i => i.CheckData.TileType.Equals(targetTmxType));
        }
        
        /// <summary>
        /// Same lookup in the not-walkable floor set.
        /// </summary>
        public NotWalkableFloorThemeObject GetNotWalkableFloorThemeObjectData(Tiled.TileTypes targetTmxType)
        {
            return ((HashSet<NotWalkableFloorThemeObject>)ThemeObjectDatas[ThemeModuleTypes.NotWalkableFloor])
                .FirstOrDefault(i => i.CheckData.TileType.Equals(targetTmxType));
        }

        /// <summary>
        /// Same lookup in the wall-with-torch set.
        /// </summary>
        public WallWithTorchThemeObject GetWallWithTorchThemeObjectData(Tiled.TileTypes targetTmxType)
        {
            return ((HashSet<WallWithTorchThemeObject>)ThemeObjectDatas[ThemeModuleTypes.WallWithTorch])
                .FirstOrDefault(i => i.CheckData.TileType.Equals(targetTmxType));
        }
        #endregion

        /// <summary>
        /// Resets and reloads all theme data for themeName. The link logic helper loads from the
        /// label themeName_LinkLogicData. Each module type with assets then loads through Toybox
        /// from the label themeName_Type, for example Cave_WalkableFloor for a theme named Cave,
        /// while the other types keep empty sets. Loads run one after another, each given
        /// cancellationToken.
        /// </summary>
        public async UniTask PrepareMapThemeData(string themeName, System.Threading.CancellationToken cancellationToken)
        {
            if (UseDebugMode)
            {
                // Debug mode forces logging on, and ShowLog stays on afterwards.
                ShowLog = true;
            }
            initThemeObjectData();

            LinkLogicData = new LinkLogicDataHelper();
            await LinkLogicData.Init(new LoadDataInitDataPack<LinkLogicData>
            {
                LoadLabelName = themeName + "_LinkLogicData"
            },cancellationToken);
            
            foreach (ThemeModuleTypes type in Enum.GetValues(typeof(ThemeModuleTypes)))
            {
                var labelName = string.Join("_", themeName, type.ToString());
                
                switch (type)
                {
                    case ThemeModuleTypes.WalkableFloor:
                        Debug.Log($"themeName:{themeName} labelName: {labelName}");
                        var walkableFloorAssets =
                            await Toybox.Instance.LoadAssetsByLabel<WalkableFloorThemeObject>(labelName,cancellationToken);
                        addNewListDataToTargetList(type, walkableFloorAssets);
                        break;
                    case ThemeModuleTypes.NotWalkableFloor:
                        Debug.Log($"themeName:{themeName} labelName: {labelName}");
                        var notWalkableFloorAssets =
                            await Toybox.Instance.LoadAssetsByLabel<NotWalkableFloorThemeObject>(labelName,cancellationToken);
                        addNewListDataToTargetList(type, notWalkableFloorAssets);
                        break;
                    case ThemeModuleTypes.WallWithTorch:
                        Debug.Log($"themeName:{themeName} labelName: {labelName}");
                        var wallWitchTorchAssets =
                            await Toybox.Instance.LoadAssetsByLabel<WallWithTorchThemeObject>(labelName,cancellationToken);
                        addNewListDataToTargetList(type, wallWitchTorchAssets);
                        break;
                    default:
                        break;
                }
            }

            // Completes at once; every load above has already been awaited.
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// A null list only logs a warning and leaves that module's set empty. Otherwise each item
        /// is indexed by tile type first, then cast into the module's set, where an item of another
        /// class makes Cast throw.
        /// </summary>
        private void addNewListDataToTargetList<T>(ThemeModuleTypes type, IList<T> datas)
        {
            if (datas == null)
            {
                LogWarning($"{type}のデータが見つかりませんでした。\nデータが存在してないか？または、アドレステーブルを更新してみてください");
                return;
            }
            // データをつんで
            tryAddNewTileTypeToThemeModuleTypeMap(datas);
            // bindだー
            switch (type)
            {
                case ThemeModuleTypes.WalkableFloor:
                    ((HashSet<WalkableFloorThemeObject>)ThemeObjectDatas[type]).AddRange(datas.Cast<WalkableFloorThemeObject>().ToList());
                    break;
                case ThemeModuleTypes.NotWalkableFloor:
                    ((HashSet<NotWalkableFloorThemeObject>)ThemeObjectDatas[type]).AddRange(datas.Cast<NotWalkableFloorThemeObject>().ToList());
                    break;
                case ThemeModuleTypes.WallWithTorch:
                    ((HashSet<WallWithTorchThemeObject>)ThemeObjectDatas[type]).AddRange(datas.Cast<WallWithTorchThemeObject>().ToList());
                    break;
                default:
                    // いりませぬ
                    break;
            }
        }

        /// <summary>
        /// Builds the tile type to module type index from each item's GetTypePack and skips items
        /// that do not implement IEnableGetThemeTypes. A tile type listed under several modules
        /// collects all of them, e.g. one in both floor sets maps to WalkableFloor and
        /// NotWalkableFloor.
        /// </summary>
        private void tryAddNewTileTypeToThemeModuleTypeMap<T>(IEnumerable<T> datas)
        {
            foreach (T data in datas)
            {
                Logger.Log("Load: " + data.ToString(), "ThemeManager");
                if (data is not IEnableGetThemeTypes info)
                    continue;

                // ExcelDataからの情報の分解
                var (tileType, moduleType, haveProcessTileTypes) = info.GetTypePack();
                
                // 整理
                // ThemeModuleTypes は どのテーマでも可能性がある
                if (!tileTypeToThemeModuleTypeMap_.ContainsKey(tileType))
                {
                    tileTypeToThemeModuleTypeMap_.Add(tileType, new HashSet<ThemeModuleTypes>() { moduleType });
                    continue;
                }

                tileTypeToThemeModuleTypeMap_[tileType].Add(moduleType);
            }
        }

        #region 処理系
        /// <summary>
        /// Times action synchronously and logs the seconds; if action throws, nothing is logged.
        /// </summary>
        private void timeCheckBlock(string title, System.Action action)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            action.Invoke();
            timer.Stop();
            Log(string.Format("{0}の処理時間：{1}", title, timer.ElapsedMilliseconds / 1000f));
        }
        #endregion

        /// <summary>
        /// Replaces the static counters rather than clearing them, so code still holding the old
        /// dictionaries keeps their contents.
        /// </summary>
        private void OnDestroy()
        {
            ObjectCounter = new Dictionary<string, int>();
            ObjectVertexCounter = new Dictionary<string, int>();
            ProcessTimeCounter = new Dictionary<string, int>();
        }

        /// <summary>
        /// In play mode logs go to the project Logger tagged ThemeManager; otherwise they go to the
        /// Unity console. LogWarning below splits the same way.
        /// </summary>
        private void Log(object log)
        {
            if (Application.isPlaying)
            {
                global::Logger.Log(log.ToString(),"ThemeManager");
            }
            else
            {
                Debug.Log(log);
            }
        }
        private void LogWarning(object log)
        {
            if (Application.isPlaying)
            {
                global::Logger.LogWarning(log.ToString(), "ThemeManager");
            }
            else
            {
                Debug.LogWarning(log);
            }
        }
        #endregion

        #region テスト用API
        /// <summary>
        /// Set by PrepareMapThemeData and read by MakeMapTheme for the Main link logic.
        /// </summary>
        public LinkLogicDataHelper LinkLogicData;
        #endregion
    }
}
