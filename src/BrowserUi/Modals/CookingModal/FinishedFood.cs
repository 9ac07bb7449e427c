/*
 * Plays the reveal of a cooked dish. It sets a single "next" button hint, waits a set number of
 * seconds before turning on the smoke object, and waits again. It then fills in the name, icon,
 * description, one row per recipe ingredient and the nutrition chart from the recipe's created
 * item, and plays the Open animation. IsDisplaying goes true just before Open plays and false in
 * Close; CookingModal polls it to learn that the player has dismissed the dish.
 */
using System;
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal
{
    public class FinishedFood : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Ui Playable
        /// </summary>
        [LabelAttribute( "Ui Playable" )]
        [SerializeField]
        private UIPlayable uiPlayable_;

        /// <summary>
        /// 名前
        /// </summary>
        [LabelAttribute( "名前" )]
        [SerializeField]
        private TextMeshProUGUI name_;

        /// <summary>
        /// 料理説明文
        /// </summary>
        [LabelAttribute( "料理説明文" )]
        [SerializeField]
        private TextMeshProUGUI desc_;

        /// <summary>
        /// アイコン
        /// </summary>
        [LabelAttribute( "アイコン" )]
        [SerializeField]
        private Image foodIcon_;

        /// <summary>
        /// 詳細材料
        /// </summary>
        [LabelAttribute( "詳細材料" )]
        [SerializeField]
        private FinishedFoodInfo.DetailIngredient detailIngredient_;

        /// <summary>
        /// 栄養素の図
        /// </summary>
        [LabelAttribute( "栄養素の図" )]
        [SerializeField]
        private NutritionChartGroup nutritionChartGroup_;

        /// <summary>
        /// ボタンヒント群
        /// </summary>
        [LabelAttribute( "ボタンヒント" )]
        [SerializeField]
        private ButtonInfoContainer buttonInfoContainer_;

        /// <summary>
        /// 煙だす前の時間
        /// </summary>
        [LabelAttribute( "煙出す前の秒数" )]
        [SerializeField]
        private float waitToPlayEffect_;

        /// <summary>
        /// 料理を出す前の時間
        /// </summary>
        [LabelAttribute( "料理を出す前の秒数" )]
        [SerializeField]
        private float waitToShowFood_;

        /// <summary>
        /// 煙
        /// </summary>
        [LabelAttribute( "煙" )]
        [SerializeField]
        private GameObject effect_;
        #endregion

        #region Properties

        /// <summary>
        /// 表示されているかどうか
        /// </summary>
        public bool IsDisplaying { get; private set; }
        #endregion

        /// <summary>
        /// Both delays run on unscaled time, so a changed time scale does not stretch them. They
        /// also end if this object is destroyed. Seconds become milliseconds by truncation, e.g.
        /// 1.5 gives 1500 and 0.0005 gives 0.
        /// </summary>
        public async UniTask Show( ItemRecipe recipe, NutritionData nutritionData )
        {
            //ボタンガイド
            buttonInfoContainer_.SetInfo( new List<ButtonInfoContainer.ButtonInfoStruct>
                                          {
                                              new()
                                              {
                                                  ButtonType = GamePadIconFactory.QuabetroGamePadIconType.South,
                                                  Message    = "次へ"
                                              }
                                          } );

            //演出が終わるの待つ
            await UniTask.Delay( ( int )( waitToPlayEffect_ * 1000 ),
                                 ignoreTimeScale: true,
                                 cancellationToken: this.GetCancellationTokenOnDestroy() );
            // The smoke goes on after the first delay and is not turned off anywhere in this
            // class.
            effect_.SetActiveEx( true );

            await UniTask.Delay( ( int )( waitToShowFood_ * 1000 ),
                                 ignoreTimeScale: true,
                                 cancellationToken: this.GetCancellationTokenOnDestroy() );

            //アイテム情報
            var recipeItem = G.FindItemById( recipe.CreateItemId );
            name_.text = recipeItem.Name;
            // The icon load is not awaited; its errors go to ForgetWithErrorHandling, and the
            // sound effect and text follow without waiting for it.
            UiCommonAction.SetItemIcon( foodIcon_, recipeItem.Icon ).ForgetWithErrorHandling();
            MonoSingleton<AudioSystem>.Instance.PlaySe( "138_Amulet04Drop" );
            desc_.text = recipeItem.Desc;
            //詳細の材料リス
            detailIngredient_.ReleaseAll();
            // ReleaseAll first so that rows from a previous dish do not remain; each recipe
            // ingredient then gets one clone of the template row.
            foreach ( var detailIngredient in recipe.DetailIngredient )
            {
                var detailUi = detailIngredient_.CloneSelf();
                detailUi.Set( detailIngredient.Name, detailIngredient.RequireDesc );
            }

            //栄養値のチャート
            nutritionChartGroup_.Display( nutritionData );

            // Set before the Open animation is awaited, so Close can already take effect while the
            // animation is still playing.
            IsDisplaying = true;
            await uiPlayable_.PlayAsync( "Open" );
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // The guard turns repeated Close calls into no-ops. The Close animation is not
            // awaited, so IsDisplaying drops at once and a waiting caller resumes while the
            // animation plays.
            if ( !IsDisplaying ) return;
            uiPlayable_.PlayAsync( "Close" ).Forget();
            IsDisplaying = false;
        }

        /// <summary>
        /// ボタンガイアド閉じる
        /// </summary>
        public void CloseButtonInfo() => buttonInfoContainer_.gameObject.SetActiveEx( false );
    }
}
