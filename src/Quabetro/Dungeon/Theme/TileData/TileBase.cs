/*
 * Turns a layered tile map into wall objects. MakeData records a neighbourhood entry for each
 * non-void tile and each mapped structure tile, grouped by layer index. ProcessWallLayer then
 * rewrites the shape flags of wall entries, turning many of them into the single-grid shape. It
 * also carries that change to the same position on the layers above and below.
 * CreateWallTypeObjects reads the flags in a fixed order, groups the tiles and instantiates one
 * prefab per tile position. When it reaches the end-point flag, it also builds the straight runs
 * in PerLayerGroupPointDatas and gives each one a GroupPoint object. The three calls share
 * AllTileAroundTileDatas, AllMappingTiles, ProcessedTileDatas and PerLayerGroupPointDatas, so
 * MakeData has to run before the other two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Dungeon.Theme.HeightMapExtension;
using Quabetro.Dungeon.Theme.Item;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Theme.TileHeightProcess;
using Quabetro.Dungeon.Theme.TileProcessSelector;
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using UnityEngine.Profiling;
using Object = UnityEngine.Object;

namespace Quabetro.Dungeon.Theme.TileData
{
     /// <summary>
     /// An instance keeps its results between calls. MakeData appends to AllTileAroundTileDatas,
     /// and the group setup appends to PerLayerGroupPointDatas. Nothing here clears either
     /// collection, so a second call adds to the results of the first.
     /// </summary>
     public class TileBase
     {
          /// <summary>
          /// Set once, in the constructor. It holds the integer tile ids of each tile family, and
          /// the rest of the class filters entries against these arrays.
          /// </summary>
          public MapChipCatalogs MapChipCatalogs
          {
               get;
               protected set;
          }
          
          /// <summary>
          /// Keyed by index into the mapData list. A position can hold two entries when it has a
          /// non-void tile and is also mapped by a structure, because MakeData adds in two passes
          /// and never deduplicates.
          /// </summary>
          public Dictionary<int /*layerIndex*/, List<AroundTileDataBase>> AllTileAroundTileDatas
          {
               get;
               protected set;
          } = new Dictionary<int, List<AroundTileDataBase>>();
          
          /// <summary>
          /// Read in this class only to skip positions that are already consumed. It is also handed
          /// to the height process; nothing in this class adds to it.
          /// </summary>
          public Dictionary<int /*layerIndex*/ , HashSet<Vector2Int>> ProcessedTileDatas = new Dictionary<int, HashSet<Vector2Int>>();
          public Dictionary<int /*layerIndex*/ , HashSet<Vector2Int>> HasAroundTileDataPositions
          {
               get;
               protected set;
          } = new Dictionary<int, HashSet<Vector2Int>>();
          
          
          /// <summary>
          /// Replaced by the argument of MakeData, then passed into each process selector.
          /// </summary>
          public HeightMapEx HeightMapEx = new ();
          /// <summary>
          /// Pairs of layer and position mapped by IMappable objects, minus every tile mapped by a
          /// Stair. Rebuilt on each MakeData call.
          /// </summary>
          public HashSet<KeyValuePair<Layer, Vector2Int>> AllMappingTiles = new HashSet<KeyValuePair<Layer, Vector2Int>>();
          /// <summary>
          /// Each entry is a straight run of wall-like tiles on one layer. Its Id equals its list
          /// index plus one, because the Id is set to the list count plus one and the run is added
          /// before any other run starts.
          /// </summary>
          public List<WallGroupData> PerLayerGroupPointDatas = new List<WallGroupData>();
          
          /// <summary>
          /// One straight run. GroupPointDatas holds the positions on the ground layer, and
          /// SubGroupPointDatas holds the parts of the run that continue on the layers above.
          /// </summary>
          public class WallGroupData
          {
               /// <summary>
               /// -1 means the run has no tile yet. The grouping code treats Id &gt; 0 as "open"
               /// and Id &lt; 0 as "not started", and gives the Id when the first tile is added.
               /// </summary>
               public int Id = -1;
               
               /// <summary>
               /// 該当マスがMappingで設定されているタイルの場合は指定されない。(ex.ビル間の通路に自動生成される邪魔な壁群。タイルは置かれていないがMappingによってあるのは確定されている)
               /// </summary>
               public int GroundLayerIndex = -1;

               /// <summary>
               /// Holds the direction flag of the run, which is the horizontal-straight or the
               /// vertical-straight flag string.
               /// </summary>
               public FlagData FlagData = new FlagData();
               
               /// <summary>
               /// Positions in scan order, so entry 0 is the run's start. The group setup assumes
               /// at least one entry.
               /// </summary>
               public List<Vector2Int> GroupPointDatas = new List<Vector2Int>();
               
               /// <summary>
               /// [0] => Layer Index, [1] => GroupPointDatas Positions
               /// </summary>
               public List<KeyValuePair<int, List<Vector2Int>>> SubGroupPointDatas = new List<KeyValuePair<int, List<Vector2Int>>>();
               
               /// <summary>
               /// Filled in by setupPerLayerGroupInfo after it creates the group's GameObject.
               /// </summary>
               public GroupPoint GroupPoint;

               /// <summary>
               /// The ground list is checked only when the layer key matches; otherwise only the
               /// first sub entry with that key is checked. Example: with GroundLayerIndex 0,
               /// points (3,5),(4,5) and sub entry (1, [(3,5)]), (0,(4,5)) gives true, (1,(3,5))
               /// gives true and (1,(4,5)) gives false.
               /// </summary>
               public bool HasTilePosition(KeyValuePair<int, Vector2Int> tilePosition)
               {
                    if (GroundLayerIndex == tilePosition.Key) // Layerに対応したほうだけ評価を行う（違うLayerのときは実質False扱い）
                    {
                         if (this.GroupPointDatas.Contains(tilePosition.Value))
                         {
                              return true;
                         }
                    }

                    // 以下で触れるSubのデータは必ずTargetLayerの情報がOriginでない場合においても、補正したものに限られるため、このSubだけで判定して良い。
                    
                    int toIndex = this.SubGroupPointDatas.FindIndex(i => i.Key == tilePosition.Key);
                    if (toIndex >= 0) // -1の場合はhitしなかった（ということにしとく）
                    {
                         if (this.SubGroupPointDatas[toIndex].Value.Contains(tilePosition.Value))
                         {
                              return true;
                         }
                    }
                    
                    // 見つからなかった
                    return false;
               }
          };
          
          /// <summary>
          /// wall以外の必要データを読み込んでおく場所
          /// </summary>
          public TileBase() { preDataInit();}

          /// <summary>
          /// Flag names are cached as strings because FlagData compares by string. These two also
          /// mark the direction of each run.
          /// </summary>
          private string horizontalStraightStr_ = CommonWallFlags.ObjectType_HorizontalStraight_C.ToString();
          private string verticalStraightStr_ = CommonWallFlags.ObjectType_VerticalStraight_C.ToString();
          
          /// <summary>
          /// Sorts enum values into inclusive ranges: walls 61–80, floors 81–100, edges 101–120 and
          /// handrails 121–140. Each family also gets its single named "A" value. For example,
          /// value 90 goes into FloorTypes.
          /// </summary>
          private void preDataInit()
          {
               // Every enum value at or above 241 is dropped first. The named "A" values are
               // tested against this filtered sequence, so each one lands in its catalog only if
               // it is below 241.
               var tileTypes = ((IEnumerable<TileTypes>)Enum.GetValues(typeof(TileTypes))).Cast<TileTypes>().Where(i => (int)i < 241);
               MapChipCatalogs = new MapChipCatalogs();
               // && binds tighter than ||, so the test reads as (81..100) or FloorA.
               MapChipCatalogs.FloorTypes = tileTypes.Where(i => (int)i >= 81 && (int)i <= 100 || i == TileTypes.FloorA).Select(i => (int)i).ToArray();
               MapChipCatalogs.WallTypes = tileTypes.Where(i => (int)i >= 61 && (int)i <= 80 || i == TileTypes.WallA).Select(i => (int)i).ToArray();
               MapChipCatalogs.EdgeTypes = tileTypes.Where(i => (int)i >= 101 && (int)i <= 120 || i == TileTypes.EdgeA).Select(i => (int)i).ToArray();
               MapChipCatalogs.HandrailTypes = tileTypes.Where(i => (int)i >= 121 && (int)i <= 140 || i == TileTypes.HandrailA).Select(i => (int)i).ToArray();
               MapChipCatalogs.WaterTypes = tileTypes.Where(i => i == TileTypes.WaterA).Select(i => (int)i).ToArray();
          }
          
          /// <summary>
          /// Three passes: grid tiles of every layer, then tiles mapped by structures, then the
          /// mapped-tile set. Records are appended, not replaced.
          /// </summary>
          public void MakeData(Tmx tmx, List<Layer> mapData, HeightMapEx heightMapEx)
          {
               var useMapChips = this.MapChipCatalogs.GetAllTypes();
               
               // Kept so that CreateWallTypeObjects can pass the same height data to each process
               // selector.
               this.HeightMapEx = heightMapEx;

               // The loop index is the key under which entries are stored. processLayer's
               // neighbour-layer steps of +1 and -1 therefore move between neighbouring entries of
               // mapData.
               for (int layerIndex = 0; layerIndex < mapData.Count; layerIndex++)
               {
                    Profiler.BeginSample("TileBase_.MakeData.LoopMapData");
                    var map = mapData[layerIndex];
                    // Only the master height map of the layer's height data is passed to the
                    // factory.
                    var heightMapExData = heightMapEx.GetLayerHeightMapWithMasterLayer(map);
                    
                    for (int width = 0; width < map.Width; width++)
                    {
                         for (int depth = 0; depth < map.Depth; depth++)
                         {
                              int currentTile = map.Get(width, depth);
                              // Void or undefined tiles get no entry, so later lookups by position
                              // fail for them.
                              if (currentTile.IsVoidOrUndefined()) continue;

                              Profiler.BeginSample("TileBase_.MakeData.LoopMapData.Create AroundTileData And set into Dictionary");
                              addTileAsAroundTileData(layerIndex, map, heightMapExData.MasterHeightMap, new Vector2Int(width,depth));
                              Profiler.EndSample();
                         }
                    }
                    Profiler.EndSample();
               }

               //@note: 増築した分のEdge/Handrailは開始地点に隣接しても判定しておく
               Profiler.BeginSample("TileBase_.MakeData.Add Extra Edge/Handrail AroundTileData From HeightMap");
               // Every tile that an IMappable object maps gets an entry even when the grid tile
               // there is void. This lets mapped structures take part in wall shape checks.
               var additionalHasTopLineTiles = tmx.GetObjects<IMappable>();
               foreach (var additionalObj in additionalHasTopLineTiles)
               {
                    foreach (var mapping in additionalObj.GetStructureMappingTiles())
                    {
                         // IndexOf returns -1 when the mapping's layer is not in mapData. Such
                         // entries are then stored under key -1.
                         var layerIndex = mapData.IndexOf(mapping.Key);
                         var heightMapExData = heightMapEx.GetLayerHeightMapWithMasterLayer(mapping.Key);
                         addTileAsAroundTileData(layerIndex , mapping.Key ,heightMapExData.MasterHeightMap, mapping.Value);
                    }
               }
               Profiler.EndSample();
               
               Profiler.BeginSample("TileBase_.MakeData.Setup AllMappingTiles");
               // ToHashSet removes duplicate layer/position pairs that come from several objects.
               this.AllMappingTiles = tmx.GetObjects<IMappable>().SelectMany(i => i.MappedTile).ToHashSet();
               // Every stair-mapped pair is removed from the set. The grouping code then treats
               // those positions as unmapped.
               var startStairs = tmx.GetObjects<Stair>().SelectMany(i => i.MappedTile).ToHashSet();
               foreach (var stair in startStairs)
               {
                    if (this.AllMappingTiles.Contains(stair))
                    {
                         this.AllMappingTiles.Remove(stair);
                    }
               }
               Profiler.EndSample();
          }

          /// <summary>
          /// Returns null and stores nothing when the factory gives no entry. Otherwise FlagCheck
          /// sets the shape flags before the entry is appended, and the list for the layer is
          /// created on its first use.
          /// </summary>
          private AroundTileDataBase addTileAsAroundTileData(int layerIndex , Layer layer , HeightMap heightMap , Vector2Int tilePosition)
          {
               var setupData = AroundTileDataFactory.CreateAroundTileData(layer, heightMap, tilePosition, this.MapChipCatalogs);
               if(setupData == null) return null;
                    
               setupData.FlagCheck(this.MapChipCatalogs);
                    
               if (!this.AllTileAroundTileDatas.ContainsKey(layerIndex))
               {
                    this.AllTileAroundTileDatas.Add(layerIndex , new List<AroundTileDataBase>() { setupData });
               }
               else
               {
                    this.AllTileAroundTileDatas[layerIndex].Add(setupData);
               }

               return setupData;
          }
          
          /// <summary>
          /// Wallの凹を検索し、直線に再設定する
          /// </summary>
          /// <param name="tmx"></param>
          /// <param name="mapData"></param>
          public void ProcessWallLayer(Tmx tmx , List<Layer> mapData)
          {
               processLayer(tmx, mapData, MapChipCatalogs.WallTypes);
               
               return;
          }

          /// <summary>
          /// Targetとなる
          /// </summary>
          /// <param name="tmx"></param>
          /// <param name="mapData"></param>
          /// <param name="processTileTypes"></param>
          private void processLayer(Tmx tmx , List<Layer> mapData , int[] processTileTypes)
          {
               #region SIngleGridMapStrip

               
               /**
                * Wallのはめ込み時にDICでは対応できない孤立した凸部分を単一のPointへと置き換える処理
                */
               
               var checkList = AllTileAroundTileDatas.ToDictionary(x => x.Key , x => x.Value.Where(i => processTileTypes.Contains((int)i.CenterTileType)).ToList()); // 1==階層 , 2== 同じ階層にある処理対象となる値
               // The checks across layers look the next layer up by its key in checkList, so a
               // missing key ends the walk.
               // [0] => Layer Index
               // [1] => Position
               Dictionary<int , HashSet<Vector2Int>> usedSingleGrids = new Dictionary<int, HashSet<Vector2Int>>();
               // A position marked here can't be converted later without force.
               // setSingleGridSameAround marks the position it searched from when it finds a
               // neighbour. Both sets are cleared at the start of every layer, so marks made for
               // another layer index during the cross-layer walks don't survive into that layer's
               // own pass.
               Dictionary<int , HashSet<Vector2Int>> skipSingleGrids = new Dictionary<int, HashSet<Vector2Int>>();
               
               //@note: TRoads
               List<AroundTileDataBase> commonRoadDatas = new List<AroundTileDataBase>();
               //@note: TやCrossを除外した壁Data (単一Grid判定のみに使用)
               List<AroundTileDataBase> cornerABDatas = new List<AroundTileDataBase>();
               //@note: 終点となるタイルData
               List<AroundTileDataBase> endPointCDatas = new List<AroundTileDataBase>();
               //@note: 凸系の壁（エリアが予め用意されていない新規Layer情報が出力されているだけ）
               List<AroundTileDataBase> singleGridDatas = new List<AroundTileDataBase>();

               foreach (var targetData in checkList)
               {
                    var layerIndex = targetData.Key;
                    var targetLayerWallDatas = targetData.Value;

                    usedSingleGrids.Clear();
                    skipSingleGrids.Clear();
                    
                    //@memo: リスト自体を別々のフレームで使用→初期化を繰り返す方が何かとキャッシュヒットはしやすかったりする特性みたいなものがあるみたい
                    commonRoadDatas.Clear();
                    cornerABDatas.Clear();
                    endPointCDatas.Clear();
                    singleGridDatas.Clear();

                    // Buckets are filled before any rewriting. An entry that becomes a single grid
                    // during this layer stays in its original bucket and is still processed as a
                    // corner, T-road or end point.
                    commonRoadDatas.AddRange(targetLayerWallDatas.Where(i => i.FlagData.HasFlag(CommonWallFlags.ObjectType_TRoad_D.ToString())));
                    cornerABDatas.AddRange(targetLayerWallDatas.Where(i => i.FlagData.HasFlag(CommonWallFlags.ObjectType_Corner_A.ToString()) || i.FlagData.HasFlag(CommonWallFlags.ObjectType_Corner_B.ToString())));
                    endPointCDatas.AddRange(targetLayerWallDatas.Where(i => i.FlagData.HasFlag(CommonWallFlags.ObjectType_EndPoint_C.ToString())));
                    singleGridDatas.AddRange(targetLayerWallDatas.Where(i => i.FlagData.HasFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString())));
                    
                    // 予め変換しておき、処理対象への変換を試みる
                    foreach (var singleGrid in singleGridDatas)
                    {
                         Profiler.BeginSample("TileBase_.processLayer.replace wrong Corner to Single Grid");
                         // Forced, so an entry that is already a single grid is registered as
                         // used. Its layer neighbours are then reconciled against it.
                         setSingleGridWall(layerIndex, singleGrid, true);
                         setSingleGridUpperLayerAround(layerIndex , singleGrid.CenterPosition , singleGrid);
                         setSingleGridLowerLayerAround(layerIndex , singleGrid.CenterPosition , singleGrid);
                         Profiler.EndSample();
                    }

                    foreach (var corner in cornerABDatas)
                    {
                         Profiler.BeginSample("TileBase_.processLayer.Check Corner is Valid");
                         // The four inner-direction values of the corner, so the checks below can
                         // test whether any one of them equals a given number.
                         var innerCorner = new[]
                              {
                                   corner.InnerDirection.Left,
                                   corner.InnerDirection.Right,
                                   corner.InnerDirection.Up,
                                   corner.InnerDirection.Down
                              };
                         // When any inner value is 1, the corner itself is converted without
                         // force. It keeps its flag if this position is already used or skipped.
                         if (innerCorner.Contains(1))
                         {
                              setSingleGridWall(layerIndex , corner , false);
                         }

                         // Each directly adjacent corner is forced to a single grid, and this
                         // corner's position is marked as skipped. Example: corners at (2,3) and
                         // (2,4) turn (2,4) into a single grid when (2,3) checks up (0,1), and
                         // (2,3) can then only change by force.
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.up , true , true);
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.left , true , true);
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.right , true , true);
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.down , true , true);

                         if (innerCorner.Contains(2))
                         {
                              // When an inner value is 2, T-roads two cells away are converted
                              // without force, and this corner is marked as skipped.
                              setSingleGridSameAround(layerIndex , commonRoadDatas , corner.CenterPosition , Vector2Int.up * 2 , true , false);
                              setSingleGridSameAround(layerIndex , commonRoadDatas , corner.CenterPosition , Vector2Int.left * 2 , true , false);
                              setSingleGridSameAround(layerIndex , commonRoadDatas , corner.CenterPosition , Vector2Int.right * 2 , true , false);
                              setSingleGridSameAround(layerIndex , commonRoadDatas , corner.CenterPosition , Vector2Int.down * 2 , true , false);
                         }
                         // Corners two cells away are always forced, whatever the inner values.
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.up * 2 , true , true);
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.left * 2 , true , true);
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.right * 2 , true , true);
                         setSingleGridSameAround(layerIndex , cornerABDatas , corner.CenterPosition , Vector2Int.down * 2 , true , true);

                         // Carries the result to the same position on the layers above and below.
                         setSingleGridUpperLayerAround(layerIndex , corner.CenterPosition , corner);
                         setSingleGridLowerLayerAround(layerIndex , corner.CenterPosition , corner);
                         Profiler.EndSample();
                    }

                    // For each T-road, T-roads two cells away are converted and mark this one as
                    // skipped. Corners two cells away are converted without marking it.
                    foreach (var tile in commonRoadDatas)
                    {
                         Profiler.BeginSample("TileBase_.processLayer.Check TRoad is Valid");
                         var innerCorner = new[]
                              {
                                   tile.InnerDirection.Left,
                                   tile.InnerDirection.Right,
                                   tile.InnerDirection.Up,
                                   tile.InnerDirection.Down
                              };
                         if (innerCorner.Contains(1))
                         {
                              setSingleGridWall(layerIndex , tile , false);
                         }

                         setSingleGridSameAround(layerIndex , commonRoadDatas , tile.CenterPosition , Vector2Int.up * 2 , true , false);
                         setSingleGridSameAround(layerIndex , cornerABDatas , tile.CenterPosition , Vector2Int.up * 2 , false , false);
                         setSingleGridSameAround(layerIndex , commonRoadDatas , tile.CenterPosition , Vector2Int.left * 2 , true , false);
                         setSingleGridSameAround(layerIndex , cornerABDatas , tile.CenterPosition , Vector2Int.left * 2 , false , false);
                         setSingleGridSameAround(layerIndex , commonRoadDatas , tile.CenterPosition , Vector2Int.right * 2 , true , false);
                         setSingleGridSameAround(layerIndex , cornerABDatas , tile.CenterPosition , Vector2Int.right * 2 , false , false);
                         setSingleGridSameAround(layerIndex , commonRoadDatas , tile.CenterPosition , Vector2Int.down * 2 , true , false);
                         setSingleGridSameAround(layerIndex , cornerABDatas , tile.CenterPosition , Vector2Int.down * 2 , false , false);

                         // An adjacent corner is converted without force, and the T-road itself is
                         // always forced. Any T-road that touches a corner therefore ends as a
                         // single grid.
                         int neighborIndex = cornerABDatas.FindIndex(i => i.CenterPosition == tile.CenterPosition + Vector2Int.up);
                         if (neighborIndex >= 0)
                         {
                              setSingleGridWall(layerIndex , cornerABDatas[neighborIndex] , false);
                              setSingleGridWall(layerIndex , tile , true);
                         }
                         neighborIndex = cornerABDatas.FindIndex(i => i.CenterPosition == tile.CenterPosition + Vector2Int.down);
                         if (neighborIndex >= 0)
                         {
                              setSingleGridWall(layerIndex , cornerABDatas[neighborIndex] , false);
                              setSingleGridWall(layerIndex , tile , true);
                         }
                         neighborIndex = cornerABDatas.FindIndex(i => i.CenterPosition == tile.CenterPosition + Vector2Int.left);
                         if (neighborIndex >= 0)
                         {
                              setSingleGridWall(layerIndex , cornerABDatas[neighborIndex] , false);
                              setSingleGridWall(layerIndex , tile , true);
                         }
                         neighborIndex = cornerABDatas.FindIndex(i => i.CenterPosition == tile.CenterPosition + Vector2Int.right);
                         if (neighborIndex >= 0)
                         {
                              setSingleGridWall(layerIndex , cornerABDatas[neighborIndex] , false);
                              setSingleGridWall(layerIndex , tile , true);
                         }

                         setSingleGridUpperLayerAround(layerIndex , tile.CenterPosition , tile);
                         setSingleGridLowerLayerAround(layerIndex , tile.CenterPosition , tile);
                         Profiler.EndSample();
                    }

                    // Every entry that had the end-point flag when the layer started is forced to
                    // a single grid.
                    foreach (var endPoint in endPointCDatas)
                    {
                         Profiler.BeginSample("TileBase_.processLayer.Check endPoint is Valid");
                         setSingleGridWall(layerIndex , endPoint , true);

                         setSingleGridUpperLayerAround(layerIndex , endPoint.CenterPosition , endPoint);
                         setSingleGridLowerLayerAround(layerIndex , endPoint.CenterPosition , endPoint);
                         Profiler.EndSample();
                    }
               }
               usedSingleGrids.Clear();
               skipSingleGrids.Clear();
               commonRoadDatas.Clear();
               cornerABDatas.Clear();
               endPointCDatas.Clear();
               singleGridDatas.Clear();
               #endregion

               // Without force, a position already used or skipped on this layer is left alone.
               // Otherwise the position is recorded as used, flags matching the ObjectType part
               // name are removed and the single-grid flag is added. A forced call still records
               // the position as used.
               void setSingleGridWall(int layerIndex , AroundTileDataBase data , bool force)
               {
                    if (usedSingleGrids.ContainsKey(layerIndex) && usedSingleGrids[layerIndex].Contains(data.CenterPosition) && !force) return;
                    if (skipSingleGrids.ContainsKey(layerIndex) && skipSingleGrids[layerIndex].Contains(data.CenterPosition) && !force) return;

                    if (!usedSingleGrids.ContainsKey(layerIndex))
                    {
                         usedSingleGrids.Add(layerIndex , new HashSet<Vector2Int>() { data.CenterPosition });
                    }
                    else
                    {
                         usedSingleGrids[layerIndex].Add(data.CenterPosition);
                    }

                    data.FlagData.RemoveFlagsByPartName(CommonWallFlags.ObjectType.ToString());
                    data.FlagData.AddFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString());
               }

               // Does nothing when source has no entry at checkPosition + offset. When it finds
               // one, it may mark checkPosition (the origin, not the found entry) as skipped, then
               // convert the found entry.
               void setSingleGridSameAround(int layerIndex , List<AroundTileDataBase> source , Vector2Int checkPosition , Vector2Int offset , bool setPositionSkip , bool force)
               {
                    int foundIndex = source.FindIndex(i => i.CenterPosition == checkPosition + offset);
                    if (foundIndex >= 0)
                    {
                         if (setPositionSkip)
                         {
                              if (!skipSingleGrids.ContainsKey(layerIndex))
                              {
                                   skipSingleGrids.Add(layerIndex , new HashSet<Vector2Int>() { checkPosition });
                              }
                              else
                              {
                                   skipSingleGrids[layerIndex].Add(checkPosition);
                              }
                         }
                         setSingleGridWall(layerIndex , source[foundIndex] , force);
                    }
               }

               // Walks upward one layer at a time while an entry of the same centre tile type sits
               // at the same position. The walk stops at the first layer with no entries or no
               // match, or when both entries are already single grids.
               void setSingleGridUpperLayerAround(int currentLayerIndex , Vector2Int position , AroundTileDataBase lastData)
               {
                    int otherLayerIndex = currentLayerIndex + 1;
                    if (otherLayerIndex == -1) return;
                    // A missing key ends the walk even if higher layers exist.
                    if (!checkList.ContainsKey(otherLayerIndex)) return;

                    int foundIndex = checkList[otherLayerIndex].FindIndex(i => i.CenterPosition == position);
                    if (foundIndex == -1) return;

                    var otherData = checkList[otherLayerIndex][foundIndex];
                    // Only the upward walk requires the tile types to match. The downward walk
                    // compares any checked entry at that position.
                    if (otherData.CenterTileType != lastData.CenterTileType) return;

                    bool isOtherSingleGrid = otherData.FlagData.HasFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString());
                    bool isLastSingleGrid = lastData.FlagData.HasFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString());
                    if (isOtherSingleGrid && isLastSingleGrid) return;

                    // When the inner directions differ, both entries end as single grids. When
                    // they match, only the one that isn't yet a single grid is converted, and the
                    // walk ends if that one was the lower entry. Example: layer 0 is a single grid
                    // and layer 1 matches in type and direction, so layer 1 becomes a single grid
                    // and the walk goes on to layer 2 with layer 1 as the reference.
                    if (!otherData.InnerDirection.IsSameDirection(lastData.InnerDirection))
                    {
                         if (!isOtherSingleGrid) setSingleGridWall(otherLayerIndex , otherData , true);
                         if (!isLastSingleGrid) setSingleGridWall(currentLayerIndex , lastData , true);
                    }
                    else
                    {
                         if (isOtherSingleGrid && !isLastSingleGrid)
                         {
                              setSingleGridWall(currentLayerIndex , lastData , true);
                              return;
                         }
                         if (isLastSingleGrid && !isOtherSingleGrid) setSingleGridWall(otherLayerIndex , otherData , true);
                    }

                    // Recursion moves one layer up each time and stops at a missing layer, so it
                    // ends after at most as many steps as there are layers above.
                    setSingleGridUpperLayerAround(currentLayerIndex + 1 , position , otherData);
               }

               // Mirror of the upward walk, moving down one layer at a time. Index -1 stops it
               // below layer 0.
               void setSingleGridLowerLayerAround(int currentLayerIndex , Vector2Int position , AroundTileDataBase lastData)
               {
                    int otherLayerIndex = currentLayerIndex - 1;
                    // Stops below layer 0, so entries stored under key -1 are never reached from
                    // layer 0.
                    if (otherLayerIndex == -1) return;
                    if (!checkList.ContainsKey(otherLayerIndex)) return;

                    int foundIndex = checkList[otherLayerIndex].FindIndex(i => i.CenterPosition == position);
                    if (foundIndex == -1) return;

                    var otherData = checkList[otherLayerIndex][foundIndex];

                    bool isOtherSingleGrid = otherData.FlagData.HasFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString());
                    bool isLastSingleGrid = lastData.FlagData.HasFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString());
                    if (isOtherSingleGrid && isLastSingleGrid) return;

                    if (!otherData.InnerDirection.IsSameDirection(lastData.InnerDirection))
                    {
                         if (!isOtherSingleGrid) setSingleGridWall(otherLayerIndex , otherData , true);
                         if (!isLastSingleGrid) setSingleGridWall(currentLayerIndex , lastData , true);
                    }
                    else
                    {
                         if (isOtherSingleGrid && !isLastSingleGrid)
                         {
                              setSingleGridWall(currentLayerIndex , lastData , true);
                              return;
                         }
                         if (isLastSingleGrid && !isOtherSingleGrid) setSingleGridWall(otherLayerIndex , otherData , true);
                    }

                    setSingleGridLowerLayerAround(currentLayerIndex - 1 , position , otherData);
               }
          }

          
          /// <summary>
          /// 壁群のグルーピング作成処理 + 設置処理
          /// </summary>
          /// <param name="mapData"></param>
          /// <param name="parentMap"></param>
          public void CreateWallTypeObjects(List<Layer> mapData , Dictionary<ThemeModuleTypes, Transform> parentMap , ObjectGroup.ObjectCombiner.LinkLogicData linkLogicData , DungeonThemeData dungeonThemeData , ThemeManager themeManager)
          {
               // Flags are handled in this order for all layers. Objects from an earlier flag take
               // a world position first. The group setup runs when the end-point flag finishes,
               // which is before the two straight flags.
               var allWallFlagTypes = new List<CommonWallFlags>()
               {
                    CommonWallFlags.ObjectType_Cross_E,
                    CommonWallFlags.ObjectType_TRoad_D,
                    CommonWallFlags.ObjectType_Corner_A,
                    CommonWallFlags.ObjectType_Corner_B,
                    CommonWallFlags.ObjectType_CornerSingleGrid_F,
                    CommonWallFlags.ObjectType_EndPoint_C,
                    CommonWallFlags.ObjectType_HorizontalStraight_C,
                    CommonWallFlags.ObjectType_VerticalStraight_C,
               };
               // Both keys must be present in parentMap; otherwise the indexer throws.
               var wallParent = parentMap[ThemeModuleTypes.Straight];
               var groupPointParent = parentMap[ThemeModuleTypes.GroupPoint];
               // The key is the count at insertion time, so keys run 0, 1, 2 and so on. It is not
               // cleared between flags or layers, so each later pass visits the earlier groups
               // again, and they go through the same ProcessedTileDatas check on their first tile.
               var allUsedDatas = new Dictionary<int /*Id */, List<DataTileWriter.UsedTileData>>();
               // Shared by all flags. The first object placed at an exact world position keeps it,
               // and later ones at the same position are skipped.
               var usedPositions = new HashSet<Vector3>();
               
               // Matches "C", one or more digits and "_" anywhere in the container name. For
               // example "C12_" matches and "C_" does not.
               var regex = new Regex(@"C\d+_", RegexOptions.Compiled);  // 一時対応なので適当インスタンスでOK

               // Moves a tile to its cell centre. Tile (x, y) at height h ends at world (x + 0.5,
               // h, -y - 0.5), because map depth runs along negative z.
               Vector3 tilePositionOffset = new Vector3(0.5f , 0f , -0.5f);
               var wallProcessDatas = MapChipCatalogs.WallTypes.Concat(MapChipCatalogs.EdgeTypes).Concat(MapChipCatalogs.HandrailTypes);
               // Takes wall, edge and handrail entries. The process selectors are still given only
               // WallTypes as the tiles they check.
               var checkData = AllTileAroundTileDatas.ToDictionary(i => i.Key , i => i.Value.Where(y => wallProcessDatas.Contains((int)y.CenterTileType)).ToList());
               var layerIndexes = checkData.Keys.ToList();

               Dictionary<int , List<TileLogicData>> currentTileLogicDatas = new ();
               // Holds the Rotation part name, used below to find each tile's rotation flag.
               var horizontalString = CommonWallFlags.Rotation.ToString();
               var isPlayMode = Application.isPlaying;
               var sw = new StopWatch();
               sw.Start("RunWallData");
               
               for (int i = 0; i < allWallFlagTypes.Count; i++)
               {
                    var flag = allWallFlagTypes[i];
                    for (int layerIndex = 0; layerIndex < layerIndexes.Count; layerIndex++)
                    {
                         int targetLayerIndex = layerIndexes[layerIndex];
                         
                         var data = checkData[targetLayerIndex];
                         // Logic groups are collected again for each flag and layer; the keys
                         // start at 1.
                         currentTileLogicDatas.Clear();
                         var targetAroundDatas = data.Where(i => i.FlagData.HasFlag(flag.ToString())).ToList();
                         
                         if (targetAroundDatas.IsEmpty()) continue;

                         Profiler.BeginSample(string.Format("TileBase_.CreateWallTypeObjects.[{0}]Calculate Group" , flag));
                         foreach (var currentAroundDatas in targetAroundDatas)
                         {
                              // Entries already consumed by an earlier group are skipped, so each
                              // position goes into at most one group through this path.
                              if (ProcessedTileDatas.ContainsKey(targetLayerIndex) && ProcessedTileDatas[targetLayerIndex].Contains(currentAroundDatas.CenterPosition))
                              {
                                   continue;
                              }
                              // Chosen by centre tile type and flag; a null result means the entry
                              // is not grouped.
                              var processSelector = TileProcessSelectorFactory.Create(currentAroundDatas.CenterTileType , this.MapChipCatalogs , flag.ToString());
                              if (processSelector != null)
                              {
                                   TileProcessSelectorData setupData = new ()
                                   {
                                        Layers = mapData,
                                        HeightMapEx = HeightMapEx,
                                        LayerIndex = targetLayerIndex,
                                        LastAroundTileData = currentAroundDatas,
                                        MapChipCatalogs = MapChipCatalogs,
                                        CheckMapChips = MapChipCatalogs.WallTypes,
                                        AllTileAroundTileDatas = AllTileAroundTileDatas
                                   };
                                   
                                   processSelector.Process(setupData);
                                   allUsedDatas.Add(allUsedDatas.Keys.Count , processSelector.GetUsedTiles());
                              }
                         }
                         Profiler.EndSample();
                         
                         Profiler.BeginSample(string.Format("TileBase_.CreateWallTypeObjects.[{0}]set per group tileLogicDictionaryData" , flag));
                         foreach (var usedDatas in allUsedDatas)
                         {
                              // Empty groups are skipped. So is any group whose first tile was
                              // already consumed, which also covers groups left from earlier
                              // passes.
                              if (usedDatas.Value.IsEmpty()) continue;
                              var target = usedDatas.Value[0];
                              if (ProcessedTileDatas.ContainsKey(target.LayerIndex) && ProcessedTileDatas[target.LayerIndex].Contains(target.TilePosition))
                              {
                                   continue;
                              }
                              
                              var processHeight = TileHeightProcessFactory.CreateWallProcess(flag);
                              processHeight.HeightProcess(usedDatas.Value ,this.AllTileAroundTileDatas, ProcessedTileDatas , linkLogicData);
                              // Count() + 1 gives 1-based group indexes, which show up in editor
                              // object names.
                              currentTileLogicDatas.Add(currentTileLogicDatas.Count() + 1, processHeight.GetResultTileLogicDatas());
                         }
                         Profiler.EndSample();;

                         
                         // Only straight parts get the length-based position shift below.
                         bool isPerRotate = (flag == CommonWallFlags.ObjectType_HorizontalStraight_C || flag == CommonWallFlags.ObjectType_VerticalStraight_C);
                         
                         Profiler.BeginSample(string.Format("TileBase_.CreateWallTypeObjects.[{0}] Create Object" , flag));
                         foreach (var logicDatas in currentTileLogicDatas)
                         {
                              var groupIndex = logicDatas.Key;
                              var logicData = logicDatas.Value;
                              if (logicData.IsEmpty()) continue;
                              
                              // The group's name, start tile and length come from its first logic
                              // entry. The name is null when that entry has no part object.
                              var setupData = new GroupPointProcessMultiEntity()
                              {
                                   Container = groupPointParent,
                                   ProcessGameObjectName = logicData[0].SpawnPartObject?.Object.name,
                                   TilePosition = new KeyValuePair<int, Vector2Int>(logicData[0].LayerIndex , logicData[0].Position),
                                   PerLayerGroupPointDatas = this.PerLayerGroupPointDatas,
                                   TotalLength = logicData[0].TotalLength,
                                   AllTileAroundTileDatas = this.AllTileAroundTileDatas
                              };

                              var datasLoopIndex = 0;
                              // Every entry updates the range before the skip checks, including
                              // entries skipped later. Any non-empty group therefore replaces both
                              // start values.
                              float minY = 999;
                              float maxY = -999;
                              foreach (var logicDetail in logicData)
                              {
                                   Profiler.BeginSample(string.Format("TileBase_.CreateWallTypeObjects.[{0}] Create per TileLogicData Object" , flag));
                                   datasLoopIndex++;
                                   // The height is the hierarchy height, plus the layer height
                                   // times Tmx.AreaHeight, plus the [1,1] value of the tile's
                                   // height info. Example: 2 + 1 × 10 + 3 gives 15.
                                   var loopLayerIndex = ((IHierarchy)logicDetail.Layer).Height + logicDetail.Layer.Height * Tmx.AreaHeight + logicDetail.AroundTileData.AroundHeightMapInfo[1, 1];
                                   var targetPos = new Vector3(logicDetail.Position.x, loopLayerIndex, -logicDetail.Position.y) + tilePositionOffset;
                                   minY = Mathf.Min(minY , loopLayerIndex);
                                   maxY = Mathf.Max(maxY, loopLayerIndex +Layer.CeilingHeight); // @memo: 天井の高さ分の調整（無いと補正データが上層階の天井まで届いて当たり判定とかがpointに入っているのに召喚できない）

                                   // & evaluates both sides, which here gives the same result as
                                   // &&. The shift applies only to straight parts longer than one
                                   // tile.
                                   if (logicDetail.ParInfo.Length > 1 & isPerRotate)
                                   {
                                        // IdがCで始まるのは遮蔽物グループでしか発生しない想定済み（そのように製造されているため)
                                        if (regex.IsMatch(logicDetail.ParInfo.ContainerName))
                                        {
                                             if (logicDetail.AroundTileData.FlagData.HasFlag(horizontalStraightStr_))
                                             {
                                                  // Mathf.Round sends .5 to the even integer, so
                                                  // lengths 3 and 5 both give 2. The horizontal shift
                                                  // is then +1.5 on x, and the vertical branch moves z
                                                  // by -(2 - 0.5) = -1.5.
                                                  targetPos += new Vector3(Mathf.Round((logicDetail.ParInfo.Length) / 2f) - tilePositionOffset.x, 0, 0);
                                             }
                                             else if (logicDetail.AroundTileData.FlagData.HasFlag(verticalStraightStr_))
                                             {
                                                  targetPos -= new Vector3(0, 0, Mathf.Round((logicDetail.ParInfo.Length / 2f)) + tilePositionOffset.z);
                                             }
                                        }
                                   }

                                   // EndSample comes before each continue so that every
                                   // BeginSample in this loop stays matched.
                                   if (usedPositions.Contains(targetPos))
                                   {
                                        Profiler.EndSample(); 
                                        continue;
                                   }
                                   
                              
                                   // usedPositions is only updated after these checks. A skipped
                                   // entry therefore does not block a later one at the same
                                   // position.
                                   if (logicDetail.SpawnPartObject == null)
                                   {
                                        
                                        Debug.LogWarning("[NULL] " + logicDetail.PickedLogicData.GroupName + " Part Object was not include !");
                                        Profiler.EndSample();
                                        continue;
                                   }

                                   
                                   if (logicDetail.SpawnPartObject.Object.IsNull())
                                   {
                                        Debug.LogWarning(logicDetail.ParInfo.Name + " Part SpawnObject Is NULL!");
                                        Profiler.EndSample();
                                        continue;
                                   }

                                   usedPositions.Add(targetPos);
                                   var rotation = Quaternion.identity;
                                   // Uses the first flag that matches the Rotation part name. The
                                   // segment after its last underscore is the Y angle in degrees,
                                   // so a flag ending in "_90" turns the object 90°. int.Parse
                                   // throws when that segment is not an integer.
                                   var rotateInfo =
                                        logicDetail.AroundTileData.FlagData.GetFlagsByPartName(horizontalString)
                                             .FirstOrDefault();
                                   if (!rotateInfo.IsNullOrEmpty())
                                   {
                                        var splitData = rotateInfo.Split("_");
                                        if (splitData.Length > 1)
                                        {
                                             rotation = Quaternion.Euler(0 , int.Parse(splitData.Last()) , 0);
                                        }
                                   }
                                   
                                   var cloned = Object.Instantiate(logicDetail.SpawnPartObject.Object, targetPos, rotation, wallParent);
                                   setupData.GroupObjects.Add(cloned);
                                   
                                   // Outside play mode the clone is renamed with its layer, group,
                                   // index and flag, such as "[0] [G:1] [index:2]
                                   // ObjectType_Corner_A##…", so objects can be traced in the
                                   // editor.
                                   if (!isPlayMode)
                                   {
                                        cloned.name =  $"[{targetLayerIndex}] [G:{groupIndex}] [index:{datasLoopIndex}] {flag}##{cloned.name}";
                                   }

                                   if (logicDetail.SpawnPartObject.HasThemeMaker)
                                   {
                                        Profiler.BeginSample(
                                             string.Format("TileBase_.CreateWallTypeObjects.[{0}] Init Object ThemeMarker", flag));
                                        // true includes inactive children. Each marker's item is
                                        // registered and then gets a random prop.
                                        var objectHasThemeMaker = cloned.GetComponentsInChildren<DungeonThemeMarker>(true);
                                        foreach (var themeMaker in objectHasThemeMaker)
                                        {
                                             dungeonThemeData.AddThemeData(themeMaker.ThemeItem);
                                             dungeonThemeData.RandomCreateTargetThemeItemProp(themeMaker);
                                        }
                                        Profiler.EndSample();
                                   }

                                   
                                   Profiler.EndSample();
                              }

                              // The range runs from the lowest floor height to the highest height
                              // plus the ceiling height, over all entries of the group.
                              setupData.YRange = new Vector2(minY , maxY);
                              Profiler.BeginSample(string.Format("TileBase_.CreateWallTypeObjects.[{0}] Add Object into Multi PTP GroupPoint" , flag));
                              themeManager.SetupGroupPointMulti(setupData);
                              Profiler.EndSample();
                              
                         }
                         Profiler.EndSample();
                    }
                    sw.Stamp(string.Format("[End] {0} Process" , flag));
                    // Returns at once for every flag except the end-point flag.
                    setupPerLayerGroupInfo(flag, mapData , parentMap, sw);
               }
               sw.Stop();

               allUsedDatas.Clear();
               usedPositions.Clear();
               wallProcessDatas = null;
               checkData.Clear();
          }

          /// <summary>
          /// Builds straight runs only after the end-point flag. Layers with any floor tile are
          /// scanned first, then the rest, and allUsedLayerTiles carries positions between layers.
          /// Upper-layer tiles claimed by a lower run are skipped when their own layer is scanned,
          /// which keeps each tile in at most one run. A GroupPoint object is then made for every
          /// run in the list.
          /// </summary>
          private void setupPerLayerGroupInfo(CommonWallFlags flag, List<Layer> mapData , Dictionary<ThemeModuleTypes, Transform> parentMap, StopWatch sw)
          {
               if (flag != CommonWallFlags.ObjectType_EndPoint_C) return;
               
               var allUsedLayerTiles = new HashSet<string>();
               var allLayerIndexList = AllTileAroundTileDatas.Keys.ToHashSet();
               // A layer counts as ground when any tile in its data is a floor type. otherLayers
               // holds all remaining layers.
               var groundLayers = mapData.Where(i => i.Data.AnyFast(tile => this.MapChipCatalogs.FloorTypes.Contains(tile)));
               var otherLayers = mapData.Where(i => !groundLayers.Contains(i));
               var processedTiles = new HashSet<Vector2Int>();
               var sameLayerMappingTiles = new HashSet<Vector2Int>();
               foreach (var map in groundLayers)
               {
                    checkLayerAndMakeGroup(map, mapData , allUsedLayerTiles , allLayerIndexList , processedTiles, sameLayerMappingTiles);
               }

               foreach (var map in otherLayers)
               {
                    checkLayerAndMakeGroup(map, mapData , allUsedLayerTiles, allLayerIndexList , processedTiles, sameLayerMappingTiles);
               }
               
               //@memo: PerLayerGroupPointDatasは既にソート済みになっている(入れる順が左下から上に向かって同id用に設定されるため)

               
               Vector3 tilePositionOffset = new Vector3(0.5f , 0 , -0.5f);
               
               // Every run gets a GroundLayerIndex of 0 or more and at least one point. That is
               // because checkLayerAndMakeGroup stops on index -1 and only stores runs whose Id
               // was given along with their first point.
               foreach(var group in this.PerLayerGroupPointDatas)
               {
                    var targetLayer = mapData[group.GroundLayerIndex];
                    // Uses only the layer's base height; per-tile heights are not added here.
                    float layerHeight = ((IHierarchy)targetLayer).Height + targetLayer.Height * Tmx.AreaHeight;
                    
                    var isHorConnect = group.FlagData.HasFlag(horizontalStraightStr_);

                    // Unit step along the run. It is +x for horizontal runs and -z for vertical
                    // ones, because tile y maps to -z.
                    var left = isHorConnect ? Vector3.right : Vector3.back;
                    var startPos = new Vector3(group.GroupPointDatas[0].x, layerHeight, -group.GroupPointDatas[0].y) + tilePositionOffset;
                    
                    var groupObject = new GameObject("");
                    // Example: Id 3, horizontal, 4 points and 2 sub entries give
                    // "[3][HOR]TestGroupPoint_WallC_4m2". A run with no sub entries still shows 1.
                    groupObject.name = string.Format("[{0}][{1}]TestGroupPoint_WallC_{2}m{3}" , group.Id, isHorConnect ? "HOR" : "VET", group.GroupPointDatas.Count(), Mathf.Max(group.SubGroupPointDatas.Count(), 1))  ;
                    groupObject.transform.position = startPos;
                    groupObject.transform.rotation = Quaternion.Euler(0 , isHorConnect ? 0 : 90, 0);

                    var groupPoint = groupObject.AddComponentSingle<GroupPoint>();
                    groupPoint.PointType = PointTypes.Normal;
                    groupPoint.InsideCheckProcess.InsideCheckType = ObjectGroup.InsideCheck.InsideCheckTypes.LinkAllWithPlayerPosition;
                    // The Vector3Int converts to Vector3, so the offset is (1, 0, -1).
                    groupPoint.InsideCheckProcess.CheckPositionOffset = -Vector3Int.forward + Vector3.right ;
                    // Example: a horizontal run starting at x 3.5 with 4 points can move from x
                    // 2.5 to x 7.5.
                    groupPoint.InsideCheckProcess.SetMinMoveablePosition(startPos - left);
                    groupPoint.InsideCheckProcess.SetMaxMoveablePosition(startPos + (left * group.GroupPointDatas.Count())); // 余裕を持った処理検知判定を行う
                    group.GroupPoint = groupPoint;
               }
               
               allUsedLayerTiles.Clear();
               allLayerIndexList.Clear();
               sw.Stamp(string.Format("[End] {0} Setup PerLayer GroupInfo" , flag));
          }
          
          /// <summary>
          /// Runs two scans on one layer, first along x and then along y. processedTiles is shared
          /// between the scans, so a tile already in a horizontal run can't join a vertical one.
          /// The runs of this layer are then carried upward onto the layers above.
          /// </summary>
          private void checkLayerAndMakeGroup(Layer targetLayer , List<Layer> mapData , HashSet<string> allUsedLayerTiles, HashSet<int> allLayerIndexList , HashSet<Vector2Int> processedTiles , HashSet<Vector2Int> sameLayerMappingTiles)
          {
               int layerIndex = mapData.IndexOf(targetLayer);
               // A layer not in mapData produces no runs.
               if(layerIndex == -1) return;

               processedTiles.Clear();
               sameLayerMappingTiles.Clear();
               // Mapped positions on this layer only. They count as members even where the grid
               // tile is not a wall.
               sameLayerMappingTiles.AddRange(this.AllMappingTiles.Where(i => i.Key == targetLayer).Select(i => i.Value));
               int width = targetLayer.Width;
               int beginDepth = 0;
               int depth = targetLayer.Depth;
               int beginWidth = 0;

               //@memo: 出来上がったデータを追加していく（1フレームで1回 或いは1度も取得できなかったときに）
               WallGroupData current = new WallGroupData();
               
               for (int j = beginDepth; j < depth; j++)
               {
                    for (int i = beginWidth; i < width; i++)
                    {
                         // The key has the form "layer_x_y", for example "2_5_7". A skipped
                         // position does not close the open run, so a run can pass over a tile
                         // already claimed from below.
                         if (allUsedLayerTiles.Valid() && allUsedLayerTiles.Contains(string.Format("{0}_{1}_{2}", layerIndex , i , j)))
                         {
                              continue;
                         }

                         var targetTile = targetLayer.Get(i, j);
                         
                         // While a run is open, a floor tile closes it and is not tested as a
                         // member.
                         if (current.Id > 0)
                         {
                              if (this.isIgnoreTile(targetTile, ref current)) // Tileが切り替わったらPerModuleGroupを切り替えたいため
                              {
                                   continue;
                              }
                         }
                         Vector2Int adjustedPosition = new Vector2Int(i, j);
                         var isAlreadyExistMappingTile = sameLayerMappingTiles.Contains(adjustedPosition);
                         var isExistFixedFloorA = targetTile == (int)TileTypes.FixedFloorA || targetTile == (int)TileTypes.Structure; 
                         // The neighbours across the run, (i, j-1) and (i, j+1), decide whether
                         // the wall is one tile thick at this point.
                         var beforeHorTile = targetLayer.Get(i, j - 1);
                         var afterHorTile = targetLayer.Get(i, j + 1);
                         var isMappingBeforeHorTile = sameLayerMappingTiles.Contains(new Vector2Int(i, j - 1));
                         var isMappingAfterHorTile = sameLayerMappingTiles.Contains(new Vector2Int(i, j + 1));
                         // True only when neither neighbour across the run is a usable wall, a
                         // mapped tile or a fixed wall.
                         var isHorEmptyCondition = !(
                              beforeHorTile.IsUsableWall() ||
                              afterHorTile.IsUsableWall() ||
                              isMappingBeforeHorTile ||
                              isMappingAfterHorTile ||
                              beforeHorTile.IsFixedWall() ||
                              afterHorTile.IsFixedWall());

                         if (!processedTiles.Contains(adjustedPosition) && isHorEmptyCondition && (targetTile.IsUsableWall() || isAlreadyExistMappingTile || isExistFixedFloorA))
                         {
                              // The Id is the list count plus one when the run starts. No other
                              // run is stored while this one is open, so the Id matches its final
                              // index plus one.
                              if (current.Id < 0) // Id作成
                              {
                                   current.FlagData.AddFlag(this.horizontalStraightStr_);
                                   current.Id =
                                        this.PerLayerGroupPointDatas.Count() +
                                        1; // @memo: Idは予め増築分も同じ方向の詰め方で作成されていることを前提に世界的なその部屋のIdを設定している
                                   current.GroundLayerIndex = layerIndex;
                              }
                              
                              processedTiles.Add(adjustedPosition);
                              current.GroupPointDatas.Add(adjustedPosition);
                         }
                         else
                         {
                              // Any tile that does not qualify closes an open run. If no run is
                              // open, nothing happens.
                              if (current.Id > 0)
                              {
                                   PerLayerGroupPointDatas.Add(current);
                                   current = new WallGroupData(); // @memo: そのタイルが壊される前の底が抜ける操作をしたときにHierarchyに増えていく位置数が変動する原因になっていた部分（現在のタイル情報も含めてやり直す処理を組んだため再処理の時に既に決定した情報を削除するようになった)
                              }
                         }
                    }
                    // The end of a row closes the run, so a run never wraps to the next row.
                    if (current.Id > 0)
                    {
                         PerLayerGroupPointDatas.Add(current);
                         current = new WallGroupData();
                    }
               }

               current = new WallGroupData();
               // The same scan turned around: the outer loop runs over x and the inner over y, so
               // runs follow the depth axis.
               for (int j = beginWidth; j < width; j++)
               {
                    for (int i = beginDepth; i < depth; i++)
                    {
                         if (allUsedLayerTiles.Valid() && allUsedLayerTiles.Contains(string.Format("{0}_{1}_{2}", layerIndex , j , i)))
                         {
                              continue;
                         }
                         
                         var targetTile = targetLayer.Get(j, i);
                         
                         if (current.Id > 0)
                         {
                              if (this.isIgnoreTile(targetTile, ref current)) // Tileが切り替わったらPerModuleGroupを切り替えたいため
                              {
                                   continue;
                              }
                         }

                         var adjustedPosition = new Vector2Int(j, i);
                         var isAlreadyExistMappingTile = sameLayerMappingTiles.Contains(adjustedPosition);
                         var isExistFixedFloorA = targetTile == (int)TileTypes.FixedFloorA || targetTile == (int)TileTypes.Structure; 
                         // For vertical runs, the neighbours across the run are (j-1, i) and (j+1,
                         // i).
                         var beforeVerTile = targetLayer.Get(j - 1, i);
                         var afterVerTile = targetLayer.Get(j + 1, i);
                         var isMappingBeforeVerTile = sameLayerMappingTiles.Contains(new Vector2Int(j - 1, i));
                         var isMappingAfterVerTile = sameLayerMappingTiles.Contains(new Vector2Int(j + 1, i));
                         var isVerEmptyCondition = !(
                              beforeVerTile.IsUsableWall() ||
                              afterVerTile.IsUsableWall() || 
                              isMappingBeforeVerTile||
                              isMappingAfterVerTile ||
                                   beforeVerTile.IsFixedWall() ||
                                   afterVerTile.IsFixedWall());

                         if (!processedTiles.Contains(adjustedPosition) && isVerEmptyCondition && (targetTile.IsUsableWall() || isAlreadyExistMappingTile || isExistFixedFloorA)) // @memo: 端部分も感知している想定のデータの構成になっている = 端の値に対応するタイルを置かなければ、エッジ状部分を感知するだけ
                         {
                              if (current.Id < 0) // Id作成
                              {
                                   current.FlagData.AddFlag(this.verticalStraightStr_);
                                   current.Id =
                                        this.PerLayerGroupPointDatas.Count() +
                                        1; // @memo: Idは予め増築分も同じ方向の詰め方で作成されていることを前提に世界的なその部屋のIdを設定している
                                   current.GroundLayerIndex = layerIndex;
                              }
                              
                              processedTiles.Add(adjustedPosition);
                              current.GroupPointDatas.Add(adjustedPosition);
                         }
                         else
                         {
                              if (current.Id > 0)
                              {
                                   PerLayerGroupPointDatas.Add(current);
                                   current = new WallGroupData();
                              }
                         }
                    }
                    if (current.Id > 0)
                    {
                         PerLayerGroupPointDatas.Add(current);
                         current = new WallGroupData();
                    }
               }

               #region StatImplementation //==============================================================

               // Layers that hold the ground of any run. Carrying a run upward stops when it
               // reaches one of them.
               var groupPointOtherLayerList =
                    this.PerLayerGroupPointDatas.Select(i => i.GroundLayerIndex).ToHashSet();
                    
               var newPointDatas = new List<Vector2Int>();
               // Each run of this layer is carried up from the next layer. It stops at a layer
               // that has its own runs, a layer with no stored entries, or a layer that matches
               // none of the run's leading points.
               foreach (var group in this.PerLayerGroupPointDatas.Where(i => i.GroundLayerIndex == layerIndex))
               {
                    var targetLayerIndex = group.GroundLayerIndex + 1;

                    var isHasFirst = true;
                    while (!groupPointOtherLayerList.Contains(targetLayerIndex) && allLayerIndexList.Contains(targetLayerIndex))
                    {
                         var targetLayerHasFloorBlocks = mapData[targetLayerIndex];
                         newPointDatas.Clear();
                         // Only a leading prefix is kept, because the first point that fails ends
                         // the loop. Example: points (3,5),(4,5),(5,5) with wall tiles above only
                         // at the first two give the sub entry [(3,5),(4,5)].
                         foreach (var groupPointData in group.GroupPointDatas)
                         {
                              var targetLayerTile = targetLayerHasFloorBlocks.Get(groupPointData.x,
                                   groupPointData.y);

                              if (targetLayerTile.IsUsableWall() || AllMappingTiles.Contains(
                                       new KeyValuePair<Layer, Vector2Int>(targetLayerHasFloorBlocks,
                                            new Vector2Int(groupPointData.x, groupPointData.y))) ||
                                  targetLayerTile == (int)TileTypes.FixedFloorA ||
                                  targetLayerTile == (int)TileTypes.Structure)
                              {
                                   newPointDatas.Add(groupPointData);
                              }
                              else
                              {
                                   break;
                              }
                         }

                         if (newPointDatas.Count() > 0)
                         {
                              // These positions are claimed so that scanning that layer later
                              // doesn't start a second run on them.
                              addToUsed(targetLayerIndex , newPointDatas , allUsedLayerTiles);
                              group.SubGroupPointDatas.Add(new KeyValuePair<int, List<Vector2Int>>(targetLayerIndex, newPointDatas.ToList()));
                         }
                         else
                         {
                              break;
                         }

                         targetLayerIndex++;
                         isHasFirst = false;
                         newPointDatas.Clear();
                    }
               }
               #endregion //==============================================================
          }

          /// <summary>
          /// The caller only reaches this with an open run, so it never stores a run without an Id.
          /// A floor tile stores the run and replaces it through ref.
          /// </summary>
          private bool isIgnoreTile(int tileId , ref WallGroupData group)
          {
               if (this.MapChipCatalogs.FloorTypes.Contains(tileId))
               {
                    this.PerLayerGroupPointDatas.Add(group);
                    group = new WallGroupData(); // @memo: 影響をもらった分だけ初期化しておき、それぞれに応じた初期化を行う
                    return true;
               }

               return false;
          }

          /// <summary>
          /// Writes claimed positions in the same "layer_x_y" format that the scans look up.
          /// </summary>
          private void addToUsed(int index , List<Vector2Int> points , HashSet<string> allUsedLayerTiles)
          {
               allUsedLayerTiles.AddRange(points.Select(i => string.Format("{0}_{1}_{2}", index , i.x , i.y)));
          }

          /// <summary>
          /// Only outside play mode. It writes each layer to a file named from the title and the
          /// layer index, such as "title_0.tmx".
          /// </summary>
          private void dumpCurrent(string title , List<Layer> mapData)
          {
               if (Application.isPlaying) return;
               for (int i = 0; i < mapData.Count; i++)
               {
                    mapData[i].DumpToFile(string.Format("{0}_{1}.tmx" , title, i));
               }
          }
     }
}
