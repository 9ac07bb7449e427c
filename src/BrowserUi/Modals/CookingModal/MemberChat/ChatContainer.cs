/*
 * Shows a stack of member chat messages. Each pushed message is cloned from a pool template, and
 * older messages slide up while the new one opens. After a fixed number of frames the message
 * leaves the list and goes back to the pool. currentMessages_ holds the messages still on screen.
 */
using System.Linq;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.MemberChat
{
    public class ChatContainer : MonoBehaviour
    {
        [SerializeField]
        [Label("会話メッセージPool")]
        private ChatPool chatPool_;

        [SerializeField]
        [Label("会話メッセージの存在時間(Frame)")]
        private int msgExistFrame_;

        private List<ChatPool> currentMessages_ = new();

        public bool IsMessageEmpty => currentMessages_.Count == 0;

        public async UniTask PushMessage(Game.IReadOnlyFigureModel member, string msg)
        {
            var parallelList = new List<UniTask>();
            parallelList.AddRange(currentMessages_.Select(m => m.ShiftUp()));
            var newMsg = chatPool_.CloneSelf();
            // Every new message starts at the template's position, which the older messages have
            // already moved up from.
            newMsg.transform.RectTransform().anchoredPosition = chatPool_.transform.RectTransform().anchoredPosition;
            currentMessages_.Add(newMsg);
            parallelList.Add(newMsg.Show(member, msg));

            await UniTask.WhenAll(parallelList);
            
            // Not awaited, so PushMessage returns once the animations finish, and the lifetime
            // countdown starts only then.
            registerDestroy(newMsg).Forget();
        }

        private async UniTask registerDestroy(ChatPool target)
        {
            // The token belongs to the message object, so destroying that object ends the wait
            // early.
            await UniTask.DelayFrame(msgExistFrame_, PlayerLoopTiming.TimeUpdate, target.GetCancellationTokenOnDestroy());

            // 来店者が居なくなった場合に、処理をしない
            if (target == null)
            {
                return;
            }

            currentMessages_.Remove(target);
            chatPool_.Release(target.gameObject);
        }
    }
}
