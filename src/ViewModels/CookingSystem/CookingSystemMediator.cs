/*
 * Drives a camp cooking session by connecting a CookingSystem state machine to the CookingModal
 * UI, the player's inventory and party, and a PerformanceController for eating animations.
 * UseCookingItem checks for a camping set and a key ingredient and deploys the camp. StartCooking
 * opens the modal and subscribes to the system's wait-for-element and wait-for-dish events,
 * answering each with a UI selection fed back into the system. When the system succeeds, the dish
 * is crafted and recorded, and the result, nutrition, eating performance and per-member stat
 * changes are shown in sequence. A finally block always closes the modal and tears down
 * subscriptions, the token source and performance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cinemachine;
using Command;
using Common;
using Cysharp.Threading.Tasks;
using BrowserUi.Modals.CookingModal;
using Quabetro.Middleware;
using Game;
using Master;
using UniRx;
using UnityEngine;
using UniRx.Toolkit;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace ViewModels.CookingSystem
{
    public class CookingSystemMediator : BaseViewModel
    {
        private CookingSystem system_;
        private PerformanceController performanceController_;
        private CookingModal ui_;
        private List<IDisposable> subscribedList_ = new List<IDisposable>();
        private CancellationTokenSource cookingCts_;

        /// <summary>
        /// Every ingredient query reads the inventory fresh on each call and keeps only stacks with
        /// Count above zero, so used-up items drop out of later selection lists.
        /// </summary>
        private DataMediator dataMediator_ = new DataMediator()
        {
            GetRecipeListFromMainIngredient = id =>
                G.FindDishRecipeByMainIngredientId(id, true),
            GetItemFromId = id => G.FindItemById(id, true),
            GetCookingElementWithItem = item =>
            {
                // The bool result is ignored, so an item that is not a cooking element yields
                // whatever TryGetCookingElement leaves in the out value.
                CookingElement.TryGetCookingElement(item, out var e);
                return e;
            },
            GetCurrentHavingKeyIngredient = () =>
                GameMaster.Player.Figure.Inventory.ItemBox.Items
                    .Where(i => i.Template.IsKeyIngredient && i.Count > 0)
                    .Select(i => i.Template)
                    .ToList(),
            GetCurrentHavingSubIngredient = () =>
                GameMaster.Player.Figure.Inventory.ItemBox.Items
                    .Where(i => i.Template.IsSubIngredient && i.Count > 0)
                    .Select(i => i.Template)
                    .ToList(),
            GetCurrentHavingSeasoning = () =>
                GameMaster.Player.Figure.Inventory.ItemBox.Items
                    .Where(i => i.Template.IsSeasoning && i.Count > 0)
                    .Select(i => i.Template)
                    .ToList(),
            GetCurrentMemberList = () =>
                GameMaster.Player.Party.Members.ToList(),
            AddDishHistory = info =>
                GameMaster.Instance.AddDishHistory(info),
            GetCookingTotalResult = () =>
                GameMaster.Instance.GetCookingTotalResult(),
            IsPlayer = templateId =>
                GameMaster.Player.Figure.TemplateId == templateId,
            GetFigureAvatarKey = figureTemplateId =>
            {
                string avatarKey = "";
                // An unknown figure id is logged and falls back to the initial empty key rather
                // than throwing.
                if (!G.TryGetFigureById(figureTemplateId, out var figureTemplate))
                {
                    Logger.LogError($"{figureTemplateId} is not exist in party");
                    return avatarKey;
                }

                avatarKey = figureTemplate.Avatar.AvatarKey;

                return avatarKey;
            },
            GetStatusRiseRateWithGroupKey = key =>
                CookingStatusRiseRate.GetStatusRiseRateTable(key),
            GetRankThreshold = () =>
                G.CookingSystemConfig.StatusRiseRateThreshold,
            GetRankUpPreferenceValue = () =>
                G.CookingSystemConfig.StatusRiseRateUpPreferenceValue
        };

        public CookingSystemMediator()
        {
            system_ = new CookingSystem(dataMediator_);
            
            // The lambda reads ui_ when a message arrives, not at construction, so messages go to
            // the modal opened by displayUi for the current session.
            performanceController_ = new PerformanceController((member, msg)
                => ui_.PushChatMessage(member, msg));
        }

        public async UniTask UseCookingItem()
        {
            // Computed before closing the UI and passed to CloseAll; the same condition is
            // evaluated again below to choose the branch.
            bool canCooking = GameMaster.Player.Figure.Inventory.KeyItem.CampingSet.HaveEnough()
                              && GameMaster.CookingSystem.CanCooking();

            await GameManager.Ui.CloseAll(canCooking);

            if (GameMaster.Player.Figure.Inventory.KeyItem.CampingSet.HaveEnough()
                && GameMaster.CookingSystem.CanCooking())
            {
                // キャンプを広げる
                var campEvent = GameMaster.Player.OnGimmickEvent
                    .ToUniTask(true, viewModelDisposeCts_.Token);
                // The OnGimmickEvent task is created before UseItemAction, because UniRx's
                // ToUniTask subscribes immediately, so an event raised during UseItemAction is
                // still caught.
                var campingSet = GameMaster.Player.Figure.Inventory.KeyItem.CampingSet;
                GameMaster.Player.UseItemAction(campingSet);

                // Waits at most one second for the camp event; if none arrives, the screen fades
                // to black over 0.6 seconds and a message is shown.
                var activationResult = await campEvent
                    .TimeoutWithoutException(TimeSpan.FromSeconds(1));

                var (isTimeout, camp) = activationResult;
                if (isTimeout)
                {
                    await GameManager.Ui.OverlayImageFade(
                        OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.6f);

                    GameManager.Ui.CommonMessage(
                        "キャンプ地点が見つかりませんでした");
                }
            }
            else if (GameMaster.Player.Figure.Inventory.KeyItem.CampingSet.HaveEnough())
            {
                GameManager.Ui.CommonMessage("食材を持っていない");
            }
            else
            {
                GameManager.Ui.CommonMessage("キャンプセットを持っていない");
            }
        }
        
        /// <summary>
        /// True when at least one key-ingredient stack has Count above zero, e.g. one stack of
        /// count 1 gives Count 1 and true.
        /// </summary>
        public bool CanCooking()
            => dataMediator_.GetCurrentHavingKeyIngredient.Invoke().Count > 0;

        /// <summary>
        /// 料理を行う: UIで食材と料理を選び, 成功すれば料理を作って記録し, 結果・食事・演出・成長を見せる.
        /// 失敗やキャンセルでも UI は閉じられる.
        /// </summary>
        public async UniTask<CookingSystemResult> StartCooking(CancellationToken token, Action onEat, GameObject camp,
            List<IReadOnlyFigure> members)
        {
            // Linked so that either the caller's token or disposal of the view model cancels the
            // session; reset cancels this source in the finally block.
            cookingCts_ = CancellationTokenSource.CreateLinkedTokenSource(token, viewModelDisposeCts_.Token);
            var cookingToken = cookingCts_.Token;
            performanceController_.SetCampObject(camp);
            performanceController_.SetFigureList(members);
            try
            {
                displayUi();
                ui_.SetMembers(members);

                var result = await system_.StartCooking(G.CookingSystemConfig, cookingToken);
                // The && short-circuits, so tryCreateFood only runs, and ingredients are only
                // spent, when the system itself reported success.
                result.Success = result.Success && tryCreateFood(result.Info.Dish, result.Info.Ingredients);
                if (!result.Success) return result;

                // Snapshot taken before the performance plays so it can compare stats before and
                // after.
                var oriStats = getOriStats();
                // The growth the dish brings, taken from the stats and the dish history before AddDishHistory applies it.
                var growthResults = members.ToDictionary(member => member, member => getGrowthResult(member.Data, result.Info));
                dataMediator_.AddDishHistory(result.Info);
                var nutrition = GameMaster.Instance.GetNewestNutrition(G.CookingSystemConfig.DisplayAccumulationNutritionCount);
                await ui_.ShowDishResult(G.FindItemById(result.Info.Dish, true), nutrition);
                await ui_.DisplayResultNutrition(nutrition, cookingToken);

                // onEat runs before the eating animation and the performance, so the caller's
                // eating side effects happen first.
                onEat?.Invoke();
                await performanceController_.PlayFigureListEatingAnimation();
                await performanceController_.PlayPerformance(result.Info, members, oriStats, cookingToken);

                foreach (var member in members)
                {
                    var growthResult = growthResults[member];
                    // Only members with at least one nonzero stat change get a diff screen, shown
                    // one after another in list order.
                    if (isAnyGrowingUp(growthResult)) await ui_.ShowMemberStatsDiff(member, growthResult);
                }
                return result;
            }
            finally
            {
                // Runs on success, failure, early return and cancellation alike, so the modal
                // never stays open after StartCooking ends.
                performanceController_.SetEatingSe(false);
                Browser.CloseModal(nameof(CookingModal));
                reset();
            }
        }

        /// <summary>
        /// Keyed by TemplateId from the current party, not from the members argument; each entry is
        /// a new StatsData holding Strength, Vigour, Dexterity and Intelligence only, and a
        /// duplicate TemplateId would make Add throw.
        /// </summary>
        private Dictionary<int, IReadOnlyStatsData> getOriStats()
        {
            var oriStats = new Dictionary<int, IReadOnlyStatsData>();
            foreach (var member in GameMaster.Player.Party.Members)
                oriStats.Add(member.TemplateId, new StatsData()
                {
                    Strength = member.StatsData.Strength,
                    Vigour = member.StatsData.Vigour,
                    Dexterity = member.StatsData.Dexterity,
                    Intelligence = member.StatsData.Intelligence
                });

            return oriStats;
        }

        private CookingStatGrowthResult getGrowthResult(
            IReadOnlyFigureModel figureModel,
            DishInfo dishInfo)
        {
            // List.Find returns null when no growing parameter matches this figure's Hid, and that
            // null is passed to CalcCookingStatGrowth.
            var dishParam = dishInfo.PartyGrowingParameter.Find(
                p => p.FigureHid == figureModel.Hid);

            var dishDiscoveryParam = new DishInfo.Types.GrowingParameter();

            try
            {
                // Any exception here leaves dishDiscoveryParam as the empty GrowingParameter
                // created above, so growth is still calculated.
                dishDiscoveryParam = Field.Instance.Cooking
                    .GetRiseStats(figureModel.Hid, -1);
            }
            catch (Exception)
            {
                // ignored
            }

            return figureModel
                .CalcCookingStatGrowth(dishParam, dishDiscoveryParam);
        }

        /// <summary>
        /// Checks seven stats; negative changes count too, e.g. all zero except Agility at -1
        /// returns true.
        /// </summary>
        private bool isAnyGrowingUp(
            CookingStatGrowthResult growthResult)
        {
            var paramList = new List<int>()
            {
                growthResult.ChangeStatsData.Vigour,
                growthResult.ChangeStatsData.Endurance,
                growthResult.ChangeStatsData.Strength,
                growthResult.ChangeStatsData.Dexterity,
                growthResult.ChangeStatsData.Agility,
                growthResult.ChangeStatsData.Intelligence,
                growthResult.ChangeStatsData.Wisdom,
            };

            return paramList.Any(value => value != 0);
        }

        private void displayUi()
        {
            // The open is not awaited; ui_ is taken from the top modal right after the call.
            GameManager.Ui.OpenModal<CookingModal>(new CookingModal.Option()
            {
                System = system_
            }).Forget();

            ui_ = GameManager.Ui.GetTopModal<CookingModal>();
            
            IDisposable subscribe;

            subscribe =
                system_.Response.OnWaitElement.Subscribe(e => onWaitElement(e).Forget());
            // Subscriptions are collected so reset can dispose them when the session ends.
            subscribedList_.Add(subscribe);

            subscribe = system_.Response.OnWaitDish.Subscribe(d => onWaitDish(d).Forget());
            subscribedList_.Add(subscribe);
        }

        private async UniTask onWaitElement(WaitInputElement waitInputElement)
        {
            var selectableList = new List<ItemTemplate>();

            // Any type other than main or sub ingredient, such as seasoning, leaves the list
            // empty, so the UI is given nothing to choose from.
            switch (waitInputElement.WaitingElementType)
            {
                case CookingElement.Types.Type.MainIngredient:
                {
                    selectableList = dataMediator_
                        .GetCurrentHavingKeyIngredient.Invoke();
                    break;
                }
                case CookingElement.Types.Type.SubIngredient:
                {
                    selectableList = dataMediator_
                        .GetCurrentHavingSubIngredient.Invoke();
                    break;
                }
                default:
                {
                    break;
                }
            }

            await ui_.ShowMembers();

            var selectedResult = await ui_.SelectIngredient(
                selectableList, waitInputElement.DefaultFocusIngredientId);

            // Back steps the system back; an empty pick still advances with a null element, so a
            // dish can be made without this ingredient.
            if (selectedResult.IsBack)
            {
                system_.TryBackStep();
            }
            else if (selectedResult.Item == null)
            {
                // 何も選択していなくても料理を作るために
                // スキップの代わりになる値
                system_.SelectElement(null, false);
            }
            else
            {
                bool isValidData = CookingElement
                    .TryGetCookingElement(selectedResult.Item, out var element);
                // The second argument is true only when the chosen item could not be turned into a
                // cooking element.
                system_.SelectElement(element, !isValidData);
            }
        }

        private async UniTask onWaitDish(WaitSelectDish waitSelectDish)
        {
            await ui_.HideMembers();

            var result = await ui_.SelectDish(
                waitSelectDish.SelectableFoodList);

            // As with ingredients, back rewinds the system one step; any other answer is passed on
            // as the chosen dish.
            if (result.IsBack)
            {
                system_.TryBackStep();
            }
            else
            {
                system_.SelectDish(result.Item);
            }
        }

        private bool tryCreateFood(int createItemId,
            List<int> costItemList)
        {
            // cannotCreate is true when CanCreateItemFromRecipe returns false, so the method returns
            // false and creates nothing in that case.
            bool cannotCreate =
                !GameMaster.Player.CanCreateItemFromRecipe(costItemList);
            
            if (cannotCreate)
            {
                return false;
            }
            
            var home = Home.Instance;
            
            // Reached only after CanCreateItemFromRecipe accepted the ingredient list, so the
            // recipe is applied with the same costItemList that was checked.
            home.AddItemFromRecipe(createItemId, costItemList);

            return true;
        }

        /// <summary>
        /// Called from StartCooking's finally; clearing ui_ and the performance's camp and figure
        /// list leaves no reference to the closed session.
        /// </summary>
        private void reset()
        {
            ui_ = null;

            subscribedList_.ForEach(s => s.Dispose());
            // Cancelling stops any UI or performance work still awaiting cookingToken.
            cookingCts_?.Cancel();

            performanceController_.SetCampObject(null);
            performanceController_.SetFigureList(null);
        }


        public struct CookResult
        {
            public bool Success;
            public DishInfo DishInfo;
        }
    }
}
