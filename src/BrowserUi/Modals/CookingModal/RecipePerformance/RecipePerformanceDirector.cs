/*
 * Plays a recipe's performance timeline. Entries are grouped by frame, and the director waits the
 * frame gap before each group, then runs that group's entries in parallel. Each entry goes to the
 * first player in playerList_, and a chain of players passes it on until the player for its type
 * runs it. While ExecutePerformance is running, messages published on OnPerformance are routed to
 * the callbacks in the caller's PerformanceParam. The subscription is disposed on both
 * cancellation and normal completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Master;
using UniRx;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public partial class RecipePerformanceDirector
    {
        private List<RecipePerformancePlayer> playerList_;

        /// <summary>
        /// Every entry enters the chain here, so playerList_ must hold at least one player, or
        /// First throws.
        /// </summary>
        private RecipePerformancePlayer performancePlayer_ => playerList_.First();

        private Subject<ExecutePerformanceMessage> onPerformance_ = new();
        public IObservable<ExecutePerformanceMessage> OnPerformance => onPerformance_;

        public RecipePerformanceDirector()
        {
            setPlayerList();
        }

        /// <summary>
        /// 料理のパフォーマンスを実行する
        /// </summary>
        /// <returns></returns>
        private async UniTask playPerformance(Master.RecipePerformance.Types.PerformanceCode performanceCode, Game.DishInfo dishInfo, Dictionary<int, Game.IReadOnlyStatsData> oriStats, CancellationToken cancellationToken)
        {
            await performancePlayer_.Play(performanceCode, dishInfo, oriStats, cancellationToken);
        }

        /// <summary>
        /// Per-call input. OriStatsData maps figure template ids to their stats from before
        /// cooking, so players can compare them with current stats.
        /// </summary>
        public class PerformanceParam
        {
            public Game.DishInfo CreateDishInfo;

            public List<int> PerformanceFigureList;

            public OnPerformanceActionInfo ActionInfo;

            public Dictionary<int, Game.IReadOnlyStatsData> OriStatsData;
        }

        public async UniTask ExecutePerformance(Master.RecipePerformance performance, PerformanceParam param, CancellationToken cancellationToken)
        {
            // Routes messages only for this call's lifetime, using this call's param.
            var subscription = OnPerformance.Subscribe(res => onPerformanceExecute(res, param));

            // 直前に実行したフレーム
            var prevFrame = 0;

            // フレーム毎にグループ化して実行する
            foreach (var frameGroup in performance.Performance.GroupBy(p => p.Frame).OrderBy(g => g.Key))
            {
                // An entry runs if its Id is one of the performing figures, or if its Id is 0,
                // which matches regardless of the figure list.
                var performances = frameGroup.Where(p => param.PerformanceFigureList.Contains(p.Id) || p.Id == 0);

                if (performances.Any())
                {
                    // 待機するフレーム数
                    var waitFrame = frameGroup.Key - prevFrame;
                    
                    // フレーム待機をする
                    var isCancel = await UniTask.DelayFrame(waitFrame, PlayerLoopTiming.TimeUpdate, cancellationToken).SuppressCancellationThrow();
                    
                    // キャンセルされたら処理をしない
                    if (isCancel)
                    {
                        subscription.Dispose();
                        return;
                    }

                    prevFrame = frameGroup.Key;
                    
                    // 同じフレームに実行するパフォーマンスをまとめて実行する
                    var parallelList = new List<UniTask>();
                    foreach (var p in performances)
                    {
                        // All entries of one frame start together, and the next group's wait
                        // begins only after the slowest of them finishes.
                        parallelList.Add(playPerformance(p, param.CreateDishInfo, param.OriStatsData, cancellationToken));
                    }

                    isCancel = await UniTask.WhenAll(parallelList).SuppressCancellationThrow();
                    
                    // キャンセルされたら処理をしない
                    if (isCancel)
                    {
                        subscription.Dispose();
                        return;
                    }
                }
            }
            subscription.Dispose();
        }

        /// <summary>
        /// Message types not listed here are ignored. The callbacks are invoked without a null
        /// check, so any callback whose message kind can arrive must be set.
        /// </summary>
        private void onPerformanceExecute(ExecutePerformanceMessage msg, PerformanceParam param)
        {
            switch (msg)
            {
                case GetItemPlayer.PerformanceMsg getItemMsg:
                    param.ActionInfo.OnGetItemPerformance.Invoke(getItemMsg.GetItemTemplateId);
                    break;
                case EmoticonPlayer.PerformanceMsg emoticonMsg:
                    param.ActionInfo.OnPlayEmoticon.Invoke(emoticonMsg.MemberFigureTemplateId, emoticonMsg.EmoticonKey);
                    break;
                case PreferenceValueChatPlayer.PerformanceMsg chatMsg:
                    param.ActionInfo.PushMemberChat.Invoke(chatMsg.Member, chatMsg.Message);
                    break;
            }
        }

        /// <summary>
        /// Callbacks that the performance messages are turned into: an item gain by template id, an
        /// emoticon by member template id and key, and a chat line for a member.
        /// </summary>
        public struct OnPerformanceActionInfo
        {
            public Action<int> OnGetItemPerformance;
            public Action<int, string> OnPlayEmoticon;

            public Action<Game.IReadOnlyFigureModel, string> PushMemberChat;
        }

        /// <summary>
        /// Base type for the messages that players publish. The switch in onPerformanceExecute
        /// picks the subclass.
        /// </summary>
        public class ExecutePerformanceMessage
        {
        }
    }

    /// <summary>
    /// A link in a chain of players. Each player handles one PerformanceType and passes everything
    /// else to the next player.
    /// </summary>
    public abstract class RecipePerformancePlayer
    {
        private RecipePerformancePlayer nextPlayer_;
        protected abstract Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; }

        public Action<RecipePerformanceDirector.ExecutePerformanceMessage> OnPerformance;

        public void SetNextPlayer(RecipePerformancePlayer nextPlayer)
        {
            nextPlayer_ = nextPlayer;
        }

        /// <summary>
        /// If no player in the chain matches performanceCode.Type, the call completes without doing
        /// anything.
        /// </summary>
        public async UniTask Play( Master.RecipePerformance.Types.PerformanceCode performanceCode, Game.DishInfo dishInfo, Dictionary<int, Game.IReadOnlyStatsData> oriStats, CancellationToken cts)
        {
            // 履行可能な場合は履行する
            if (responsibleType_ == performanceCode.Type)
            {
                await performance(performanceCode, dishInfo, oriStats, cts);
            }
            // 不能な場合は次に履行を委託する
            else
            {
                if (nextPlayer_ != null)
                {
                    await nextPlayer_.Play(performanceCode, dishInfo, oriStats, cts);
                }
            }
        }

        /// <summary>
        /// 対象のフィギュアのテンプレートIdからモデルを取得する
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<Game.IReadOnlyFigureModel> getMembers(int figureTemplateId)
        {
            // Can yield several members or none, because it filters the party by template id.
            return GameMaster.Player.Figure.Party.Members.Where(m => m.TemplateId == figureTemplateId);
        }

        /// <summary>
        /// 対象のパーティーインというハットからメンバーを取得する
        /// </summary>
        /// <returns></returns>
        protected Game.IReadOnlyFigureModel getMemberByPartyIndex(int index)
        {
            // An index at or past the party size returns null instead of throwing.
            if (GameMaster.Player.Figure.Party.Members.Count() > index)
            {
                return GameMaster.Player.Figure.Party.Members.ElementAt(index);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 料理に用いた食材と料理自身の好感度を取得
        /// </summary>
        /// <param name="member"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        protected PreferenceInfo getTotalPreferenceValue(Game.IReadOnlyFigureModel member, Game.DishInfo info)
        {
            // Sums the member's preference for every ingredient and for the dish itself, and keeps
            // the element with the highest preference. Ids with no cooking element are skipped.
            // Because the test is strict, a tie keeps the earlier element: preferences 3, 7, 7
            // give a total of 17 and the first 7 as highest.
            var totalPreference = 0;
            var cookingIds = new List<int>(info.Ingredients);
            cookingIds.Add(info.Dish);
            CookingElement highestElement = null;

            // Elements with a preference of -100 or lower never become highest. If all ids are
            // skipped, the result is a null element with a total of 0.
            var maxValue = -100;

            foreach (var cookingId in cookingIds)
            {
                if (!Game.G.TryGetCookingElementById(cookingId, out var cookingElement))
                {
                    continue;
                }

                var preference = cookingElement.GetPreference(member.TemplateId);

                totalPreference += preference;

                // 高い値であれば highestElement を更新する
                if (preference > maxValue)
                {
                    highestElement = cookingElement;
                    maxValue = preference;
                }
            }

            return new PreferenceInfo
            {
                HighestPreferenceElement = highestElement,
                TotalPreference = totalPreference
            };
        }

        /// <summary>
        /// 次にメッセージを伝達
        /// </summary>
        /// <param name="msg"></param>
        /// <typeparam name="T"></typeparam>
        protected void onPerformanceDoNext<T>(T msg) where T : RecipePerformanceDirector.ExecutePerformanceMessage
        {
            // Does nothing when no handler is attached.
            OnPerformance?.Invoke(msg);
        }

        protected struct PreferenceInfo
        {
            public CookingElement HighestPreferenceElement;
            public int TotalPreference;
        }

        /// <summary>
        /// パフォーマンスを実行する本体
        /// </summary>
        /// <returns></returns>
        protected abstract UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, Game.DishInfo dishInfo, Dictionary<int, Game.IReadOnlyStatsData> oriStats, CancellationToken cts);
    }
}
