/*
 * Runs the on-screen steps of a cooking session for the CookingSystem passed in through its
 * Option: ingredient choice, dish choice, the finished dish, member stat changes and the resulting
 * nutrition chart. Each awaited step sets CanDoAction true while it waits for a child view and
 * false once the view finishes. The selection steps store the active selector in mainOperationUi_
 * so the east button can send it back. While a selector is open, highlighting an item previews its
 * nutrition on the chart. The south button advances whichever result view is showing.
 */
using System;
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using Quabetro.Middleware;
using NaughtyAttributes;
using UiAction;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Mathf = UnityEngine.Mathf;
using ViewModels.CookingSystem;

namespace BrowserUi.Modals.CookingModal
{
    /// <summary>
    /// 料理   
    /// </summary>
    public class CookingModal : Modal
    {
        /// <summary>
        /// Result of the ingredient and dish selectors' Select calls, handed back unchanged to
        /// whoever awaited SelectIngredient or SelectDish.
        /// </summary>
        public struct ItemSelectedResult
        {
            public bool IsBack;
            public ItemTemplate Item;
        }

        /// <summary>
        /// UI引数
        /// </summary>
        public class Option : ModalOption
        {
            /// <summary>
            /// 料理ゲームのシステム
            /// </summary>
            public CookingSystem System;
        }

        /// <summary>
        /// 食材選択Ui
        /// </summary>
        [SerializeField]
        [LabelAttribute("食材選択Ui")]
        private IngredientSelector ingredientSelector_;

        /// <summary>
        /// 料理選択Ui
        /// </summary>
        [SerializeField]
        [LabelAttribute("料理選択Ui")]
        private DishSelector dishSelector_;

        /// <summary>
        /// 仲間のメッセージ
        /// </summary>
        [SerializeField]
        [LabelAttribute("仲間のメッセージ")]
        private MemberMessageList memberMessageList_;

        /// <summary>
        /// 出来上がった料理
        /// </summary>
        [SerializeField]
        [LabelAttribute("作った料理")]
        private FinishedFood finishedFood_;

        /// <summary>
        /// 栄養値グラフ
        /// </summary>
        [SerializeField]
        [LabelAttribute("栄養値")]
        private NutritionChartGroup nutritionChart_;

        /// <summary>
        /// メンバーの情報
        /// </summary>
        [SerializeField]
        [LabelAttribute("メンバーの情報変化")]
        private GrowingInfo.GrowingInfo growingInfo_;

        /// <summary>
        /// 会話メッセージ
        /// </summary>
        [SerializeField]
        [LabelAttribute("会話メッセージ")]
        private MemberChat.ChatContainer chatContainer_;

        /// <summary>
        /// 栄誉値上昇エフェクト
        /// </summary>
        [SerializeField]
        [LabelAttribute("栄誉値上昇エフェクト")]
        private ParticleSystem nutritionGrowingUpEffect_;

        /// <summary>
        /// True only while DisplayResultNutrition is waiting, so that OnSouthButtonClick hides the
        /// chart only during that wait and not during a plain DisplayNutrition.
        /// </summary>
        private bool isDisplayResultNutrition_;

        /// <summary>
        /// Set from the Option in OnActivateWidget and read by GetSelectedElementNutrition, so
        /// activation with a cooking Option has to happen before any nutrition preview.
        /// </summary>
        private CookingSystem cookingSystem_;

        /// <summary>
        /// Selector that currently takes input; set at the start of each Select step and cleared
        /// only by OnEastButtonClick.
        /// </summary>
        private IMainOperationUi mainOperationUi_;

        /// <summary>
        /// 会話瓶が空かどうか
        /// </summary>
        public bool IsChatListEmpty => chatContainer_.IsMessageEmpty;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="Option"></param>
        public override void OnActivateWidget( ModalOption Option )
        {
            // Any other option type leaves cookingSystem_ untouched, which is null on a first
            // activation.
            if ( Option is Option cookingOption )
            {
                cookingSystem_ = cookingOption.System;
            }

            // Input starts disabled; each later step enables it only for the length of its own
            // wait.
            CanDoAction = false;
        }

        /// <summary>
        /// Memberのセット
        /// </summary>
        /// <param name="figureList"></param>
        public void SetMembers( List<IReadOnlyFigure> figureList )
        {
            // Not awaited, so the caller carries on before the member list has finished showing.
            memberMessageList_.Show( figureList ).Forget();
        }

