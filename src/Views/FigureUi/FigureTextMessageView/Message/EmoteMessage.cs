/*
 * Handles emoticon requests for one figure. SetSubscribe filters the UI emoticon stream to this
 * figure's ids, and each match runs displayEmote. displayEmote looks up the emoticon, picks the
 * image or prefab path from the first segment of its Image string, and reports the end through
 * OnEmoticonEnd keyed by the response's hash code. Both paths first release every active clone of
 * the pool, so only one emote shows at a time, and release their own clone when done.
 */
using System;
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Command;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UniRx;
using Master;
using UnityEngine;


namespace Views.FigureUi.FigureTextMessageView.Message
{
    public class EmoteMessage : FigureMessage
    {
        /// <summary>
        /// Maps a data animation key to the UIPlayable state that shows the emote and the state
        /// that reverses it.
        /// </summary>
        [Serializable]
        public struct AnimationInfo
        {
            [Label("データのアニメーションキー"), AllowNesting]
            public string AnimationKey;
            [Label("Ui Playable ステート名"), AllowNesting]
            public string UiPlayableStateName;
            [Label("逆アニメーションのステート名"), AllowNesting]
            public string ReverseStateName;
        }
        
        
        private EmoteMessagePool emoteMessagePool_;
        private Func<bool> notDisplayCond_;

        /// <summary>
        /// Keyed by AnimationKey and filled once in the constructor.
        /// </summary>
        private Dictionary<string, AnimationInfo> animationInfoDic_
            = new Dictionary<string, AnimationInfo>();

        public EmoteMessage(EmoteMessagePool emoteMessagePool, EmoteMessagePool.Info info, Func<bool> notDisplayCond) : base(info)
        {
            emoteMessagePool_ = emoteMessagePool;

            // Dictionary.Add throws on a repeated AnimationKey, so keys in the info list must be
            // unique.
            foreach (var animationInfo in info.EmoteAnimationInfo)
            {
                animationInfoDic_.Add(animationInfo.AnimationKey, animationInfo);
            }

            notDisplayCond_ = notDisplayCond;
        }
        
        
        /// <summary>
        /// The subscription is disposed through the figure's destruction token.
        /// </summary>
        public override void SetSubscribe()
        {
            GameManager.Ui.ViewObservable.OnEmoticon
                .Where(res => figureData_.IsSameFigureId(res.FigureIds))
                .Subscribe(res => displayEmote(res).Forget())
                .AddTo(figure_.CancellationTokenWhenDestroyed);
        }


        /// <summary>
        /// Each return path sends OnEnd with res.GetHashCode(); a kind other than "Image" or
        /// "Prefab" sends it without showing anything.
        /// </summary>
        private async UniTaskVoid displayEmote(EmoticonResponse res)
        {
            // While notDisplayCond_ holds (in FigureEmoteView: a loop emote is displayed), the
            // request is ended at once.
            if (notDisplayCond_ != null && notDisplayCond_())
            {
                GameManager.Ui.ViewObservableEnd.OnEmoticonEnd.OnEnd(res.GetHashCode());
                return;
            }
            
            var emoteKey = res.Key;
            var emoteData = Game.G.FindEmoticonById(emoteKey);

            // Image is expected as "Kind/name". With fewer than two segments the method sends
            // the end notification and returns.
            var imageData = emoteData.Image.Split('/');
            if (imageData.Length < 2)
            {
                GameManager.Ui.ViewObservableEnd.OnEmoticonEnd.OnEnd(res.GetHashCode());
                return;
            }
            
            // Example: "Prefab/Wave" takes the prefab path, and the full string, prefix included,
            // is used as the asset name.
            switch (imageData[0])
            {
                case "Image":
                    await imageEmote(emoteData);
                    break;
                case "Prefab":
                    await prefabEmote(emoteData);
                    break;
            }
            
            GameManager.Ui.ViewObservableEnd.OnEmoticonEnd.OnEnd(res.GetHashCode());
        }


        /// <summary>
        /// The clone is placed once when shown, and re-placed every frame only while the camera is
        /// not the Figure type.
        /// </summary>
        private async UniTask prefabEmote(Emoticon emoteData)
        {
            emoteMessagePool_.ReleaseAll();
            var emote = emoteMessagePool_.CloneSelf();
            emote.Reset();
            emote.GetPositionFunc = getEmotePosition;
            
            await emote.ShowPrefab(emoteData.Image);
            
            emoteMessagePool_.Release(emote.gameObject);

        }
        

        /// <summary>
        /// A ShowAnimation with no entry leaves both state names empty, so ShowImage plays nothing,
        /// waits displaySecond_ and skips the reverse.
        /// </summary>
        private async UniTask imageEmote(Emoticon emoteData)
        {
            var enterAnimation = "";
            var endAnimation = "";
            if (animationInfoDic_.TryGetValue(emoteData.ShowAnimation, out var info))
            {
                enterAnimation = info.UiPlayableStateName;
                endAnimation = info.ReverseStateName;
            }
            
            emoteMessagePool_.ReleaseAll();
            var emote = emoteMessagePool_.CloneSelf();
            emote.Reset();
            emote.GetPositionFunc = getEmotePosition;
            
            await emote.ShowImage(emoteData.Image, emoteData.Background, enterAnimation, endAnimation);

            emoteMessagePool_.Release(emote.gameObject);
        }


        private Vector3 getEmotePosition()
        {
            // 頭部があればoffsetを考慮したworldToScreenで計算する
            if (figure_.Avatar.TryGetParts(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head,
                    out var head))
            {
                // The offset comes from the figure template's avatar data and is applied in world
                // units above the head.
                var offset = figure_.Data.Template.Avatar.EmoticonOffset;
                var screenPoint = Camera.main.WorldToScreenPoint(head.position + Vector3.up * offset);
                return Camera.main.ScreenToWorldPoint(screenPoint);
            }
            // Without a head part, the pool template's position is used.
            return emoteMessagePool_.transform.position;
        }
    }
}
