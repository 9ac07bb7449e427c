/*
 * Plays the cooking show's visuals and sounds for a group of figures. PlayPerformance hands a dish
 * and its performers to a RecipePerformanceDirector. For the length of that call it keeps the
 * figures in figureList_, so the director's item-pickup and emoticon callbacks, wired in the
 * constructor, can find them; afterwards the field is cleared. PlayFigureListEatingAnimation and
 * SetEatingSe drive the eating scene separately and need SetFigureList and SetCampObject first. An
 * item pickup spawns an effect on each eligible figure and then rests the whole group after a
 * short delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BrowserUi.Modals.CookingModal.RecipePerformance;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using Master;
using UnityEngine;

namespace ViewModels.CookingSystem
{
    /// <summary>
    /// 料理演出を管理するクラス
    /// </summary>
    public class PerformanceController
    {
        /// <summary> 演出アクション情報 </summary>
        readonly RecipePerformanceDirector.OnPerformanceActionInfo performanceActionInfo_;

        /// <summary> 演者に渡す為のフィギュア一覧 </summary>
        List<IReadOnlyFigure> figureList_;

        /// <summary> プレイヤーのフィギュアが破棄されたときにキャンセルトークン通知を行うトークン </summary>
        CancellationToken playerFigureDestroyCts_ =>
            figureList_.First().Transform.GetCancellationTokenOnDestroy();

        /// <summary> キャンプ </summary>
        GameObject camp_;
        

        readonly RecipePerformanceDirector performanceDirector_ = new();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pushMemberChat">チャットリストに要素を追加する処理</param>
        public PerformanceController(Action<IReadOnlyFigureModel, string> pushMemberChat)
        {
            // The director calls these back while a performance runs. Both private handlers read
            // figureList_, which is set only during PlayPerformance or by SetFigureList.
            performanceActionInfo_ = new RecipePerformanceDirector.OnPerformanceActionInfo
            {
                OnGetItemPerformance = onGetItemPerformance,
                OnPlayEmoticon       = onPlayEmoticon,
                PushMemberChat = pushMemberChat
            };
        }


        /// <summary>
        /// フィギュアリストの登録
        /// </summary>
        /// <param name="figureList">フィギュアリスト</param>
        public void SetFigureList(List<IReadOnlyFigure> figureList)
        {
            // PlayPerformance overwrites this field and sets it to null when it ends, so call this
            // again before the eating animation if a performance has run since.
            figureList_ = figureList;
        }


        /// <summary>
        /// キャンプをセットする
        /// </summary>
        /// <param name="camp">キャンプ</param>
        public void SetCampObject(GameObject camp)
        {
            camp_ = camp;
        }

        /// <summary>
        /// フィギュアリストの中にいる酒場に座っている全ての人物が、食べ始める演出を行う
        /// </summary>
        public async UniTask PlayFigureListEatingAnimation()
        {
            // 生きているフィギュアなら食事状態に。
            var hasAliveFigureList = figureList_.Where(i => i.Data.IsAlive);
            // The looping eating sounds are placed at camp_, so SetCampObject must have been
            // called; they keep playing until SetEatingSe(false).
            SetEatingSe(true);
            // Fire-and-forget, so living figures start eating at once instead of waiting for the
            // revivals below.
            playAnimation(hasAliveFigureList, G.CookingSystemConfig.EatingMotion).ForgetWithErrorHandling();

            // 死んだフィギュアは死亡演出の後に座る。
            var hasDeathFigureList = figureList_.Where(i => i.Data.IsDeath);
            var reviveTaskList = new List<UniTask>();
            foreach (var deathFigure in hasDeathFigureList)
            {
                reviveTaskList.Add(playRevive(deathFigure));
            }

            // All revivals play in parallel. Only when every one has finished do the dead figures
            // sit, and after sitting they start eating without being awaited.
            await UniTask.WhenAll(reviveTaskList);
            // hasDeathFigureList is a deferred Where, so this line and the next one re-check
            // IsDeath against the current data.
            await playAnimation(hasDeathFigureList, G.CookingSystemConfig.SitMotion);

            playAnimation(hasDeathFigureList, G.CookingSystemConfig.EatingMotion).ForgetWithErrorHandling();

        }

        public void SetEatingSe(bool active)
        {
            // Each sound name gets its own channel named name + "Channel", so turning the sound
            // off stops exactly the loops that turning it on started.
            foreach (var seName in G.CookingSystemConfig.EatingSeList)
            {
                if (active)
                {
                    MonoSingleton<AudioSystem>.Instance.PlaySeLoop(seName+"Channel",seName,camp_);
                }
                else
                {
                    MonoSingleton<AudioSystem>.Instance.StopChannel(seName+"Channel");
                }
            }
        }

        /// <summary>
        /// アニメーションを再生する関数
        /// </summary>
        /// <param name="targets">ターゲット群</param>
        /// <param name="stateName">再生するアニメーション名</param>
        /// <returns></returns>
        async UniTask playAnimation(IEnumerable<IReadOnlyFigure> targets, string stateName)
        {
            // Every figure's emotion is started before awaiting, so all targets animate together
            // and the call ends when the slowest one does.
            var animateTaskList = new List<UniTask>();
            foreach (var figure in targets)
            {
                animateTaskList.Add(figure.CharaAnime.Ex.PlayEmotionAsync(stateName));
            }

            await UniTask.WhenAll(animateTaskList);
        }


        /// <summary>
        /// フィギュア復活演出(蘇生術行使)
        /// </summary>
        /// <param name="figure">蘇生された人</param>
        async UniTask playRevive(IReadOnlyFigure figure)
        {
            var faceDir = figure.GetFaceDir();
            // Picks the revive state that matches the way the figure faces; any direction other
            // than Down, Left or Right falls to FaceUpRevive.
            var state = faceDir switch
            {
                Figure.FaceDir.Down  => "FaceDownRevive",
                Figure.FaceDir.Left  => "FaceLeftRevive",
                Figure.FaceDir.Right => "FaceRightRevive",
                _                    => "FaceUpRevive"
            };

            await figure.CharaAnime.Ex.PlayEmotionAsync(state);
        }


        /// <summary>
        /// 制作した料理の演出を再生する。
        /// </summary>
        /// <param name="dishInfo">料理情報</param>
        /// <param name="figureList">演出を行う人のリスト</param>
        /// <param name="cts">キャンセルトークン</param>
        public async UniTask PlayPerformance(
            DishInfo dishInfo, List<IReadOnlyFigure> figureList,Dictionary<int,IReadOnlyStatsData> oriStats, CancellationToken cts)
        {
            figureList_ = figureList;
            // Performers reach the director only as template ids, while the figure objects stay in
            // figureList_ for the callbacks.
            var param = new RecipePerformanceDirector.PerformanceParam
            {
                CreateDishInfo         = dishInfo,
                PerformanceFigureList = figureList.Select(f => f.Template.Id).ToList(),
                OriStatsData           = oriStats,
                ActionInfo             = performanceActionInfo_
            };

            // A dish with no performance data is only logged, and the call still returns normally.
            if (G.TryGetRecipePerformanceById(dishInfo.Dish, out var performance))
            {
                await performanceDirector_.ExecutePerformance(performance, param, cts);
            }
            else
            {
                Logger.Log($"Not found performance data {dishInfo.Dish}", "CookingSystem");
            }

            figureList_ = null;
        }


        /// <summary>
        /// 食材を拾った時のエフェクト演出
        /// 世間話モーダルから引用/編集
        /// </summary>
        /// <param name="itemTemplateId">対象となるTemplateId</param>
        async UniTask showFoodEffective(int itemTemplateId)
        {
            // Pickups reported outside a performance are ignored.
            if (figureList_ == null) return;

            var effectPos = getEffectiveTransformList(itemTemplateId);

            setFoodEffectToTarget(effectPos);

            await applyFoodEffectToPlayer();
        }

        /// <summary>
        /// 演出を再生する位置リストを取得
        /// </summary>
        /// <param name="foodId">演出の元となる料理のId</param>
        /// <returns>位置リスト</returns>
        private List<Transform> getEffectiveTransformList(int foodId)
        {
            var foodItem = G.FindItemById(foodId, true);

            // Only figures the item is available to get the effect. If the filtered list is not
            // Valid, every figure gets it instead.
            var targetList    = figureList_.Where(m              => foodItem.IsAvailableFigure(m.Template.Id)).ToList();
            bool hasTargetList = targetList.Valid();
            var playTargetList = hasTargetList ? targetList : figureList_;

            var targetTransformList = new List<Transform>();
            foreach (var target in playTargetList)
            {
                // The effect is anchored at the Spine2 avatar part when the figure has one,
                // otherwise at the figure's root transform.
                targetTransformList.Add(target.Avatar.TryGetParts(
                                            CharacterSystem.AvatarPartsInfo.AvatarPartsType.Spine2,
                                            out var t)
                                            ? t
                                            : target.Transform);
            }

            return targetTransformList;
        }

        /// <summary>
        /// ターゲットに対して料理食べた時のエフェクトを再生
        /// </summary>
        /// <param name="targetList">エフェクトを再生するターゲット</param>
        private void setFoodEffectToTarget(List<Transform> targetList)
        {
            foreach (var target in targetList)
            {
                // Each effect spawns without being awaited, and the sound below plays once for the
                // whole group, not once per target.
                setEatFoodEffect(target).Forget();
            }

            if (targetList.Count > 0)
            {
                MonoSingleton<AudioSystem>.Instance.PlaySe(G.CookingSystemConfig.FoodEffectiveSe, null);
            }
        }

        private async UniTask setEatFoodEffect(Transform target)
        {
            // Creation is cancelled if the target object is destroyed first. The position is read
            // after the await, so the effect appears where the target is at that moment.
            var effectObject = await Singleton<Toybox>.Instance.CreateEffect(G.CookingSystemConfig.FoodEffectivePrefab,
                                                          target.gameObject.GetCancellationTokenOnDestroy());
            effectObject.transform.SetPosition(target.position);
        }

        /// <summary>
        /// 料理を食べた時の影響を与える
        /// </summary>
        async UniTask applyFoodEffectToPlayer()
        {
            //プレイヤーを再生
            var figureList = figureList_;
            // Both the list and the destroy token are captured before the first await.
            // PlayPerformance may set figureList_ to null during the delays, and the token
            // property reads figureList_.First().
            var playerDestroyToken = playerFigureDestroyCts_;
            // The 500 ms waits ignore time scale, so their length does not change with the game's
            // speed. Destroying the first figure cancels the waits and skips Rest.
            await UniTask.Delay(500, ignoreTimeScale: true, cancellationToken: playerDestroyToken);
            GameMaster.FigureAll.Rest(figureList.Select(m => m.FigureId).ToList());

            await UniTask.Delay(500, ignoreTimeScale: true, cancellationToken: playerDestroyToken);
        }


        void onGetItemPerformance(int itemId) => showFoodEffective(itemId).Forget();

        void onPlayEmoticon(int figureTemplateId, string emoteKey)
        {
            // An unknown emote key does nothing.
            if (!G.TryGetEmoticonById(emoteKey, out var emote)) return;

            foreach (var figure in figureList_)
            {
                if (!figure.Data.IsSameFigureId(figureTemplateId)) continue;

                // Every figure with a matching id plays the emote's EatingThoughts state and then
                // goes back to "CampEat".
                figure.CharaAnime.
                       Ex.
                       PlayEmotionAsync(emote.EatingThoughts).
                       ContinueWith(() => { figure.CharaAnime.Ex.PlayEmotionAsync("CampEat" ); });
            }
        }
    }
}