        /// <summary>
        /// Memberの表示
        /// </summary>
        public async UniTask ShowMembers()
        {
            await memberMessageList_.Show();
        }

        /// <summary>
        /// Memberの非表示
        /// </summary>
        public async UniTask HideMembers()
        {
            await memberMessageList_.Hide();
        }

        /// <summary>
        /// 食材選択
        /// </summary>
        /// <returns></returns>
        public async UniTask<ItemSelectedResult> SelectIngredient(
            List<ItemTemplate> selectableList,
            int defaultSelectIngredientId
        )
        {
            // Member messages are refreshed for this candidate list before the selector opens.
            memberMessageList_.UpdateMessage( selectableList );
            mainOperationUi_ = ingredientSelector_;
            CanDoAction      = true;
            // Each highlighted item redraws the chart's after-values through
            // updateAfterAbilityChart.
            var selectSubscription = ingredientSelector_.OnSelectItem
                                                        .Subscribe( updateAfterAbilityChart );
            // When an item is decided, interactivity turns off and the member list reacts to that
            // item; nothing in this method turns it back on, which callers can do through
            // SetInteractable.
            var decideSubscription = ingredientSelector_.OnDecideItem.Subscribe( item =>
                                                                                 {
                                                                                     SetInteractive( false );
                                                                                     memberMessageList_.OnSelectItem( item );
                                                                                 } );

            // Awaits the selector until it yields a result, passing this modal and the item to
            // highlight first.
            var result = await ingredientSelector_.Select( selectableList, this, defaultSelectIngredientId );
            // Both subscriptions are disposed before returning so that a later step does not keep
            // reacting to this selector's events.
            decideSubscription.Dispose();
            selectSubscription.Dispose();
            CanDoAction = false;
            return result;
        }

        /// <summary>
        /// 料理選択
        /// </summary>
        /// <returns></returns>
        public async UniTask<ItemSelectedResult> SelectDish(
            List<ItemTemplate> selectableList
        )
        {
            // Unlike ingredient selection, the dish step neither refreshes member messages nor
            // handles a decide event; it only previews nutrition.
            mainOperationUi_ = dishSelector_;
            CanDoAction      = true;

            var disposable = dishSelector_.OnSelectItem
                                          .Subscribe( updateAfterAbilityChart );

            var result = await dishSelector_.Select( selectableList, this );
            disposable.Dispose();
            CanDoAction = false;
            return result;
        }

        /// <summary>
        /// 料理の結果を表示
        /// </summary>
        /// <param name="dish">料理した品物IDDY</param>
        /// <param name="nutritionData">栄養値情報</param>
        public async UniTask ShowDishResult( ItemTemplate dish,
                                             NutritionData nutritionData )
        {
            // The recipe is found by the item it creates. If no recipe creates dish.Id, nothing is
            // shown and the method returns at once with CanDoAction unchanged.
            if ( G.ItemRecipes.TryFind( r => r.CreateItemId == dish.Id,
                                        out var itemRecipe ) )
            {
                await finishedFood_.Show( itemRecipe, nutritionData );
                CanDoAction = true;
                // Returns once finishedFood_.IsDisplaying goes false, which happens when the south
                // button calls finishedFood_.Close.
                await UniTask.WaitWhile( () => finishedFood_.IsDisplaying );
                CanDoAction = false;
            }
        }

        /// <summary>
        /// 栄誉値上昇エフェクトを再生
        /// </summary>
        public void PlayNutritionGrowingUpEffect()
        {
            nutritionGrowingUpEffect_.Play();
        }

        /// <summary>
        /// 会話を追加する
        /// </summary>
        /// <param name="member">喋るメンバー</param>
        /// <param name="msg">メッセージ</param>
        public void PushChatMessage( IReadOnlyFigureModel member, string msg )
            => chatContainer_.PushMessage( member, msg ).Forget();

        /// <summary>
        /// メンバーの変化する状態を表示する
        /// </summary>
        /// <param name="member"></param>
        /// <param name="growthResult"></param>
        public async UniTask ShowMemberStatsDiff( IReadOnlyFigure              member,
                                                  CookingStatGrowthResult growthResult )
        {
            // Input is on during the display so that the south button can call growingInfo_.ToNext
            // to step through it.
            CanDoAction = true;
            await growingInfo_.Display( member.Data, growthResult );
            CanDoAction = false;
        }

