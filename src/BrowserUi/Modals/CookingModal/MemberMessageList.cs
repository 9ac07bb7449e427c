/*
 * Shows one message bubble per party member while cooking. Show with a list rebuilds the bubbles
 * from pooled clones, starts each one empty, and then opens the panel. UpdateMessage and
 * OnSelectItem pass the current selections, or the highlighted item, on to every bubble.
 * isDisplaying_ keeps Open and Close from replaying when the panel is already in that state.
 */
using System.Collections.Generic;
using Master;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.Serialization;

namespace BrowserUi.Modals.CookingModal
{
    public class MemberMessageList : MonoBehaviour
    {
        [SerializeField, Label("メンバーのメッセージ")]
        MemberMessage memberMessagePool_;

        [SerializeField, Label("Ui Playable")]
        UIPlayable uiPlayable_;

        readonly List<MemberMessage> msgList_ = new();

        /// <summary>
        /// True only after the Open animation has finished, and false again only after Close has
        /// finished.
        /// </summary>
        bool isDisplaying_;

        public async UniTask Show(List<IReadOnlyFigure> figureList)
        {
            memberMessagePool_.ReleaseAll();
            // The list is cleared together with the pool, so UpdateMessage and OnSelectItem reach
            // only the bubbles for the current figures.
            msgList_.Clear();
            foreach (var figure in figureList)
            {
                var msg = memberMessagePool_.CloneSelf();
                msg.Set(figure);
                msg.EmptyMessage();
                msgList_.Add(msg);
            }

            await Show();
        }

        public async UniTask Show()
        {
            if (isDisplaying_) return;
            await uiPlayable_.PlayAsync("Open");
            isDisplaying_ = true;
        }

        public async UniTask Hide()
        {
            if (!isDisplaying_) return;
            await uiPlayable_.PlayAsync("Close");
            isDisplaying_ = false;
        }
        
        public void UpdateMessage(List<ItemTemplate> selections)
        {
            foreach (var msg in msgList_)
                msg.UpdateSpeech(selections);
        }
        
        public void OnSelectItem(ItemTemplate item)
        {
            foreach (var msg in msgList_)
                msg.DisplayEmoticon(item);
        }
    }
}
