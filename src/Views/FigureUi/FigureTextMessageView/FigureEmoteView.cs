/*
 * Adds an emote channel to a figure's shared message slot and manages looping status emotes above
 * the figure. setUpMsgList registers one EmoteMessage whose suppress condition is that any
 * LoopEmote is displayed, so one-shot emotes are skipped while a loop is up. The dying, scenario
 * and talk handlers show or hide entries of loopEmotes_ by emoticon id. Later entries in the list
 * take priority over earlier ones. getEmotePosition computes a point above the figure's head.
 */
using System;
using System.Collections.Generic;
using Command;
using Cysharp.Threading.Tasks;
using Master;
using NaughtyAttributes;
using UniRx;
using Ui.UiMediator.UiSetting;
using UnityEngine;
using Views.FigureUi.FigureTextMessageView.Message;

namespace Views.FigureUi.FigureTextMessageView
{
    public class FigureEmoteView : FigureMessageViewBase<EmoteMessagePool.Info>
    {
        /// <summary>
        /// Holds one looping emote for a single emoticon id. The pool passed in acts as the
        /// template and keeps the position function. Show clones it, and while the clone's
        /// GameObject is held the emote counts as displayed.
        /// </summary>
        private class LoopEmote
        {
            private GameObject emoteObject_;
            private EmoteMessagePool emoteMessagePool_;
            public string EmoticonId { get; private set; }
            
            public bool IsDisplay => emoteObject_ != null;

            public LoopEmote(EmoteMessagePool emoteMessagePool, string emoticonId, Func<Vector3> getEmotePosition)
            {
                emoteMessagePool_ = emoteMessagePool;
                // This overwrites the template pool's GetPositionFunc, so among LoopEmotes sharing
                // a pool the last one constructed decides it for every later clone.
                emoteMessagePool_.GetPositionFunc = getEmotePosition;
                
                EmoticonId = emoticonId;
            }

            /// <summary>
            /// Does nothing if already shown or if the id has no emoticon data. Otherwise it clones
            /// the pool, resets the clone and starts the prefab loop without awaiting it.
            /// </summary>
            public void Show()
            {
                if (IsDisplay)
                {
                    return;
                }
                
                if (!Game.G.TryGetEmoticonById(EmoticonId, out Emoticon emoticonData))
                {
                    return;
                }

                var emoji = emoteMessagePool_.CloneSelf();
                emoji.Reset();
                emoji.GetPositionFunc = emoteMessagePool_.GetPositionFunc;
                emoji.ShowPrefabLoop(emoticonData.Image).Forget();
                emoteObject_ = emoji.gameObject;
            }

            /// <summary>
            /// Returns the clone to the pool and clears the reference so IsDisplay becomes false.
            /// </summary>
            public void Hide()
            {
                if (!IsDisplay)
                {
                    return;
                }
                
                emoteMessagePool_.Release(emoteObject_);
                emoteObject_ = null;
            }
        }

        [Label("エモートPool"), SerializeField]
        private EmoteMessagePool emoteMessagePool_;


        private List<LoopEmote> loopEmotes_ = new List<LoopEmote>(); 
        

        
        protected override void setUpMsgList()
        {
            addMsg(new EmoteMessage(emoteMessagePool_, msgCommonInfo, () => loopEmotes_.AnyFast(e => e.IsDisplay)));
        }



        /// <summary>
        /// List order is priority: the target is shown only if its index is above the highest
        /// displayed index, and that displayed entry is then hidden. Example with three entries and
        /// index 1 shown: target 2 hides 1, shows 2 and returns true, while target 0 or 1 returns
        /// false. An id not in the list gives targetIndex -1, which can never exceed currentIndex,
        /// so the result is false.
        /// </summary>
        private bool showForLoopEmote(string emoticonId)
        {
            var currentIndex = -1;
            var targetIndex = -1;
            
            for (var i = 0; i < loopEmotes_.Count; i++)
            {
                if (loopEmotes_[i].IsDisplay)
                {
                    currentIndex = i;
                }

                if (loopEmotes_[i].EmoticonId == emoticonId)
                {
                    targetIndex = i;
                }
            }

            if (targetIndex <= currentIndex)
            {
                return false;
            }

            if (currentIndex >= 0)
            {
                loopEmotes_[currentIndex].Hide();
            }
            loopEmotes_[targetIndex].Show();
            return true;
        }

        private void hideForLoopEmote()
        {
            foreach (var loopEmote in loopEmotes_)
            {
                if (!loopEmote.IsDisplay)
                {
                    continue;
                }

                loopEmote.Hide();
            }
        }

        /// <summary>
        /// Entering the dying state requests the ":DyingStatus" loop; leaving it hides every
        /// displayed loop emote, not only that one.
        /// </summary>
        private void onDying(bool isDying)
        {
            if (isDying)
            {
                showForLoopEmote(":DyingStatus");
            }
            else
            {
                hideForLoopEmote();
            }
        }

        private void onScenarioPlay()
        {
            hideForLoopEmote();
        }

        private void onScenarioEnd()
        {
            // Restores the dying loop after a scenario, since onScenarioPlay hid all loops.
            if (!figureData_.IsDying)
            {
                return;
            }
            
            showForLoopEmote(":DyingStatus");
        }

        private void onCanTalk(bool canTalk)
        {
            if (canTalk)
            {
                showForLoopEmote(":CanTalkForPartyMember");
            }
            else
            {
                // Losing the ability to talk hides every displayed loop, including a dying one.
                hideForLoopEmote();
            }
        }

        /// <summary>
        /// Uses the figure's own position when there is no head part. Otherwise it takes the head
        /// plus 0.6 world units up and passes that through the main camera's world-to-screen
        /// conversion and back.
        /// </summary>
        private Vector3 getEmotePosition()
        {
            var pos = transform.position;
            // 頭部があればoffsetを考慮したworldToScreenで計算する
            if (figure_.Avatar.TryGetParts(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head,
                out var head))
            {
                var offset = Vector3.up * 0.6f;
                var screenPoint = Camera.main.WorldToScreenPoint(head.position + offset);
                pos = Camera.main.ScreenToWorldPoint(screenPoint);
            }
            return pos;
        }
    }
}
