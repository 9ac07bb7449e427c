/*
 * Shows one emote above a figure, either as an addressable prefab with its own animation or as an
 * icon plus background driven by a shared UIPlayable. Each show method first places the object
 * through GetPositionFunc, activates one of the two containers and drops the canvas alpha to 0. It
 * then loads the content and raises alpha once the animation has started. While the active
 * Cinemachine camera is not the Figure type, Update re-places the object every frame. Loaded
 * prefabs go back to Toybox through Reset or the release at the end of ShowPrefab.
 */
using System;
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Common.MultiAttributeValue;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;
using Views.FigureUi.FigureTextMessageView.Message;

namespace Views.FigureUi.FigureTextMessageView
{
    public class EmoteMessagePool : BrowserUiPool<EmoteMessagePool>
    {
        [Serializable]
        public class Info : FigureMessage.BaseInfo
        {
            [Label("エモート設定"), AllowNesting, SerializeField]
            public List<EmoteMessage.AnimationInfo> EmoteAnimationInfo;

        }
        
        [Label("背景"), SerializeField, AllowNesting]
        private Image background_;

        [Label("エモート"), SerializeField, AllowNesting]
        private Image mainEmoteIcon_;
        
        [Label("Image Ui Playable"), SerializeField, AllowNesting]
        private UIPlayable imageUiPlayable_;

        [Label("表示秒数"), SerializeField, AllowNesting]
        private float displaySecond_;

        [Label("Canvas Group"), SerializeField, AllowNesting]
        private CanvasGroup canvasGroup_;

        [Label("Container"), SerializeField, AllowNesting]
        private GameObject container_;
        
        [Label("ImageContainer"), SerializeField, AllowNesting]
        private Transform imageContainer_;
        
        [Label("PrefabContainer"), SerializeField, AllowNesting]
        private Transform prefabContainer_;

        public Func<Vector3> GetPositionFunc;


        /// <summary>
        /// True whenever the current Cinemachine camera type differs from Figure; Update reads it
        /// each frame.
        /// </summary>
        private bool needKeepUpdatePosition_ =>
            GameManager.CameraHandler.PlayerCamera.CameraDriver.CurrentCMCameraInfo.CMCameraType
                != Quabetro.CameraSystem.CinemachineCameraTypes.Figure;
        
        
        private void Update()
        {
            if (needKeepUpdatePosition_)
            {
                UpdateToCorrectPosition();
            }
        }
        
        
        /// <summary>
        /// The show time comes from the first that applies: commonTime.Wait if given; else the
        /// prefab's "Show" animation; else, when the prefab failed to load, a delay of
        /// displaySecond_ (1.5 s gives Delay(1500) ms). The task is started before the one-frame
        /// wait, so it is already running while the canvas is still transparent.
        /// </summary>
        public async UniTask ShowPrefab(string prefabName, ICommonTime commonTime = null)
        {
            var emote = await setPrefab(prefabName);
            var task = emote != null
                ? emote.PlayAsync("Show")
                : UniTask.Delay((int)(1000 * displaySecond_));

            // 表示時間データ(自分で制御したい場合左記を使用する
            if (commonTime != null)
            {
                // commonTime replaces the duration; its token is taken from emote when there is one,
                // else from this pool object.
                task = commonTime.Wait(emote != null
                    ? emote.gameObject.GetCancellationTokenOnDestroy()
                    : this.GetCancellationTokenOnDestroy());
            }

            await UniTask.DelayFrame(1, PlayerLoopTiming.TimeUpdate);
            canvasGroup_.alpha = 1f;
            await task;

            // Only a loaded prefab is released; nothing was created when emote is null.
            if (emote != null)
            {
                Toybox.Release(emote.gameObject);
            }
        }

