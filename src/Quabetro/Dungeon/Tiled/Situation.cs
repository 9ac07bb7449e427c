/*
 * Marks a stage region whose content is filled from another TMX map. LoadFoodBank draws weighted
 * attach-room candidates from the food settings and skips blacklisted names or stories unless that
 * would leave none. For each pick it either runs a story's first node through Ovverride or loads
 * the named map directly. Ovverride loads a random matching situation file, hands the screenplay's
 * actors to role-taking objects, stores the map in Tmx and asks the parent to attach it. IsLoser
 * acts as a once-only flag: Ovverride returns early when it is set and sets it before generating.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Cubic;
using Quabetro.Dungeon.Theme;
using Master;
using PCGSharp.MersenneTwister.Extensions;
using static Master.StoryInfo.Types;

namespace Quabetro.Dungeon.Tiled
{
    public class Situation : Object, IFilterableByConnection, IParser, IConnectionDir
    {
        /// <summary>
        /// Holds the names of every StoryInfo Type enum value, built once for the class.
        /// </summary>
        static readonly List<string> storyInfoTyes_ = System.Enum.GetValues(typeof(Type)).Cast<Type>().Select(v => v.ToString()).ToList();
        public Tmx Tmx;

        public bool IsAttachRoom
        {
            get
            {
                // A situation counts as an attach room when it has a Type and is not a food bank.
                return false == Type.IsNullOrEmpty() && false == IsFoodBank;
            }
        }

        /// <summary>
        /// The match is lower-cased, so any Category containing "food" in any case, such as
        /// "FoodBank", counts; Category starts as an empty string, not null.
        /// </summary>
        public bool IsFoodBank => Category.ToLower().Contains("food");


        public async UniTask<IEnumerable<Master.Extension.Lot>> LoadFoodBank(
            CancellationToken token, Tmx parent, MapStage masterData, IEnumerable<string> blackList)
        {
            async UniTask<Tmx> LoadWithoutRollback(string name)
            {
                // While playing, the short name is replaced by the first known situation file path
                // that contains it; outside play mode the name is passed through unchanged.
                if (UnityEngine.Application.isPlaying)
                {
                    name = TmxPool.SituationFiles.FirstOrDefault(v => v.Contains(name));
                }

                var loaded = await TmxPool.Get<Tmx>(token, name);
                if (loaded == null)
                {
                    return null;
                }

                // A map that fails the GreaterThan fit check against this region's Scale is
                // logged, returned to the pool and treated like a failed load.
                if (false == Scale.GreaterThan((UnityEngine.Vector2)loaded.Size))
                {
                    $"[{FileName}, {Id}] 読み込もうとしているファイル {name} の大きさ {loaded.Size} が、舞台領域の大きさ {Scale} を上回っています.".LogError();
                    TmxPool.Release(loaded);
                    return null;
                }

                return loaded;
            }

            var result = new List<Master.Extension.Lot>();
            // Candidates must share this situation's Type, and neither their name nor their story
            // may appear in the blacklist.
            var lots = Game.G.FindAttachRoomById(masterData.FoodSettings.StoryId, true).Where(v => v.Type == Type && false == blackList.IsContainsAnyElements(new[] { v.Name, v.Story }));
            if (lots.IsEmpty())
            {
                "抽選候補がすべてブラックリストに記載済みのため、ブラックリストを無効にします.".Log(FoodServer.LogPrefix);
                // If the blacklist removes every candidate, it is ignored so the draw still has
                // entries.
                lots = Game.G.FindAttachRoomById(masterData.FoodSettings.StoryId, true).Where(v => v.Type == Type);
            }

            // Each candidate's Weight sets its chance; the loop keeps picking while CanPick holds,
            // and a pick whose map fails to load moves on to the next pick.
            var LotteryBox = new WeightedLotteryBox<Master.AttachRoom>(lots.Select(v => (v, v.Weight)));
            while (LotteryBox.CanPick)
            {
                var lot = LotteryBox.Pick();
                $"抽選結果: Name: {lot.Name}, Story: {lot.Story}".Log(FoodServer.LogPrefix);


                // ストーリー の場合
                var storyInfo = Game.G.FindStoryInfoById(lot.Story, false);
                // A lot that resolves to a story uses the first actor set of the story's first
                // node.
                if (storyInfo != null)
                {
                    var node = Game.G.FindStoryNodeInfoById(storyInfo.AllNodes.First().Id, true).SituationActors
                        .First();
                    // This load only checks that the story's map exists and fits; Ovverride loads
                    // its own file.
                    var tmx = await LoadWithoutRollback(node.Tmx);
                    if(null == tmx)
                    {
                        continue;
                    }
                    // The lots that Ovverride returns are discarded, so result holds only this
                    // drawn lot.
                    await Ovverride(token, parent, node, masterData);
                    result.Add(lot.ToLot());
                    return result;
                }

                {
                    // Without a story, the lot's Name is the map to load.
                    var tmx = await LoadWithoutRollback(lot.Name);
                    if (tmx == null)
                    {
                        continue;
                    }

                    Tmx = tmx;
                    // Tmx must be assigned before SetAttachRoom receives this situation; its
                    // returned lots come first in result, followed by the drawn lot.
                    result.AddRange(await parent.SetAttachRoom(token, this, masterData, blackList: null));
                    result.Add(lot.ToLot());
                    // Setting IsLoser after attaching makes any later Ovverride call on this
                    // situation do nothing.
                    IsLoser = true;
                    return result;
                }
            }

            // Reached only when no pick loaded, so the list is empty.
            return result;
        }

        public async UniTask<IEnumerable<Master.Extension.Lot>> Ovverride(CancellationToken token, Tmx parent,
            Master.SituationActors screenplay, MapStage masterData)
        {
            // 落選していれば生成不要
            if (IsLoser)
            {
                return Enumerable.Empty<Master.Extension.Lot>();
            }
            // The flag is set before any await, so a second call made while this one is still
            // loading also returns empty.
            IsLoser = true;

            // 生成
            var file = TmxPool.SituationFiles.Where(v => v.Contains(screenplay.Tmx)).RandomAt();
            // The file is a random pick among the situation files whose path contains the
            // screenplay's Tmx name.
            var winner = await TmxPool.Get<Tmx>(token, file);


            // rollbackによるリロードが発生しているかも。
            if (winner == null)
            {
                // これはマップ出力を行わない場合に、
                // アセット更新が行われてなくて失敗することになるので、エラーではない模様。

                if (Category != "Any")
                    (Game.Marker.D($"ファイルパスに {screenplay.Tmx} を含むシチュエーションファイルが存在しません.\n.ファイルがある場合は、素材のアドレス更新がされていない？").Text ?? string.Empty).LogError();
                // A failed load returns no lots but leaves IsLoser set, so this situation is not
                // generated again.
                return Enumerable.Empty<Master.Extension.Lot>();
            }

            // Every object in the loaded map that implements IRole receives the screenplay's actor
            // list.
            foreach (var v in winner.GetObjects<Object>())
            {
                (v as IRole)?.Set(screenplay?.Actors);
            }

            // 上書生成
            $"{parent.FileName} {Position}, {Scale}, {winner}".Log(nameof(SituationGenerator));
            Tmx = winner;
            return await parent.SetAttachRoom(token, this, masterData, blackList: null);
        }



        public string AttachRoomId { get; private set; } = null;
        public string Category { get; private set; } = string.Empty;
        public bool IsOverwriteGrid { get; private set; } = true;
        public string Type { get; private set; }
        public int Prob { get; private set; }
        public string Fixed { get; private set; }
        public Enums.Align Align { get; private set; }
        public override bool IsSubstance { get; protected set; } = false; // 名ばかりのオブジェクトであることをしめしたい

        Enums.Direction IFilterableByConnection.Dir
        {
            get;
            set;
        }

        public Enums.Direction Connection // 接続方向
        {
            get;
            set;
        }
    }
}
