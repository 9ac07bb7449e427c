/*
 * Chooses which part to place on a tile from data kept in an asset. Entries in LinkLogics are
 * matched to the tile's CenterTileType, and each one names groups in GroupDatas by GUID. The
 * pickers narrow those groups by part length and then by the tile's ObjectType flags in
 * removeNotUseablePart. When every group fails they try a fallback group once, and they draw a
 * part by weight into a PickedLogicData. GetTargetLinkLogicBySubGroup returns a link logic of the
 * kind that GetTargetLengthUsableGroupByLinkLogic accepts. The methods only read GroupDatas and
 * LinkLogics and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Tiled;
using GraphProcessor;
using NaughtyAttributes;
using UnityEngine;
using Zenject;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [CreateAssetMenu(fileName = "LinkLogicData", menuName = "Theme/LinkLogic/LinkLogicData", order = 0)]
    public class LinkLogicData : LinkLogicDataDataBase
    {
        public string Name;
        [ReadOnly] public BaseGraph DataGraph;
        /// <summary>
        /// Link logics reach these groups only through GUID, so a GUID with no entry here
        /// contributes no parts.
        /// </summary>
        public List<GroupDataInfo> GroupDatas = new List<GroupDataInfo>();
        /// <summary>
        /// Several entries may share a TileType, and the picker chooses among them by
        /// EnterGroupProbability.
        /// </summary>
        public List<TileTypePackData> LinkLogics = new List<TileTypePackData>();

        /// <summary>
        /// Lists every part Length available for the tile. Across all link logics for its
        /// CenterTileType, it takes the groups their GroupDataGuid names and gathers the Length of
        /// each usable part, without duplicates. For example, groups holding lengths 1, 2 and 2, 3
        /// give 1, 2, 3. Throws when no link logic has that tile type.
        /// </summary>
        public List<int> GetUseableLengths(AroundTileDataBase tileData, int miniLength)
        {
            var pickedGroups = LinkLogics.Where(i => i.TileType == tileData.CenterTileType);

            if (pickedGroups.IsEmpty())
            {
                throw new Exception($"指定のタイルタイプに対応するロジックデータがありません! {tileData.CenterTileType}");
            }
            
            var useableLengths = pickedGroups
                .SelectMany(i => GroupDatas
                    .Where(b => i.GroupDataGuid.Contains(b.GUID))
                    .SelectMany(i => i.UsableParts.Select(b => b.Length)));

            return useableLengths
                .Distinct().ToList();
        }

        /// <summary>
        /// Picks a part of at most targetLength for the tile. One link logic for the CenterTileType
        /// is drawn by EnterGroupProbability, and then its groups are tried in random order; a
        /// group counts only if removeNotUseablePart leaves it some parts. Returns null when
        /// neither the groups nor the fallback yield a part. Throws when no link logic has that
        /// tile type.
        /// </summary>
        public PickedLogicData GetTargetLengthUsableGroup(AroundTileDataBase tileData, int targetLength)
        {
            // 指定されたタイルタイプに対応しているロジックを絞り込む
            var pickedGroups = LinkLogics.Where(i => i.TileType == tileData.CenterTileType);
            if (pickedGroups.IsEmpty())
            {
                throw new Exception($"指定のタイルタイプに対応するロジックデータがありません! {tileData.CenterTileType}");
            }

            // どの道からの侵入かを決める
            var pickedEnterIndex = Randomizer.RandomChoice(pickedGroups.Select(i => i.EnterGroupProbability));

            // プールされたGroup情報 
            var pickedLogicData = pickedGroups.ElementAt(pickedEnterIndex);

            var fallCallBack = pickedLogicData.FallCallBackGroup;

            // パーツが一つも存在しない場合次に移る
            var targetGroupDatas = GroupDatas.Where(i => pickedLogicData.GroupDataGuid.Contains(i.GUID)).ToList();

            // Main groups keep parts up to targetLength, while the fallback below keeps only parts
            // of exactly targetLength. For example, parts of length 1, 2 and 3 with targetLength 2
            // leave 1 and 2 here, but only 2 in the fallback.
            var usableData = targetGroupDatas.Select(i => i.GetUseableParts(targetLength)).ToList();

            PickedLogicData pickedLogicDataNow = null;

            while (true)
            {
                // Each remaining group gets weight 1, so the draw is even. With no groups left the
                // index is -1, and the empty part list sends control straight to the fallback
                // branch.
                var randomDataIndex = usableData.Count > 0 ? Randomizer.RandomChoice(Enumerable.Repeat(1, usableData.Count())) : -1;
                var randomData = randomDataIndex >= 0 ? usableData[randomDataIndex] : null;

                var usablePart = randomData != null ? removeNotUseablePart(tileData, randomData) : new List<PartInfo>();
                if (usablePart.Count() == 0)
                {
                    // Drops the failed group so the next pass draws only from the rest. When
                    // randomData is null nothing is removed.
                    usableData.Remove(randomData);
                    if (usableData.Count > 0)
                        continue;

                    if (fallCallBack.IsNullOrEmpty())
                        break;

                    // The fallback group is found by StyleName, FilterName and the
                    // FallCallBackGroup name, so all three must match one GroupDatas entry.
                    var fallBackGroupData = GroupDatas.Find(i =>
                        i.StyleName == pickedLogicData.StyleName &&
                        i.Filter == pickedLogicData.FilterName &&
                        i.GroupName == fallCallBack);
                    //用意されたグループがないときは、そこで強制的に打ち切る
                    if (fallBackGroupData == null)
                        break;

                    // Clearing the name limits the fallback to one try. If the fallback's parts
                    // are also unusable, the loop ends and the result is null.
                    fallCallBack = null;
                    randomData = fallBackGroupData.GetTargetLengthUseableParts(targetLength);
                    usablePart = removeNotUseablePart(tileData, randomData);
                    if (usablePart.Count() == 0)
                        break;
                }

                // Overrides write Probability into a local list of weights, so the asset's parts
                // keep their own Probability for later calls.
                var probabilities = usablePart.Select(i => i.Probability).ToList();
                foreach (var overridePartInfo in pickedLogicData.OverridePartDatas)
                {
                    for (var i = 0; i < usablePart.Count; i++)
                    {
                        var part = usablePart[i];
                        // Every override that names the part sets its weight, so when two
                        // overrides share a name the later one wins. For example, a part with
                        // Probability 10 and overrides of 3 and then 5 is drawn with weight 5.
                        if (part.Name.Length == overridePartInfo.PartName.Length &&
                            part.Name == overridePartInfo.PartName)
                        {
                            probabilities[i] = overridePartInfo.Probability;
                        }
                    }
                }

                // probabilities lines up index by index with usablePart, so pickIndex can index
                // usablePart directly.
                int pickIndex = Randomizer.RandomChoice(probabilities);
                var pickedPartData = usablePart[pickIndex];

                pickedLogicDataNow = new PickedLogicData()
                {
                    GroupName = pickedLogicData.RootGroupName,
                    LinkLogic = pickedLogicData,
                    TileType = pickedLogicData.TileType,
                    SubGroupInfos = pickedLogicData.SubGroupInfos,
                    PartInfo = pickedPartData
                };

                break;
            }

            return pickedLogicDataNow;
        }

        /// <summary>
        /// Works like GetTargetLengthUsableGroup, but for a given link logic, and keeps only parts
        /// of exactly targetLength in every group. Returns null for a null linkLogic. It also
        /// returns null, after a warning, when neither the groups nor the fallback have a usable
        /// part. A missing fallback group logs its own warning first.
        /// </summary>
        public PickedLogicData GetTargetLengthUsableGroupByLinkLogic(AroundTileDataBase tileData, int targetLength,
            TileTypePackData linkLogic)
        {
            var pickedLogicData = linkLogic;

            if (pickedLogicData == null)
                return null;

            var fallCallBack = pickedLogicData.FallCallBackGroup;

            var targetGroupDatas = GroupDatas.Where(i => pickedLogicData.GroupDataGuid.Contains(i.GUID)).ToList();

            var usableData = targetGroupDatas.Select(i => i.GetTargetLengthUseableParts(targetLength)).ToList();

            // Each pass either returns or drops one group and continues, so the loop ends after at
            // most as many passes as there are groups.
            while (true)
            {
                var randomDataIndex = usableData.Count > 0 ? Randomizer.RandomChoice(Enumerable.Repeat(1, usableData.Count())) : -1;
                var randomData = randomDataIndex >= 0 ? usableData[randomDataIndex] : null;

                var usablePart = randomData != null ? removeNotUseablePart(tileData, randomData) : new List<PartInfo>();
                if (usablePart.Count() == 0)
                {
                    usableData.Remove(randomData);
                    if (usableData.Count > 0)
                        continue;

                    if (!fallCallBack.IsNullOrEmpty())
                    {
                        var fallBackGroupData = GroupDatas.Find(i =>
                            i.StyleName == pickedLogicData.StyleName &&
                            i.Filter == pickedLogicData.FilterName &&
                            i.GroupName == fallCallBack);
                        if (fallBackGroupData == null)
                        {
                            Debug.LogWarning($"FailBackのGroupがありません! TileType:{pickedLogicData.FilterName}|{fallCallBack}");
                        }
                        else
                        {
                            fallCallBack = null;
                            randomData = fallBackGroupData.GetTargetLengthUseableParts(targetLength);
                            usablePart = removeNotUseablePart(tileData, randomData);
                        }
                    }

                    // Reached with the last group's empty list when no fallback name is set, when
                    // the fallback group is missing, or when the fallback's parts are unusable.
                    if (usablePart.Count() == 0)
                    {
                        var errorComments =
                            $"ロジックデータでFailBackが足りない部分を修正すべき　{pickedLogicData.Name}|{pickedLogicData.RootGroupName} TileType:{tileData.CenterTileType}|{randomData?.StyleName}|{randomData?.GroupName}";
                        Debug.LogWarning(errorComments);
                        return null;
                    }
                }

                var probabilities = usablePart.Select(i => i.Probability).ToList();
                foreach (var overridePartInfo in pickedLogicData.OverridePartDatas)
                {
                    for (var i = 0; i < usablePart.Count; i++)
                    {
                        var part = usablePart[i];
                        if (part.Name.Length == overridePartInfo.PartName.Length &&
                            part.Name == overridePartInfo.PartName)
                        {
                            probabilities[i] = overridePartInfo.Probability;
                        }
                    }
                }

                int pickIndex = Randomizer.RandomChoice(probabilities);
                var pickedPartData = usablePart[pickIndex];

                return new PickedLogicData()
                {
                    GroupName = pickedLogicData.RootGroupName,
                    LinkLogic = pickedLogicData,
                    TileType = pickedLogicData.TileType,
                    SubGroupInfos = pickedLogicData.SubGroupInfos,
                    PartInfo = pickedPartData
                };
            }
        }

        /// <summary>
        /// Steps from an earlier pick to the link logic of one of its sub-groups. It draws a
        /// sub-group by EnterHorizontalProbability and returns the first LinkLogics entry whose
        /// FilterName matches the earlier link logic and whose RootGroupName equals that
        /// sub-group's GroupName. Returns null when there are no sub-groups or no entry matches.
        /// The argument, its SubGroupInfos and its LinkLogic must be non-null.
        /// </summary>
        public TileTypePackData GetTargetLinkLogicBySubGroup(AroundTileDataBase tileData, int targetLength,
            LastPickedLogicSubGroupData lastPickedLogicSubGroupData)
        {
            var subGroups = lastPickedLogicSubGroupData.SubGroupInfos;

            if (subGroups.Count() == 0)
            {
                return null;
            }

            // どの道からの侵入かを決める
            var pickedEnterIndex = Randomizer.RandomChoice(subGroups.Select(i => i.EnterHorizontalProbability));

            // プールされたGroup情報 
            var pickedSubGroup = subGroups.ElementAt(pickedEnterIndex);

            // 遷移先のLinkLogicの取得
            var random = LinkLogics.FindIndex(i => i.FilterName == lastPickedLogicSubGroupData.LinkLogic.FilterName && i.RootGroupName == pickedSubGroup.GroupName);
            if (random == -1)
            {
                Debug.Log($"指定のタイルタイプに対応するロジックデータがありません! {tileData.CenterTileType}");
                return null;
            }
            
            return LinkLogics[random];
        }
        
        
        /// <summary>
        /// Keeps a part when its ContainerName contains, for any of the tile's ObjectType flags,
        /// the flag's text after its last underscore, then the side length, then an underscore. The
        /// side length is 2 when SideDirection_Double is set, else 1. For example, a flag ending in
        /// _A on a double-sided tile gives A2_, which matches a ContainerName such as Wall_A2_01.
        /// The HashSet keeps each part once even when several flags match it. With no ObjectType
        /// flags it logs a warning and returns an empty list.
        /// </summary>
        private List<PartInfo> removeNotUseablePart(AroundTileDataBase tileData, GroupDataInfo data)
        {
            HashSet<PartInfo> parts = new HashSet<PartInfo>();

            if (data.UsableParts.Count() == 0)
                return parts.ToList();

            var objectTypes = tileData.FlagData.GetFlagsByPartName(nameof(CommonWallFlags.ObjectType));
            var sideLength = tileData.FlagData.HasFlag(CommonWallFlags.SideDirection_Double.ToString()) ? 2 : 1;
            if (objectTypes.Count() > 0)
            {
                var hasFlags = objectTypes.Select(x => x.Split('_').Last());
                foreach (var hasFlag in hasFlags)
                {
                    var checkString = $"{hasFlag}{sideLength}_";
                    parts.AddRange(data.UsableParts.Where(i => i.ContainerName.Contains(checkString)));
                }
            }
            else
            {
                Debug.LogWarning($"objectTypes is NULL! {tileData.CenterTileType} | {string.Join(", ", tileData.FlagData.Flags)}");
            }

            return parts.ToList();
        }
    }
}