        /// <summary>
        /// インタラクト可能か設定
        /// </summary>
        /// <param name="active"></param>
        public void SetInteractable( bool active ) => SetInteractive( active );

        /// <summary>
        /// 栄養値の表示
        /// </summary>
        /// <param name="data"></param>
        public void DisplayNutrition( NutritionData data )
        {
            nutritionChart_.Display( data );
        }

        /// <summary>
        /// 栄養値の結果を見せる
        /// </summary>
        /// <param name="data"></param>
        public async UniTask
            DisplayResultNutrition( NutritionData data, System.Threading.CancellationToken cts )
        {
            //エフェクト再生
            PlayNutritionGrowingUpEffect();

            // The chart is first given the result data, then the method waits for the player to
            // dismiss it.
            nutritionChart_.Display( data );

            CanDoAction             = true;
            isDisplayResultNutrition_ = true;
            // Waits while the chart reports IsDisplaying; the south button calls Hide on it
            // because isDisplayResultNutrition_ is set. Cancelling cts ends the wait with an
            // OperationCanceledException, so the two lines after it do not run.
            await UniTask.WaitWhile( () => nutritionChart_.IsDisplaying,
                                     cancellationToken: cts );
            isDisplayResultNutrition_ = false;
            CanDoAction             = false;
        }

        /// <summary>
        /// 今更影響を受ける栄養値グラフの更新
        /// </summary>
        /// <param name="item"></param>
        private void updateAfterAbilityChart( ItemTemplate item )
        {
            // A null highlight leaves the previous preview on the chart.
            if ( item == null ) return;
            var nutrition = GetSelectedElementNutrition( item );

            // Only the chart's after-values change here, so the player sees the highlighted item's
            // effect next to the values that were already shown.
            nutritionChart_.SetAfterAbility( nutrition );
        }

        /// <summary>
        /// 現在選択されている品物の栄養値を栄養値のデータにして返す
        /// </summary>
        /// <returns></returns>
        public NutritionData GetSelectedElementNutrition( ItemTemplate item = null )
        {
            //現在取れる栄養値
            var currentNutrition =
                GameMaster.Instance.GetNewestNutrition( G.CookingSystemConfig.DisplayAccumulationNutritionCount - 1 );

            //出力用
            var changedNutrition = currentNutrition.Clone();

            //すでに扱ったエレメント
            var handleElements = cookingSystem_.GetCurrentSelectedElements();
            // The total starts from a Clone of the newest nutrition and adds each element the
            // cooking system already holds, then the previewed item if there is one: current + E1
            // + E2 + preview, or current + E1 + E2 when item is null.
            foreach ( var handleElement in handleElements )
            {
                changedNutrition += handleElement.GetNutrition();
            }

            //これから扱うエレメント（プレビュー用）
            if ( item != null && CookingElement.TryGetCookingElement( item, out var element ) )
            {
                changedNutrition += element.GetNutrition();
            }

            return changedNutrition;
        }


        /// <summary>
        /// 栄養値表示する
        /// </summary>
        public void DisplayNutrition()
        {
            nutritionChart_.Display();
        }

        /// <summary>
        /// 栄養値を非表示
        /// </summary>
        public void HideNutrition()
        {
            nutritionChart_.Hide();
        }

        /// <summary>
        /// 戻ろうとする
        /// </summary>
        /// <param name="context"></param>
        public override void OnEastButtonClick( InputAction.CallbackContext context )
        {
            // Reacts only to the start of a press, not to its held or released phases.
            if ( context.started )
            {
                if ( mainOperationUi_ is IEnableBackUi ui )
                {
                    ui.Back();
                    // Cleared after Back so that a second press does nothing until the next Select
                    // sets a selector again.
                    mainOperationUi_ = null;
                }
            }
        }

        /// <summary>
        /// 次へ
        /// </summary>
        /// <param name="context"></param>
        public override void OnSouthButtonClick( InputAction.CallbackContext context )
        {
            // The three checks are independent, so one press acts on every result view that
            // happens to be open.
            if ( context.started )
            {
                if ( finishedFood_.IsDisplaying )
                {
                    finishedFood_.Close();
                }

                if ( growingInfo_.IsDisplaying )
                {
                    growingInfo_.ToNext();
                }

                if ( isDisplayResultNutrition_ )
                {
                    // Hiding the chart is what ends the wait in DisplayResultNutrition.
                    nutritionChart_.Hide();
                }
            }
        }
    }
}
