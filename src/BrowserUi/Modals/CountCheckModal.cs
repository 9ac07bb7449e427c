/*
 * Asks the player to confirm a quantity, between 0 and a limit, with Yes and No buttons. The count
 * can change only while its selectable is selected. Selecting it assigns the d-pad left and right
 * handlers to countAdd, and deselecting clears them. The left stick feeds the same handlers once
 * it is past a dead zone. Each change clamps and redraws the count, then blocks further changes
 * for a configured number of frames. Yes returns the count as ModalResult and No returns 0; both
 * disable the canvas group and start the close animation.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrowserUi.Modals
{
    /// <summary>
    /// 個数確認
    /// </summary>
    public class CountCheckModal : Modal,IRepeatableUiInputAction
    {
        /// <summary>
        /// 表示メッセージ要素
        /// </summary>
        [LabelAttribute("メッセージText")]
        [SerializeField]
        private TextMeshProUGUI messageText_;

        /// <summary>
        /// Yesボタン
        /// </summary>
        [LabelAttribute("Yesボタン")]
        [SerializeField]
        private CustomizedButton yesButton_;

        /// <summary>
        /// Noボタン
        /// </summary>
        [LabelAttribute("NOボタン")]
        [SerializeField]
        private CustomizedButton noButton_;

        /// <summary>
        /// 個数調整UI
        /// </summary>
        [LabelAttribute("個数調整UI")]
        [SerializeField]
        private CustomizedSelectable countAdjustSelection_;

        /// <summary>
        /// 個数文字
        /// </summary>
        [LabelAttribute("個数文字")]
        [SerializeField]
        private TextMeshProUGUI countText_;

        /// <summary>
        /// 個数調整の方向矢印
        /// </summary>
        [LabelAttribute("個数調整矢印")]
        [SerializeField]
        private GameObject countAdjustArrow_;

        /// <summary>
        /// 入力のプロキシ
        /// </summary>
        private ButtonActionProxy buttonActionProxy_;

        /// <summary>
        /// 個数の上限
        /// </summary>
        private int limitCount_;

        /// <summary>
        /// 今の個数
        /// </summary>
        private int count_ = 1;
        /// <summary>
        /// Fixed repeat interval of 5 frames, reported through IRepeatableUiInputAction.
        /// </summary>
        int  IRepeatableUiInputAction.RepeatIntervalFrame => 5;

        /// <summary>
        /// False during the cooldown started by each change, so countAdd ignores input until
        /// denyChangeCount finishes.
        /// </summary>
        private bool enableChangeCount_ = true;
        public GameObject Self => gameObject;

        public override void OnActivateWidget( ModalOption Option )
        {
            // Without a CountCheckParam the message is not set and limitCount_ stays 0, so any
            // adjustment clamps the count to 0.
            if ( Option.Param is CountCheckParam param )
            {
                setMessage( param.Message );
                limitCount_ = param.CountLimit;
            }


            // Click handlers are bound on every activation.
            yesButton_
                .SetClickEvent( OnYesButtonClick );
            noButton_
                .SetClickEvent( OnNoButtonClick );

            countAdjustSelection_
                .SetSelectEvent( () => setCountAdjustButtonActive( true ) );
            countAdjustSelection_
                .SetDeselectEvent( () => setCountAdjustButtonActive( false ) );

            // Yes gets focus first, so the count arrows and d-pad handlers stay inactive until the
            // player moves onto the count selectable.
            CommonAction.Select( yesButton_ );

            // count_ starts at 1 and is not reset here; the text shows whatever value count_
            // currently holds.
            countText_.text = count_.ToString();
        }

        /// <summary>
        /// Yesボタン
        /// </summary>
        public void OnYesButtonClick()
        {
            setResult( count_ );
        }

        /// <summary>
        /// Noボタン
        /// </summary>
        public void OnNoButtonClick()
        {
            setResult( 0 );
        }

        private void setCountAdjustButtonActive( bool active )
        {
            if ( active )
            {
                // Left subtracts one and right adds one; these handlers exist only while the count
                // selectable is selected.
                buttonActionProxy_.OnDpadLeftButton  = () => countAdd( -1 );
                buttonActionProxy_.OnDpadRightButton = () => countAdd( 1 );
            }
            else
            {
                buttonActionProxy_.OnDpadLeftButton  = null;
                buttonActionProxy_.OnDpadRightButton = null;
            }

            countAdjustArrow_.SetActive( active );
        }

        private void countAdd( int value )
        {
            if ( !enableChangeCount_ ) return;
            var newValue = count_ + value;
            // Clamped to 0..limitCount_: with a limit of 3, a count of 3 plus 1 stays 3, and a
            // count of 0 minus 1 stays 0.
            count_ = Mathf.Clamp( newValue, 0, limitCount_ );
            countText_.text = count_.ToString();

            // Starts the cooldown without awaiting it, so this call returns at once.
            denyChangeCount( G.LockTargetConfig.CoolDownFrame ).Forget();
        }

        /// <summary>
        /// 数値変更を妨げる
        /// </summary>
        /// <param name="denyFrame"></param>
        /// <returns></returns>
        private async UniTask denyChangeCount( int denyFrame )
        {
            enableChangeCount_ = false;
            // Counts frames at TimeUpdate timing and ends early if this object is destroyed; a
            // cancellation skips the line that re-enables changes.
            await UniTask.DelayFrame( denyFrame,
                                      delayTiming: PlayerLoopTiming.TimeUpdate,
                                      cancellationToken: this.GetCancellationTokenOnDestroy() );
            enableChangeCount_ = true;
        }

        /// <summary>
        /// メッセージのセット
        /// </summary>
        /// <param name="msg"></param>
        private void setMessage( string msg )
        {
            messageText_.text = msg;
        }

        /// <summary>
        /// 結果を伝える
        /// </summary>
        /// <param name="result">操作による結果</param>
        private void setResult( int result )
        {
            // The result is stored before the close animation starts, and the canvas group is
            // disabled so that no second answer can be given during the animation.
            ModalResult = result;
            CanvasGroup.interactable = false;
            DoCloseAnimation().Forget();
        }

        public override void OnDpadLeftButton( InputAction.CallbackContext context )
        {
            // Both started and performed fire, so holding the d-pad keeps adjusting and the
            // cooldown spaces out the steps.
            if ( context.started || context.performed )
            {
                buttonActionProxy_.OnDpadLeftButton?.Invoke();
            }
        }

        public override void OnDpadRightButton( InputAction.CallbackContext context )
        {
            if ( context.started || context.performed )
            {
                buttonActionProxy_.OnDpadRightButton?.Invoke();
            }
        }

        public override void OnLeftStickMove( InputAction.CallbackContext context )
        {
            if ( context.started || context.performed )
            {
                var value = context.ReadValue<Vector2>();

                //デッドゾーン
                if ( Mathf.Abs( value.x ) < G.LockTargetConfig.Tolerance ) return;
                
                // Direction comes from the sign of x once past the dead zone; e.g. with a
                // tolerance of 0.5, x = 0.3 is ignored and x = -0.8 acts as left.
                if ( value.x > 0 )
                {
                    buttonActionProxy_.OnDpadRightButton?.Invoke();
                }
                else if ( value.x < 0 )
                {
                    buttonActionProxy_.OnDpadLeftButton?.Invoke();
                }
            }
        }
    }
}
