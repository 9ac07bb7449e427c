/*
 * A single chat message view that ChatContainer clones and releases. Show fills in the icon and
 * text and plays the "Open" animation, and ShiftUp moves the message upward frame by frame.
 */
using System;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BrowserUi.CommonComponent;

namespace BrowserUi.Modals.CookingModal.MemberChat
{
    public class ChatPool : BrowserUiPool<ChatPool>
    {
        [SerializeField]
        [Label("メッセージ")]
        private TextMeshProUGUI msg_;

        [SerializeField]
        [Label("アイコン")]
        private Image icon_;

        [SerializeField]
        [Label("Ui Playable")]
        private UIPlayable uiPlayable_;
        
        [Label("複数表示する時にメッセージの移動フレーム数")]
        [SerializeField]
        private int singleMoveFrame_;

        [Label("複数表示する時にメッセージ毎フレームの移動量")]
        [SerializeField]
        private int singleMoveOffsetPerFrame_;

        public async UniTask Show(Game.IReadOnlyFigureModel figure, string msg)
        {
            // The icon load is not awaited, so Show completes when the animation does.
            UiAction.UiCommonAction.SetPartyIcon(icon_, figure.Template.Avatar.Icon).Forget();
            msg_.text = msg;
            await uiPlayable_.PlayAsync("Open");
        }

        public async UniTask ShiftUp()
        {
            // The total rise is singleMoveFrame_ times singleMoveOffsetPerFrame_. For example, 10
            // frames at 3 units each lifts the message 30 units. The destroy token stops the loop
            // if the object goes away.
            for (int i = 0; i < singleMoveFrame_; i++)
            {
                transform.SetLocalPositionY(transform.localPosition.y + singleMoveOffsetPerFrame_);
                await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
            }
        }
    }
}
