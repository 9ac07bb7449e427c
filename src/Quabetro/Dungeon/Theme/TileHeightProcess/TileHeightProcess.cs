/*
 * Turns a run of used tiles into prefab records and writes them back into the tile layers.
 * HeightProcess first asks the subclass hook CheckUseableLengthSub for a usable probe length, then
 * PickLogicDatas chooses a shard logic for each tile, the records are appended to TileLogicDatas,
 * and WriteData writes the tiles and marks them processed. LastSubGroupInfos is filled only while
 * it is null, so the first pick on an instance decides how later calls start their sub-group
 * chain. TileHeightProcessFactory chooses the subclass from a wall flag, and WalkableProcess
 * overrides the length check and writes tiles downward.
 */
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.ObjectGroup.ObjectCombiner;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.DataTileWriter;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Theme.TileHeightProcess.Wall;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.TileHeightProcess
{
    /// <summary>
    /// Prefab生成に必要な情報
    /// </summary>
    public class TileLogicData
    {
        /// <summary>
        /// LayerIndex is the key into processedDatas, and Layer is the layer that WriteData writes
        /// UsedTile into at Position.
        /// </summary>
        public int LayerIndex;
        public Tiled.Layer Layer;
        public Vector2Int Position;
        public AroundTileDataBase AroundTileData;
        public UsableFourDirectionLength UsableFourDirectionLength;
        public int UseableMaxLength; //探查符の対応する有効な最大限の長さ
        public int TotalLength; //探索符の繫がっているまでの実際な長さ
        /// <summary>
        /// GetPartPosition fills this from the tile's height flags, and it in turn picks
        /// SpawnPartObject from ParInfo.
        /// </summary>
        public PartPositions PartPosition;
        public PickedLogicData PickedLogicData; //選択したシャードロジック
        public PartInfo ParInfo; //Flyweight
        public Part SpawnPartObject; //生成するPrefab
    }

    /// <summary>
    /// 指定したタイル高さ四方向判別処理ベースクラス
    /// </summary>
    public abstract class TileHeightProcessBase
    {
        /// <summary>
        /// 最終的に生成されたPrefab情報一覧
        /// </summary>
        /// <value></value>
        protected List<TileLogicData> TileLogicDatas { get; private set; } = new List<TileLogicData>();

        /// <summary>
        /// 前回指定したシャード設定ロジック
        /// </summary>
        protected LastPickedLogicSubGroupData LastSubGroupInfos = null;

        //探索符の使用できる長さ配列
        private static int[] useableLengths_ = { 1, 2, 4, 8 };

        /// <summary>
        /// The order matters: the length check decides whether anything runs, and the records go
        /// into TileLogicDatas before WriteData, so results build up across calls on the same
        /// instance.
        /// </summary>
        public virtual void HeightProcess(List<UsedTileData> datas, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas, Dictionary<int, HashSet<Vector2Int>> processedDatas, LinkLogicData linkLogicData)
        {
            //AroundTileDataを使って四方向の繫がっている長さをチェックして有効なかまち探査符を選択し
            //データを保持する
            var useableLengthData = CheckUseableLength(datas, allTileAroundDatas);

            // The base CheckUseableLengthSub returns null, so a subclass that does not override it
            // never records or writes anything.
            if (useableLengthData != null)
            {
                //かまち探査符の長さで指定したシャードLogic（グループ）を選択する
                var logicDatas = PickLogicDatas(datas, useableLengthData.ValidMinLength, allTileAroundDatas, linkLogicData);

                TileLogicDatas.AddRange(logicDatas);

                //選択したシャードLogicでPrefab部品を選択する（使うことが宣言しただけでなく）
                WriteData(logicDatas, processedDatas);
            }
        }

        /// <summary>
        /// Returns the same list that HeightProcess appends to, not a snapshot.
        /// </summary>
        public List<TileLogicData> GetResultTileLogicDatas()
        {
            return this.TileLogicDatas;
        }

        /// <summary>
        /// かまち探査符の有効長さチェック
        /// </summary>
        /// <param name="datas"></param>
        public UsableFourDirectionLength CheckUseableLength(List<UsedTileData> datas, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas)
        {
            return CheckUseableLengthSub(datas, allTileAroundDatas);
        }

        /// <summary>
        /// Hook for subclasses; the null default turns HeightProcess into a no-op.
        /// </summary>
        public virtual UsableFourDirectionLength CheckUseableLengthSub(List<UsedTileData> datas, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas) => null;

        /// <summary>
        /// 規定されたかまち探査符の長さから有効な値を返す
        /// </summary>
        /// <param name="currentMinLength"></param>
        /// <returns></returns>
        public virtual int GetUseableLength(int currentMinLength)
        {
            // A zero length still maps to the smallest probe length instead of finding no
            // candidate.
            if (currentMinLength == 0)
                return 1;

            // Takes the largest allowed length that does not exceed the input: 5 gives 1, 2, 4 and
            // returns 4, and anything at 8 or above returns 8. A negative input leaves no
            // candidate, and Last throws.
            return useableLengths_.Where(i => i <= currentMinLength).Last();
        }

        /// <summary>
        /// shardLogic選択 & 紐づける
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="useableMaxLength"></param>
        public virtual List<TileLogicData> PickLogicDatas(List<UsedTileData> datas, int useableMaxLength, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas, LinkLogicData linkLogicData)
        {
            // Every returned record belongs to one tile of datas, in the same order; an empty list
            // means no shard logic could be found for the first tile.
            var result = new List<TileLogicData>();
            //今回指定したタイルの長さと選択したシャードLogic情報は対応した
            //残りのタイルたちでシャード情報をチェックして有効なのを選択する
            if (datas.IsEmpty()) return result;

            //最初のシャードロジックを探す
            var data = datas.First();
            // Only the first tile decides the starting shard logic; the following tiles inherit
            // whatever the sub-group switching leaves in shardLogicData.
            var shardLogicData = GetFirstShardLogicData(data, useableMaxLength, linkLogicData);

            if (shardLogicData == null)
                return result;

            // Has an effect only on the first call on this instance, because the sub-group state
            // is kept afterwards.
            SetupPassPickedLogicSubGroupData(data, useableMaxLength, shardLogicData, linkLogicData);
            var index = 0;
            try
            {
                foreach (var d in datas)
                {
                    // The record takes the shard logic that is current for this tile, so its
                    // PartInfo and spawned part follow any switch made after the previous tile.
                    var itemTileLogicData = new TileLogicData()
                    {
                        LayerIndex = d.LayerIndex,
                        Layer = d.Layer,
                        Position = d.TilePosition,
                        AroundTileData = d.AroundTileData,
                        UsableFourDirectionLength = d.UsableFourDirectionLength,
                        UseableMaxLength = useableMaxLength,
                        TotalLength = d.TotalLength,
                        PickedLogicData = shardLogicData,
                        ParInfo = shardLogicData.PartInfo,
                    };

                    itemTileLogicData.PartPosition = GetPartPosition(d);
                    // The part is chosen from the current PartInfo by vertical position, e.g. a
                    // tile flagged HeightType_DownPart gets the Down part.
                    itemTileLogicData.SpawnPartObject = shardLogicData.PartInfo.GetPart(itemTileLogicData.PartPosition);

                    result.Add(itemTileLogicData);

                    index++;

                    //交替した子グループの場合pickedを通常と違うのインスタンスを紐つける
                    if (shardLogicData.SubGroupInfos.Count() > 0)
                    {
                        // Only sub groups marked CanSetUp take part; if none qualify, PickSubGroup
                        // returns false and the next tile keeps the same shard logic.
                        var subGroup = shardLogicData.SubGroupInfos
                            .Where(i => i.CanSetUp)
                            .ToList();
                        if (PickSubGroup(subGroup, d, shardLogicData, linkLogicData, out var getShardLogicData))
                        {
                            shardLogicData = getShardLogicData;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception stops the loop, but the records added so far are still returned.
                Debug.LogError(e.Message);
            }

            return result;
        }

        /// <summary>
        /// With stored sub-group state, the stored next logic is tried first and the stored
        /// LinkLogic is the fallback; without it, the plain lookup by surrounding tiles and length
        /// is used.
        /// </summary>
        public virtual PickedLogicData GetFirstShardLogicData(UsedTileData data, int useableMaxLength, LinkLogicData linkLogicData)
        {
            if (this.LastSubGroupInfos != null)
            {
                //交替した子グループの場合pickedを通常と違うのインスタンスを紐つける
                var nextShardLogicData = linkLogicData.GetTargetLengthUsableGroupByLinkLogic(data.AroundTileData, useableMaxLength, LastSubGroupInfos.NextPickedLogicData);
                if (nextShardLogicData != null)
                {
                    return nextShardLogicData;
                }
                else
                {
                    return linkLogicData.GetTargetLengthUsableGroupByLinkLogic(data.AroundTileData, useableMaxLength, LastSubGroupInfos.LinkLogic);
                }
            }
            else
            {
                return linkLogicData.GetTargetLengthUsableGroup(data.AroundTileData, useableMaxLength);
            }
        }

        public virtual void SetupPassPickedLogicSubGroupData(UsedTileData data, int useableMaxLength, PickedLogicData shardLogicData, LinkLogicData linkLogicData)
        {
            // Once set, this state is never replaced here, so later calls reuse the first shard
            // logic's link and sub groups.
            if (this.LastSubGroupInfos != null) return;

            this.LastSubGroupInfos = new LastPickedLogicSubGroupData()
            {
                LinkLogic = shardLogicData.LinkLogic
            };
            //横方向に設定できる子グループだけを保持する
            this.LastSubGroupInfos.SubGroupInfos = shardLogicData.SubGroupInfos
                .Where(i => i.CanSetHorizontal)
                .ToList();

            //交替して指定する子グループの選択肢データも追加OKか確認して
            //OKの場合は、最終保持データにも入れておく
            var nextShardLogicData = linkLogicData.GetTargetLinkLogicBySubGroup(data.AroundTileData, useableMaxLength, LastSubGroupInfos);
            if (nextShardLogicData != null)
            {
                this.LastSubGroupInfos.NextPickedLogicData = nextShardLogicData;
            }
        }

        /// <summary>
        /// Picks a sub group at random weighted by EnterUpProbability, finds the link logic with
        /// the same style and filter whose root group is that sub group, and looks up a shard logic
        /// at the previous part's length, retrying once through FallCallBackGroup. output is
        /// non-null only when true is returned.
        /// </summary>
        protected bool PickSubGroup(List<SubGroupInfo> subGroup, UsedTileData data, PickedLogicData lastLinkLogicData, LinkLogicData linkLogicData, out PickedLogicData output, bool showLog = false)
        {
            output = null;
            // An empty candidate list returns false at once, with output left null.
            if (subGroup.Count() <= 0) return false;

            //提示された上のタイルがマッチするのランダムで一つ選ぶ
            var r = Randomizer.RandomChoice(subGroup.Select(i => i.EnterUpProbability));
            // The random index is taken from the probability sequence, so it lines up with
            // subGroup only because both keep the same order.
            var pickedNextGroupData = subGroup[r];

            //次処理する子グループに処理必要がある場合は設定する
            if (linkLogicData.LinkLogics.TryFind(i => i.StyleName == lastLinkLogicData.LinkLogic.StyleName && i.FilterName == lastLinkLogicData.LinkLogic.FilterName && i.RootGroupName == pickedNextGroupData.GroupName, out var nextData))
            {
                //次の子グループを探す
                var nextShardLogicData = linkLogicData.GetTargetLengthUsableGroupByLinkLogic(data.AroundTileData, lastLinkLogicData.PartInfo.Length, nextData);
                if (nextShardLogicData == null)
                {
                    if (showLog)
                        Debug.LogWarning($"Next ShardLogicDataはNULLなっています [FallBackを試す:{nextData.FallCallBackGroup}]　Picked Link Logic => {nextData.Name} [subGroup picked(set Up) = {pickedNextGroupData.GroupName}] [Length to pick:{lastLinkLogicData.PartInfo.Length}]");

                    //次のData(Length）が無くて、FallBackがあるというと試してみますか ?
                    if (!nextData.FallCallBackGroup.IsNullOrEmpty() && linkLogicData.LinkLogics.TryFind(i => i.StyleName == lastLinkLogicData.LinkLogic.StyleName && i.FilterName == lastLinkLogicData.LinkLogic.FilterName && i.RootGroupName == nextData.FallCallBackGroup, out var fallCallBackData))
                    {
                        nextShardLogicData = linkLogicData.GetTargetLengthUsableGroupByLinkLogic(data.AroundTileData, lastLinkLogicData.PartInfo.Length, fallCallBackData);
                        if (nextShardLogicData == null)
                        {
                            if (showLog)
                                Debug.LogError($"FallBackが失敗しましたLinkLogicDataを修正してください　Data:{fallCallBackData.Name} [not found length:{lastLinkLogicData.PartInfo.Length}] [PartName:{lastLinkLogicData.PartInfo.Name}] [PartGroup:{lastLinkLogicData.PartInfo.TypeName}]");
                            return false;
                        }
                        else
                        {
                            if (showLog)
                                Debug.Log($"FallBack Success ! {nextData.Name} -> {fallCallBackData.Name}");
                        }

                    }
                }
                // If the first lookup fails and there is no usable fallback, this is null and the
                // method returns false.
                output = nextShardLogicData;
                return nextShardLogicData != null;
            }

            return false;
        }

        /// <summary>
        /// The height flags are tested in the order Mid, Down, Ind, Up, and the first match wins.
        /// Without a flag, edge and balustrade tiles become Ind, and any other tile logs an error
        /// and becomes Down if it has ground, otherwise Mid.
        /// </summary>
        protected PartPositions GetPartPosition(UsedTileData data)
        {
            if (data.AroundTileData.FlagData.HasFlag(CommonWallFlags.HeightType_MidPart.ToString()))
                return PartPositions.Mid;
            else if (data.AroundTileData.FlagData.HasFlag(CommonWallFlags.HeightType_DownPart.ToString()))
                return PartPositions.Down;
            else if (data.AroundTileData.FlagData.HasFlag(CommonWallFlags.HeightType_IndPart.ToString()))
                return PartPositions.Ind;
            else if (data.AroundTileData.FlagData.HasFlag(CommonWallFlags.HeightType_UpPart.ToString()))
                return PartPositions.Up;
            else
            {
                var tilevalue = (int)data.AroundTileData.CenterTileType;

                if (Tiled.Util.IsEdge(tilevalue) || Tiled.Util.IsBalustrade(tilevalue))
                    return PartPositions.Ind;

                Debug.LogError($"Tmxデータは怪しいところを見つかりました ! \n(DumpLayer.tmx)レイヤー:[{data.LayerIndex}] 座標:[{data.AroundTileData.CenterPosition}]");
                if (data.AroundTileData.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString()))
                {
                    return PartPositions.Down;
                }
                else
                {
                    return PartPositions.Mid;
                }
            }
        }

        /// <summary>
        /// Each tile is marked as processed and then written back with its UsedTile at its own
        /// position.
        /// </summary>
        public virtual void WriteData(List<TileLogicData> datas, Dictionary<int, HashSet<Vector2Int>> processedDatas)
        {
            foreach (var data in datas)
            {
                AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);
                data.Layer.Set(data.Position.x, data.Position.y, data.AroundTileData.UsedTile, false);
            }
        }

        /// <summary>
        /// 使われているタイルを無駄に処理しないために処理済みデータに格納する
        /// </summary>
        /// <param name="layerIndex"></param>
        /// <param name="position"></param>
        /// <param name="processedDatas"></param>
        public void AddUsedTileIntoProcessData(int layerIndex, Vector2Int position, Dictionary<int, HashSet<Vector2Int>> processedDatas)
        {
            // The set for a layer is created on first use; adding the same position again has no
            // effect.
            if (!processedDatas.ContainsKey(layerIndex))
            {
                processedDatas.Add(layerIndex, new HashSet<Vector2Int>() { position });
            }
            else
            {
                processedDatas[layerIndex].Add(position);
            }
        }

        /// <summary>
        /// タイルデータをセットする
        /// </summary>
        /// <param name="data"></param>
        /// <param name="position"></param>
        public void SetTileData(TileLogicData data, Vector2Int position)
        {
            // Positions that fail IsValidPosition are skipped without a message.
            if(!data.Layer.IsValidPosition(position, true)) return;
            data.Layer.Set(position.x, position.y, data.AroundTileData.UsedTile, false);
        }
    }

    /// <summary>
    /// Walkableタイルの高さ四方向判別処理クラス
    /// </summary>
    internal sealed class WalkableProcess : TileHeightProcessBase
    {
        /// <summary>
        /// Runs the same steps as the base; the virtual calls resolve to this class's length check
        /// and downward write.
        /// </summary>
        public override void HeightProcess(List<UsedTileData> datas, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas, Dictionary<int, HashSet<Vector2Int>> processedDatas, LinkLogicData linkLogicData)
        {
            //AroundTileDataを使って四方向の繫がっている長さをチェックして有効なかまち探査符を選択し
            //データを保持する
            var useableLengthData = CheckUseableLength(datas, allTileAroundDatas);

            if (useableLengthData != null)
            {
                //かまち探査符の長さで指定したシャードLogic（グループ）を選択する
                var logicDatas = PickLogicDatas(datas, useableLengthData.ValidMinLength, allTileAroundDatas, linkLogicData);

                TileLogicDatas.AddRange(logicDatas);

                //選択したシャードLogicでPrefab部品を選択する（使うことが宣言しただけでなく）
                WriteData(logicDatas, processedDatas);
            }
        }

        /// <summary>
        /// かまち探査符の有効長さチェック
        /// </summary>
        /// <param name="datas"></param>
        public override UsableFourDirectionLength CheckUseableLengthSub(List<UsedTileData> datas, Dictionary<int, List<AroundTileDataBase>> allTileAroundDatas)
        {
            var usableLength = new UsableFourDirectionLength();
            // 999 is a starting value larger than any probe length, so the first DownLength always
            // replaces it. With no tiles it stays 999 and maps to 8.
            var minLength = 999;

            foreach (var data in datas)
            {
                // Each tile's four-direction lengths are computed here and kept on its own
                // UsableFourDirectionLength; only DownLength feeds the shared minimum.
                data.UsableFourDirectionLength.CalculateUseableLength(data.AroundTileData.Layer, data.HeightMap, data.TilePosition, data.AroundTileData);
                minLength = Mathf.Min(data.UsableFourDirectionLength.DownLength, minLength);
            }

            // Example: DownLengths of 3 and 6 give a minimum of 3, which GetUseableLength turns
            // into 2, and HeightProcess then reads that back as ValidMinLength.
            usableLength.CheckValidMinLength(GetUseableLength(minLength));

            return usableLength;
        }

        /// <summary>
        /// タイルデータ書く
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="processedDatas"></param>
        public override void WriteData(List<TileLogicData> datas, Dictionary<int, HashSet<Vector2Int>> processedDatas)
        {
            foreach (var data in datas)
            {
                AddUsedTileIntoProcessData(data.LayerIndex, data.Position, processedDatas);

                //低いタイルの分繫いていくという（下に向けて）
                //有効なかまち探査分繫いてほしい（短い場合はそれまで）
                for (int i = 1; i < data.UseableMaxLength; i++)
                {
                    if (data.AroundTileData.InnerDirection.HasUp)
                    {
                        AddUsedTileIntoProcessData(data.LayerIndex, data.Position + Vector2Int.down * i, processedDatas);
                        data.Layer.Set(data.Position.x, data.Position.y - i, data.AroundTileData.UsedTile, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// タイルの高さ四方向判別処理クラスを生成する
    /// </summary>
    public static class TileHeightProcessFactory
    {
        public static TileHeightProcessBase CreateWalkableProcess() => new WalkableProcess();

        /// <summary>
        /// Corner_A and Corner_B both give a CornerProcess, and any flag not listed returns null.
        /// </summary>
        public static TileHeightProcessBase CreateWallProcess(CommonWallFlags processFlag)
        {
            if (processFlag == CommonWallFlags.ObjectType_CornerSingleGrid_F)
                return new SingleGridProcess();
            else if (processFlag == CommonWallFlags.ObjectType_Cross_E)
                return new CrossProcess();
            else if (processFlag == CommonWallFlags.ObjectType_TRoad_D)
                return new TRoadProcess();
            else if (processFlag == CommonWallFlags.ObjectType_Corner_A)
                return new CornerProcess();
            else if (processFlag == CommonWallFlags.ObjectType_Corner_B)
                return new CornerProcess();
            else if (processFlag == CommonWallFlags.ObjectType_EndPoint_C)
                return new EndPointProcess();
            else if (processFlag == CommonWallFlags.ObjectType_HorizontalStraight_C)
                return new HorizontalStraightProcess();
            else if (processFlag == CommonWallFlags.ObjectType_VerticalStraight_C)
                return new VerticalStraightProcess();
            
            return null;
        }
    }
}