        /// <summary>
        /// Shared setup for both prefab methods; callers check the result for null, and the load is
        /// cancelled if this object is destroyed.
        /// </summary>
        private async UniTask<UIPlayable> setPrefab(string prefabName)
        {
            UpdateToCorrectPosition();
            
            imageContainer_.gameObject.SetActiveEx(false);
            prefabContainer_.gameObject.SetActiveEx(true);
            canvasGroup_.alpha = 0f;
            // The address is "Emoticons/" plus the name, and the instance is parented to
            // prefabContainer_.
            return await Toybox.Instance.Create<UIPlayable>(getEmoteIconAddress(prefabName), this.GetCancellationTokenOnDestroy(), prefabContainer_);
        }

        /// <summary>
        /// Plays "ShowLoop" once, then starts "Loop" without awaiting it, so the method returns
        /// while the loop keeps running until this object is destroyed. If the prefab did not load,
        /// the canvas stays at alpha 0.
        /// </summary>
        public async UniTask ShowPrefabLoop(string prefabName)
        {
            var emote = await setPrefab(prefabName);
            if (emote != null)
            {
                var task = emote.PlayAsync("ShowLoop");
                await UniTask.DelayFrame(1, PlayerLoopTiming.TimeUpdate);
                canvasGroup_.alpha = 1f;
                await task;
                emote.PlayLoop("Loop", this.GetCancellationTokenOnDestroy()).Forget();
            }
        }
        
        /// <summary>
        /// Both icons load concurrently, and alpha is raised only after both finish. With an empty
        /// displayAnimation the method returns before alpha is raised, so the canvas stays at 0.
        /// </summary>
        public async UniTask ShowImage(string imageName, string background, string displayAnimation)
        {
            UpdateToCorrectPosition();
            
            imageContainer_.gameObject.SetActiveEx(true);
            prefabContainer_.gameObject.SetActiveEx(false);
            
            canvasGroup_.alpha = 0f;

            // メインアイコンのセット
            var iconSetting = new List<UniTask>
            {
                UiCommonAction.TrySetIcon(mainEmoteIcon_, getEmoteIconAddress(imageName), true)
            };
            
            // 背景アイコンのセット
            iconSetting.Add(UiCommonAction.TrySetIcon(background_, getEmoteIconAddress(background), true));
            
            await UniTask.WhenAll(iconSetting);

            if (displayAnimation.IsNullOrEmpty())
            {
                return;
            }
            var animation = imageUiPlayable_.PlayAsync(displayAnimation);
            canvasGroup_.alpha = 1f;
            await animation;
        }
        
        /// <summary>
        /// Total time is the display animation, then displaySecond_ seconds (waited even when there
        /// is no display animation), then the optional reverse animation.
        /// </summary>
        public async UniTask ShowImage(string imageName, string background, string displayAnimation, string reverseAnimation)
        {
            await ShowImage(imageName, background, displayAnimation);

            await UniTask.Delay((int)(1000 * displaySecond_));

            if (reverseAnimation.IsNullOrEmpty())
            {
                return;
            }
            
            await imageUiPlayable_.PlayAsync(reverseAnimation);

        }


        /// <summary>
        /// Restores unit scale and hands each child of prefabContainer_ back to Toybox, clearing
        /// prefabs that a reused clone may still hold.
        /// </summary>
        public void Reset()
        {
            transform.RectTransform().SetLocalScale(Vector3.one);
            for (var i = 0; i < prefabContainer_.childCount; i++)
            {
                Toybox.Release(prefabContainer_.GetChild(i).gameObject);
            }
        }


        /// <summary>
        /// Example: an emoticon Image of "Image/Smile" becomes "Emoticons/Image/Smile".
        /// </summary>
        private string getEmoteIconAddress(string imageName) => $"Emoticons/{imageName}";

        /// <summary>
        /// Does nothing while GetPositionFunc is unset, leaving the object where it is.
        /// </summary>
        public void UpdateToCorrectPosition()
        {
            if (GetPositionFunc != null)
            {
                transform.SetPosition(GetPositionFunc.Invoke());
            }
        }
    }
}
