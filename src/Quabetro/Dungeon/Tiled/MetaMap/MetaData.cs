/*
 * Keeps the objects of one meta map and runs its dungeon build steps: picking area set files for
 * areas, loading their Tmx maps, linking neighbouring areas, and resetting everything for reuse.
 * Objects go in through AddObject and are read back by runtime type through GetObjects, which is
 * lazy, so every filter on it is checked again against current state each time it is enumerated.
 * Finalize writes FileName and SectionLots onto areas. LoadTmx acts only on areas with a file
 * name, and FixFrame acts only on areas with a Tmx, so an area takes part in each later step only
 * after the earlier one has filled it. Clean, called through IPoolable, clears the area state and
 * returns each Tmx to TmxPool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Game;
using static Master.Extension;
using RenriRia;
using UnityEngine;
using GridData = Quabetro.Dungeon.GridData<int>;

namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    /// Implements IPoolable, so one instance can be cleaned and reused; all its state sits in
    /// objects_ and in the objects it holds.
    /// </summary>
    public class MetaData : IMetaData, ITmx, IPoolable
    {
        /// <summary>
        /// Kept in insertion order, so position lookups and type queries find objects in the order
        /// they were added.
        /// </summary>
        private readonly List<IMetaMapObject> objects_ = new List<IMetaMapObject>();

        public MetaData(string fileName)
        {
            FileName = fileName;
        }

        public static int StackMaxCount => 5;
        /// <summary>
        /// Used as the log category by the nested assigners, which log under this name or under a
        /// generator name.
        /// </summary>
        public static string LogPrefix => "MetaData";

        public string FileName { get; }

        public GridData Layer { get; } = new GridData();

        /// <summary>
        /// Starts at 5 by 5 until a caller sets it.
        /// </summary>
        public Vector2Int Size { get; set; } = new Vector2Int(5, 5);

        public void AddObject(IMetaMapObject o)
        {
            objects_.Add(o);
        }

        public IMetaMapObject GetObject(Vector3Int p)
        {
            // Scans the list in order and returns the first object at exactly this position, or
            // null when no object is there.
            return objects_.FirstOrDefault(v => v.Position.Equals(p));
        }

        /// <summary>
        /// Vector3Int で照会するように直さないとダメ.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public IMetaMapObject GetObject(Vector2Int p)
        {
            // Throws on every call, so position lookups only work through the Vector3Int overload.
            throw new Exception(Marker.D("Vector3Int で照会するように直さないとダメ.").Text);
        }

        public IEnumerable<T> GetObjects<T>() where T : class
        {
            // Lazy, with no copy, so a caller that keeps the result sees objects added later and
            // property changes made since.
            return objects_.Where(v => v is T).Select(v => v as T);
        }

        public IEnumerable<Tmx> GetTmxes()
        {
            // Only areas whose Tmx is already set, such as those filled by LoadTmx, appear here.
            return GetObjects<IArea>().Where(v => v.Tmx != null)
                                      .Select(v => v.Tmx);
        }

        /// <summary>
        /// Only areas with a file name are reset and give their Tmx back to the pool; areas that
        /// never got a file are left alone.
        /// </summary>
        void IPoolable.Clean()
        {
            var area = GetObjects<IArea>().Where(v => !v.FileName.IsNullOrEmpty());
            foreach (var a in area)
            {
                a.FileName = string.Empty;
                a.Next.Clear();
                a.AvailableConnections.Clear();
                a.SectionLots = null;
                a.ActiveSections.Clear();
                TmxPool.Release(a.Tmx);
            }

            // Runs after the area loop, so objects that are both areas and resetable are first
            // cleared above and then reset.
            var resetable = GetObjects<IResetable>();
            foreach(var r in resetable)
            {
                r.Reset();
            }
        }

        /// <summary>
        /// FileName などのレイヤー情報を使用して、一括でロードされます.
        /// 非同期に処理をします.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public async UniTask LoadTmx(CancellationToken token)
        {
            // Each area validates against this reference, which carries the meta map's own file
            // name, or an empty string when it has none.
            var r = new IValidatable.Reference()
            {
                Items = new object[]
                {
                    FileName ?? "",
                }
            };

            // Indexed pairs each named area with its place among named areas, so AreaId starts at
            // 1: the third named area gets AreaId 3.
            foreach (var (v, idx) in GetObjects<IArea>()
                                         .Where(v => !v.FileName.IsNullOrEmpty()).Indexed())
            {
                // Areas load one at a time, each await finishing before the next starts, and the
                // token is passed to the pool so a cancel stops the sequence.
                var tmx = await TmxPool.Get<Tmx>(token, v.FileName);
                v.Tmx = tmx;
                v.Tmx.AreaId = idx + 1;
                v.Validate(r);
            }
        }

        public void FixFrame(Master.MapStage masterData)
        {
            // Deferred, so each loop below checks Tmx again and skips areas that have not been
            // loaded.
            var areas = GetObjects<IArea>()
                        .Where(v => v.Tmx != null);


            var straight = new AreaLinkerForStraight();
            foreach (var from in areas)
            {
                // Null links are dropped first because the adjacency check below casts each link
                // to IArea and reads its Position.
                from.References.RemoveWhere(v => v == null);
                // A link counts as not adjacent when x or z differs by more than 1; y is not
                // checked. From (2,0,3), a link to (4,0,3) gives d.x 2 and throws, while a link to
                // (3,5,4) passes.
                if (from.References.Any(v =>
                                       {
                                           var d = (v as IArea).Position - from.Position;
                                           return Mathf.Abs(d.x) > 1 || Mathf.Abs(d.z) > 1;
                                       }))
                {
                    throw new Exception(
                        Marker.D($"オブジェクト Id: {from.Id} は隣接していない区画へのリンクを持っています."
                                 + "\n"
                                 + "<a href=\\\"https://docs.example/spec/area-links\\\">"
                                 + "クリックすると仕様書にジャンプできます."
                                 + "</a>\r\n").Text);
                }

                // Straight links for an area are worked out in the same pass as its check, so
                // earlier areas are linked before later ones are checked.
                straight.CalcNext(from);
            }

            // Diagonal linking starts only after every loaded area has been through the straight
            // pass, and the vertical pass follows after it.
            var diagonal = new AreaLinkerForDiagonal();
            foreach (var area in areas)
            {
                diagonal.CalcNext(area);
            }

            var vertical = new AreaLinkerForVertical();
            foreach (var area in areas)
            {
                vertical.CalcNext(area);
            }

            // The three named meta maps skip link validation; any other file throws on the first
            // area whose validation returns a message.
            switch (FileName)
            {
                case "MetamapTest103":
                case "MetamapTest104":
                case "MetamapTest105":
                    break;

                default:
                    // FirstOrDefault stops at the first non-empty message, so later areas are not
                    // validated once one fails.
                    var firstError = areas.Select(v => IAreaLinker.Validate(v))
                                 .Where(v => !v.IsNullOrEmpty())
                                 .FirstOrDefault();
                    if (!firstError.IsNullOrEmpty())
                    {
                        throw new Exception(Marker.D($"[{FileName}] {firstError}").Text);
                    }

                    break;
            }

            // Activation runs only once validation has passed or been skipped, because any error
            // above throws first.
            foreach (var area in areas)
            {
                Logger.Log($"[{area.FileName}]レイヤーの有効化処理", "Activate");
                area.Activate();
            }
        }

        public IEnumerable<Master.Extension.Lot> Finalize(Master.MapStage masterData, IEnumerable<string> blackList, int budget)
        {
            return assignFile(masterData, blackList, budget);
        }

        /// <summary>
        /// Runs assigners in a fixed order, each skipping files already chosen, then spends any
        /// budget left on additional rooms.
        /// </summary>
        private IEnumerable<Master.Extension.Lot> assignFile(Master.MapStage masterData,
                                                             IEnumerable<string> blackList,
                                                             int budget)
        {
            Logger.Log("区画へのファイル割り当て.", "CubicDungeonGenerator");
            // Copies the blacklist into a list so the caller's sequence is not changed while
            // chosen file names are appended.
            var targets = blackList.ToList();
            var areas = GetObjects<IArea>();
            // Order matters: Start, Stair, Fixed and Room filter out areas that already have a
            // file name, and because their area sets are deferred, areas filled by an earlier
            // assigner drop out of later ones; Hub and Ladder do not filter on file name.
            var assigners = new List<Areas>()
            {
                new StartArea(areas),
                new StairArea(areas),
                new FixedArea(areas),
                new HubAreas(areas),
                new RoomAreas(areas),
                new LadderAreas(areas)
            };


            Logger.Log($"使用可能な区画ポイント: {budget}", "CubicDungeonGenerator");
            var lots = new List<Master.Extension.Lot>();

            var localLots = Enumerable.Empty<Master.Extension.Lot>();

            foreach (var assigner in assigners)
            {
                localLots = assigner.Assign(masterData, targets);
                // Each assigner's files join the blacklist, so later assigners avoid them unless a
                // lottery falls back to allowing duplicates.
                targets.AddRange(localLots.Select(v => v.FileName));
                lots.AddRange(localLots);
            }

            // Budget is cut by the total Ratio of all lots; with budget 20 and ratios 3, 4 and 5,
            // points is 12 and 8 remains for additional rooms.
            var points = lots.Sum(v => v.Ratio);
            budget -= points;
            Logger.Log($"使用した区画ポイント: {points}", "CubicDungeonGenerator");

            // Additional rooms are only tried while some budget remains, so a budget of exactly
            // zero here adds none.
            if (budget > 0)
            {
                var adds = new List<AdditionalAreas>()
                {
                    new AdditionalRoomAreas<AdditionalRoomPrimary>(areas),
                    new AdditionalRoomAreas<AdditionalRoomSecondary>(areas),
                };

                // Primary then secondary, each given what is left; if primary leaves exactly 0,
                // secondary still runs and can place one room, since it stops only on a negative
                // budget.
                foreach (var add in adds)
                {
                    localLots = add.Assign(masterData, targets, budget);
                    targets.AddRange(localLots.Select(v => v.FileName));
                    lots.AddRange(localLots);

                    var value = localLots.Sum(v => v.Ratio);
                    budget -= value;
                    points += value;

                    if (budget < 0)
                    {
                        break;
                    }
                }
            }

            // This second total includes the additional rooms, unlike the first log.
            Logger.Log($"使用した区画ポイント: {points}", "CubicDungeonGenerator");

            return lots;
        }

        public static readonly int CorridorMin = 8;
        public static readonly int CorridorMax = 16;
        public static readonly int CorridorWithStairMin = 32;
        public static readonly int CorridorWithStairMax = 32;
        /// <summary>
        /// Averages the with-stair bounds, so it comes to (32 + 32) / 2 = 32, not a value from
        /// CorridorMin and CorridorMax.
        /// </summary>
        public static readonly int CorridorAvgLength = (CorridorWithStairMin + CorridorWithStairMax) / 2; // 道長

        /// <summary>
        /// メタデータ登録による区画通常配置時に使われます.
        /// </summary>
        /// <returns></returns>
        public static int CalcCorridorLength() => Randomizer.RandomRange(CorridorMin, CorridorMax);

        /// <summary>
        /// メタデータ登録による区画通常配置時に使われます.
        /// </summary>
        /// <returns></returns>
        public static int CalcCorridorWithStairLength() => Randomizer.RandomRange(CorridorWithStairMin, CorridorWithStairMax);

        /// <summary>
        /// Base for assigners that get a point budget along with the blacklist.
        /// </summary>
        private abstract class AdditionalAreas
        {
            protected IEnumerable<IArea> areas_;

            public abstract IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList, int budget);

            /// <summary>
            /// Draws one area set for one area from the sets under id, minus blacklisted files, and
            /// returns it as a lot without writing anything onto the area.
            /// </summary>
            protected Master.Extension.Lot assign(IArea area, string id, IEnumerable<string> blackList)
            {
                var lots = Game.G.FindAreaSetById(id)
                               .Where(v => !blackList.Contains(v.FileName))
                               .Select(v => (v, v.Weight));
                var lotteryBox = new WeightedLotteryBox<Master.AreaSet>(lots);
                Master.AreaSet picked = null;
                // Repeats until pick returns an area set; here pick passes through whatever the
                // box returns.
                while ((picked = pick()) == null)
                {
                }

                Logger.Log($"position: {area.Position}, type: {area.GetType().Name}, fileName: {picked.FileName}, point: {picked.Ratio}", "CubicDungeonGenerator");
                return picked.ToLot();

                Master.AreaSet pick()
                {
                    // When the box is used up it is rebuilt from every set under id, ignoring the
                    // blacklist, so duplicates are accepted; the captured box is replaced for
                    // later calls too.
                    if (!lotteryBox.CanPick)
                    {
                        Logger.Log(Marker.D($"[{nameof(FileName)}] 区画配置するための抽選ロットを使い切ったため、重複を許可して抽選します.\n({area.GetType().Name}, {area.Position}, {id}).").Text, LogPrefix);
                        lots = Game.G.FindAreaSetById(id)
                                   .Select(v => (v, v.Weight));
                        lotteryBox = new WeightedLotteryBox<Master.AreaSet>(lots);
                    }

                    return lotteryBox.Pick();
                }
            }
        }

        /// <summary>
        /// Picks area sets for areas of type T out of the normal pool until the budget runs out.
        /// </summary>
        private class AdditionalRoomAreas<T> : AdditionalAreas where T : IRoom
        {
            public AdditionalRoomAreas(IEnumerable<IArea> areas)
            {
                // Deferred and filtered on type only, not on file name, so it is checked again
                // when Assign enumerates it.
                areas_ = areas.Where(v => v is T);
            }

            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList, int budget)
            {
                Logger.Log(typeof(T).Name + " の配置.", "CubicDungeonGenerator");

                if (areas_.Count() == 0)
                {
                    Logger.Log("データなし.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                // Only a negative budget stops assignment here; a budget of zero still places at
                // least one area when any exist.
                if (budget < 0)
                {
                    Logger.Log("ポイントが 0 未満.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                var id = masterData.NormalAreas;
                var lots = Game.G.FindAreaSetById(id)
                               .Where(v => !blackList.Contains(v.FileName))
                               .Select(v => (v, v.Weight));
                var lotteryBox = new WeightedLotteryBox<Master.AreaSet>(lots);
                // File names drawn in this call, used to reject a repeat draw for another area.
                var pickedFilles = new List<string>(areas_.Count());

                var assignedLots = new List<Master.Extension.Lot>(areas_.Count());
                // Areas are visited in shuffled order and the loop stops once the budget turns
                // negative, so the area that overdraws keeps its file: budget 5 with ratios 3 and
                // then 4 places both and ends at -2.
                foreach (var v in areas_.Shuffle())
                {
                    Master.AreaSet picked = null;
                    while ((picked = pick(v)) == null)
                    {
                    }

                    v.FileName = picked.FileName;
                    v.SectionLots = picked.Lots;

                    pickedFilles.Add(picked.FileName);
                    assignedLots.Add(picked.ToLot());

                    Logger.Log($"position: {v.Position}, type: {v.GetType().Name}, fileName: {picked.FileName}, point: {picked.Ratio}, {nameof(picked.Food)}: {picked.Food}", "CubicDungeonGenerator");
                    // budget is this method's own copy; the caller cuts its budget itself by
                    // summing the returned lots' Ratio.
                    if ((budget -= picked.Ratio) < 0)
                    {
                        break;
                    }
                }

                return assignedLots;

                Master.AreaSet pick(IArea a)
                {
                    // When the box cannot pick, it is rebuilt from all sets under id without the
                    // blacklist and the picked list is cleared, so files already used are accepted
                    // again.
                    if (!lotteryBox.CanPick)
                    {
                        Logger.Log(Marker.D($"[{nameof(FileName)}] 区画配置するための抽選ロットを使い切ったため、重複を許可して抽選します.\n({a.GetType().Name}, {a.Position}, {id}).").Text, LogPrefix);
                        lots = Game.G.FindAreaSetById(id)
                                   .Select(v => (v, v.Weight));
                        lotteryBox = new WeightedLotteryBox<Master.AreaSet>(lots);
                        pickedFilles.Clear();
                    }

                    // A file already drawn in this call yields null, which makes the caller's loop
                    // draw again.
                    var picked = lotteryBox.Pick();

                    // 重複していたら nulltan ~
                    return pickedFilles.Contains(picked.FileName) ? null : picked;
                }
            }
        }


        /// <summary>
        /// 配置する可能性のある抽選リストをすべて取得し,
        /// 抽選する箱を作ります.
        /// 配置可能数が尽きた場合に再抽選を行います.
        /// </summary>
        private abstract class Areas
        {
            /// <summary>
            /// Deferred query set by each subclass; Count and Shuffle enumerate it again, seeing
            /// file names as they are at that time.
            /// </summary>
            protected IEnumerable<IArea> areas_;

            public abstract IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList);

            /// <summary>
            /// Gives each area in the sequence one area set, writes its FileName and SectionLots,
            /// and returns the lots in the order the areas were handled.
            /// </summary>
            protected IEnumerable<Master.Extension.Lot> assign(IEnumerable<IArea> areas, string id, IEnumerable<string> blackList)
            {
                var lots = Game.G.FindAreaSetById(id)
                               .Where(v => !blackList.Contains(v.FileName))
                               .Select(v => (v, v.Weight));
                var basicLotteryBox = new WeightedLotteryBox<Master.AreaSet>(lots);

                // Switches per area between the shared basic box and a box built from the area's
                // own AreaSet id.
                IWeightedLotteryBox<Master.AreaSet> lotteryBox = basicLotteryBox;

                // Shared across all areas of this call, so the same file is not given twice within
                // one call unless a fallback below clears it.
                var pickedFilles = new List<string>(areas.Count());

                var assignedLots = new List<Master.Extension.Lot>(areas.Count());
                foreach (var a in areas.Shuffle())
                {
                    Master.AreaSet picked = null;
                    while ((picked = pick(a)) == null)
                    {
                    }

                    a.FileName = picked.FileName;
                    a.SectionLots = picked.Lots;

                    pickedFilles.Add(picked.FileName);
                    assignedLots.Add(picked.ToLot());

                    Logger.Log($"position: {a.Position}, type: {a.GetType().Name}, fileName: {picked.FileName}, point: {picked.Ratio}, {nameof(picked.Food)}: {picked.Food}", LogPrefix);
                }

                return assignedLots;

                // 1. 抽選 BOX から区画を抽選.
                // 2. 区画の付加設定を読む.
                // 3. 設定された AreaSet リストから抽選.
                // 2. への戻し。
                Master.AreaSet pick(IArea a)
                {
                    // The area's own AreaSet Id is used when it implements IAreaSet with a
                    // non-null Id; otherwise the shared id applies.
                    var tmpId = (a as IAreaSet)?.Id ?? id;
                    if ((a as IAreaSet)?.Id is {} ids)
                    {
                        Logger.Log($"[{a.Position}]  AreaSet の値: {tmpId} で抽選します.", LogPrefix);
                        var areasetLots = Game.G.FindAreaSetById(tmpId)
                                                .Where(v => !blackList.Contains(v.FileName))
                                                .Select(v => (v, v.Weight));
                        // A fresh box from the area's own list is built on every draw, including
                        // redraws after a duplicate.
                        lotteryBox = new WeightedLotteryBox<Master.AreaSet>(areasetLots);

                        // When every candidate is already picked, or the list is empty, since All
                        // is true on an empty list, the picked names are cleared; otherwise every
                        // draw would be rejected as a duplicate.
                        if (areasetLots.All(v => pickedFilles.Contains(v.Item1.FileName)))
                        {
                            Logger.Log(Marker.D($"[{nameof(FileName)}] 区画配置するための抽選ロットがすべて抽選済みであるため、重複を許可して抽選します.\n({a.GetType().Name}, {a.Position}, {id}).").Text, LogPrefix);
                            pickedFilles.Clear();
                        }
                    }
                    else
                    {
                        // Areas without their own id return to the shared box, which is not
                        // rebuilt between areas.
                        lotteryBox = basicLotteryBox;
                        Logger.Log($"[{a.Position}]  汎用設定の値: {tmpId} で抽選します.", LogPrefix);
                    }

                    // A box that cannot pick is rebuilt from every set under tmpId, blacklist
                    // ignored, and the picked list is cleared; the rebuilt box only serves this
                    // draw, since the next call sets lotteryBox again.
                    if (!lotteryBox.CanPick)
                    {
                        Logger.Log(Marker.D($"[{nameof(FileName)}] 区画配置するための抽選ロットを使い切ったため、重複を許可して抽選します.\n({a.GetType().Name}, {a.Position}, {id}).").Text, LogPrefix);
                        lots = Game.G.FindAreaSetById(tmpId)
                                   .Select(v => (v, v.Weight));
                        lotteryBox = new WeightedLotteryBox<Master.AreaSet>(lots);
                        pickedFilles.Clear();
                    }

                    
                    Logger.Log($"ブラックリスト: {blackList.ToText(",")}, {pickedFilles.ToText(",")}", LogPrefix);
                    Logger.Log($"抽選対象: {lots.Select(v => v.Item1.FileName).ToText(",")}", LogPrefix);
                    var picked = lotteryBox.Pick();

                    // 重複していたら nulltan ~
                    return pickedFilles.Contains(picked.FileName) ? null : picked;
                }
            }
        }

        /// <summary>
        /// Rooms that are neither stair nor start and have no file yet; since this is deferred,
        /// rooms filled by earlier assigners or earlier entries are left out.
        /// </summary>
        private class FixedArea : Areas
        {
            public FixedArea(IEnumerable<IArea> areas)
            {
                areas_ = areas.Select(v => v as IRoom)
                              .Where(v => v != null && v.FileName.IsNullOrEmpty() && !v.IsStair && !v.IsStart);
            }

            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList)
            {
                Logger.Log("確定区画の配置.", "CubicDungeonGenerator");
                if (areas_.Count() == 0)
                {
                    Logger.Log("データなし.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                var assignedLots = new List<Master.Extension.Lot>();
                // Entries whose name contains any reserved name are skipped, and Distinct drops
                // repeated entries.
                foreach (var v in masterData.FixedAreas
                                            .Where(v => !IArea.ReservedNames.Exists(r => v.Name.Contains(r)))
                                            .Distinct())
                {
                    // ex) Start1, Start2 Start3 の場合、Start で配置個数を取得し、Key が Start であるデータを Take で取りだす.
                    // こうしないと、無駄にループさせてしまう.
                    var id = v.Name;
                    // The count comes from the first entry with exactly this name, and at most
                    // that many rooms are shuffled out of those still without a file.
                    var count = masterData.FixedAreas.FirstOrDefault(v => v.Name.Equals(id))
                                          .Count.GetOrRandomRange();
                    var takes = areas_.Shuffle().Take(count);
                    assignedLots.AddRange(assign(takes, id, blackList));
                }

                return assignedLots;
            }
        }

        /// <summary>
        /// Takes every Hub area whatever its file name and draws from the master data's hub set.
        /// </summary>
        private class HubAreas : Areas
        {
            public HubAreas(IEnumerable<IArea> areas)
            {
                areas_ = areas.Where(v => v is Hub);
            }

            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList)
            {
                Logger.Log("Hub 区画の配置.", "CubicDungeonGenerator");
                if (areas_.Count() == 0)
                {
                    Logger.Log("データなし.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                return assign(areas_, masterData.HubAreas, blackList);
            }
        }

        /// <summary>
        /// Gives each Ladder area a set chosen by its height.
        /// </summary>
        private class LadderAreas : Areas
        {
            public LadderAreas(IEnumerable<IArea> areas)
            {
                areas_ = areas.Where(v => v is Ladder);
            }

            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList)
            {
                Logger.Log("Ladder 区画の配置.", "CubicDungeonGenerator");

                if (areas_.Count() == 0)
                {
                    Logger.Log("データなし.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                // An empty ladder set name throws, but only when ladder areas exist, since the
                // empty case returns first.
                if (masterData.LadderAreas.IsNullOrEmpty())
                {
                    throw new Exception(Marker.D($"はしご区画に使用する AreaSet 名が未指定です.\n").Text);
                }

                var assignedLots = new List<Master.Extension.Lot>();
                foreach (var v in areas_)
                {
                    // The id is the ladder set name followed by the height; with a set name "L"
                    // and height 3 it is "L3".
                    var id = $"{masterData.LadderAreas}{(v as Ladder).Height}";

                    // Each ladder goes through assign alone, so the duplicate check covers only
                    // that ladder and two ladders can draw the same file.
                    assignedLots.AddRange(assign(new[] { v }, id, blackList));
                }

                return assignedLots;
            }
        }

        /// <summary>
        /// Non-stair Room areas with no file yet, drawn from the normal set; start rooms are not
        /// excluded here.
        /// </summary>
        private class RoomAreas : Areas
        {
            public RoomAreas(IEnumerable<IArea> areas)
            {
                areas_ = areas.Where(v => v is Room && !(v as Room).IsStair && v.FileName.IsNullOrEmpty());
            }

            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList)
            {
                Logger.Log("汎用区画の配置.", "CubicDungeonGenerator");
                if (areas_.Count() == 0)
                {
                    Logger.Log("データなし.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                return assign(areas_, masterData.NormalAreas, blackList);
            }
        }

        /// <summary>
        /// Stair rooms with no file yet; rooms left over after the count below stay without a file
        /// from here, and FixedArea and RoomAreas both exclude stair rooms.
        /// </summary>
        private class StairArea : Areas
        {
            public StairArea(IEnumerable<IArea> areas)
            {
                areas_ = areas.Select(v => v as IRoom)
                              .Where(v => v != null && v.IsStair && v.FileName.IsNullOrEmpty());
            }


            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList)
            {
                Logger.Log("Stair 区画の配置.", "CubicDungeonGenerator");
                var id = "Stairs";
                // Takes the first fixed entry whose name contains the substring, so names with a
                // suffix also match.
                var area = masterData.FixedAreas.FirstOrDefault(v => v.Name.Contains(id));
                // A missing stair entry throws only when stair rooms exist; with none it returns
                // no lots.
                if (area == null)
                {
                    if (areas_.Count() > 0)
                    {
                        throw new Exception(Marker.D($"{masterData.Id} の、{nameof(masterData.FixedAreas)} に階段データが必要です.\n" + "階段が不要な場合は、メタファイルから階段オブジェクトを削除してください.\n" + "<a href=\"https://docs.example/spec/stairs\">" + "クリックすると仕様書にジャンプできます." + "</a>").Text);
                    }
                    else
                    {
                        Logger.Log("データなし.", "CubicDungeonGenerator");
                        return Enumerable.Empty<Master.Extension.Lot>();
                    }
                }

                var count = area.Count.GetOrRandomRange();
                var takes = areas_.Shuffle().Take(count);

                // Draws from the matched entry's full name, not the search substring.
                return assign(takes, area.Name, blackList);
            }
        }

        /// <summary>
        /// Start rooms with no file yet; a missing entry only logs, unlike StairArea, and a start
        /// room left over can still get a normal set in RoomAreas if it is a Room.
        /// </summary>
        private class StartArea : Areas
        {
            public StartArea(IEnumerable<IArea> areas)
            {
                areas_ = areas.Select(v => v as IRoom)
                              .Where(v => v != null && v.IsStart && v.FileName.IsNullOrEmpty());
            }

            public override IEnumerable<Master.Extension.Lot> Assign(Master.MapStage masterData, IEnumerable<string> blackList)
            {
                Logger.Log("Start 区画の配置.", "CubicDungeonGenerator");
                var id = "Start";
                // Contains matches any name holding the substring, so an entry such as Start2 also
                // counts, and the first match wins.
                var area = masterData.FixedAreas.FirstOrDefault(v => v.Name.Contains(id));
                if (area == null)
                {
                    Logger.Log("データなし.", "CubicDungeonGenerator");
                    return Enumerable.Empty<Master.Extension.Lot>();
                }

                // Takes at most this many start rooms from a shuffled order; the rest are left for
                // later assigners.
                var count = area.Count.GetOrRandomRange();
                var takes = areas_.Shuffle().Take(count);

                return assign(takes, area.Name, blackList);
            }
        }
    }
}
