/*
 * Runs the death and revival overlay. On death it either shows the dying screen and waits for game
 * over, or goes straight to the died screen and then asks the player how to continue. All
 * sequences share lifeStatusCts_, and resetCts cancels the running sequence before a new one
 * starts, so a revive during any delay stops the death sequence. After the died screen,
 * askGoLastCamp and askGoTavern call each other on a "no" answer until one question is accepted or
 * game over is cleared.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Quabetro.Middleware;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.ShowMessageView.FullScreenOverlayView
{
    /// <summary>
    /// 死亡演出関連
    /// </summary>
    internal class LifeStatus : MonoBehaviour
    {
        /// <summary>
        /// There are three animations, each with its own background fade settings: dying while not
        /// yet game over, died on game over, and revival on revive.
        /// </summary>
        [SerializeField, AllowNesting, Label("You Dying")]
        private LifeStatusAnimation dying_;

        [SerializeField, AllowNesting, Label("You Died")]
        private LifeStatusAnimation died_;

        [SerializeField, AllowNesting, Label("Revival")]
        private LifeStatusAnimation revival_;

        /// <summary>
        /// background_ is the image whose alpha fadeBackground moves. background2_ is cleared to
        /// transparent and is tweened back to opaque only in showDying.
        /// </summary>
        [SerializeField, AllowNesting, Label("背景色")]
        private Image background_;

        [SerializeField, AllowNesting, Label("ボタンヒント")]
        private GameObject buttonInfo_;

        [SerializeField, AllowNesting, Label("背景色2")]
        private Image background2_;

        /// <summary>
        /// Source for the current sequence; each resetCts call cancels it and replaces it.
        /// </summary>
        private CancellationTokenSource lifeStatusCts_;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            SetButtonInfoActive(false);
        }

        /// <summary>
        /// 死亡した際の挙動
        /// </summary>
        public void OnDead()
        {
            // GameOver decides the path. When true, the died screen is shown directly. When false,
            // the dying screen is shown, and it moves on to the died screen if GameOver later
            // becomes true.
            if (GameMaster.Player.GameOver)
            {
                showDied().ForgetWithErrorHandling();
            }
            else
            {
                showDying();
            }
        }

        /// <summary>
        /// CTSのキャンセルを走らせて、新規を作成する
        /// </summary>
        /// <returns>キャンセレーショントークン</returns>
        private CancellationTokenSource resetCts()
        {
            lifeStatusCts_?.Cancel();
            lifeStatusCts_ = new CancellationTokenSource();
            // The returned source is linked to both the shared token and the destroy token, so
            // callers stop on the next reset or when this object is destroyed.
            return CancellationTokenSource.CreateLinkedTokenSource(lifeStatusCts_.Token, this.GetCancellationTokenOnDestroy());
        }

        /// <summary>
        /// 死亡表示
        /// </summary>
        /// <returns>待機</returns>
        private async UniTask showDied()
        {
            MonoSingleton<AudioSystem>.Instance.PlaySe("038_Death");

            var cts = resetCts();

            // 4.5 s becomes 4500 ms; a reset during this wait cancels the sequence before anything
            // is shown.
            await UniTask.Delay((int)TimeSpan.FromSeconds(4.5f).TotalMilliseconds, cancellationToken: cts.Token);

            // Hide does nothing when the dying animation was never shown, so this line has an
            // effect only when arriving from showDying.
            dying_.Hide().ForgetWithErrorHandling();
            background2_.SetColor(new Color(0, 0, 0, 0));
            died_.Show().ForgetWithErrorHandling();
            fadeBackground(died_.BackgroundEndAlpha, died_.BackgroundFadeSecond, cts.Token).ForgetWithErrorHandling();

            // The died screen stays up for two more seconds before any question.
            await UniTask.Delay((int)TimeSpan.FromSeconds(2).TotalMilliseconds, cancellationToken: cts.Token);
            if (GameMaster.Player.CanRetryLastCamp)
            {
                // A retry taken beside the question (the GameOver map's start) revives the player, whose OnRevive cancels
                // this source: the open question closes, and the asking ends (askGoLastCamp, askGoTavern).
                using var closeOnRevive = lifeStatusCts_.Token.Register(() => Browser.CloseModal(nameof(YesNoModal)));
                await askGoLastCamp();
            }
            else
            {
                var param = new ModalOption
                {
                    Param = new SelectionModalParam
                    {
                        ModalMessage = "お金が無いので、死体回収屋が助けてくれませんでした。\n酒場に戻ります。",
                        ButtonParams = new List<SelectionButtonParam>
                        {
                            new()
                            {
                                Message = "はい",
                                ReturnObject = true
                            }
                        }
                    }
                };
                // Waits for the single answer button, then returns home.
                await GameManager.Ui.OpenModal<TextSelectionModal>(param);
                GameManager.GoToHome();
            }
        }

        /// <summary>
        /// 直前の拠点から始めるか問い合わせる
        /// </summary>
        private async UniTask askGoLastCamp()
        {
            // Returns at once if GameOver was cleared, which ends the question loop after a
            // revive.
            if (!GameMaster.Player.GameOver) return;
            var param = new ModalOption
            {
                Param = new YesNoModalParam
                {
                    Message = "直前の拠点に戻ってやり直しますか",
                    UseBackground = false
                }
            };
            var goLastCamp = await GameManager.Ui.OpenYesNoModal(param);
            if (goLastCamp)
            {
                // A "yes" here ends the loop, and askGoTavern is not reached.
                GameMaster.Player.RetryLastCamp();
            }
            else
            {
                // ここから少しキャンセルを受け付けないようにする
                await UniTask.DelayFrame(5, PlayerLoopTiming.Update);
                // A "no" moves to the tavern question, which comes back here on its own "no". Each
                // hop awaits the next, so the await in showDied lasts until one question is
                // accepted or game over is cleared.
                await askGoTavern();
            }
        }

        /// <summary>
        /// 酒場に戻るか問い合わせる
        /// </summary>
        private async UniTask askGoTavern()
        {
            if (!GameMaster.Player.GameOver) return;
            var param = new ModalOption
            {
                Param = new YesNoModalParam
                {
                    Message = "酒場に戻りますがよろしいですか",
                    UseBackground = false
                }
            };
            // Same structure as askGoLastCamp with the outcomes swapped: "yes" goes home, while
            // "no" returns to the last-camp question after five frames.
            var goTavern = await GameManager.Ui.OpenYesNoModal(param);
            if (goTavern)
            {
                // ポーズ中の挙動が不安なので暫定的に対応する。
                Time.timeScale = 1.0f;
                GameManager.GoToHome();
            }
            else
            {
                // ここから少しキャンセルを受け付けないようにする
                await UniTask.DelayFrame(5, PlayerLoopTiming.Update);
                await askGoLastCamp();
            }
        }

        /// <summary>
        /// loop中表示
        /// </summary>
        /// <returns>待機</returns>
        private async UniTask showDying()
        {
            MonoSingleton<AudioSystem>.Instance.PlaySe("038_Death");

            var cts = resetCts();

            // Same 4.5 s pause as showDied before the dying screen appears.
            await UniTask.Delay((int)TimeSpan.FromSeconds(4.5f).TotalMilliseconds, cancellationToken: cts.Token);

            dying_.Show().ForgetWithErrorHandling();
            fadeBackground(dying_.BackgroundEndAlpha, dying_.BackgroundFadeSecond, cts.Token).ForgetWithErrorHandling();

            background2_.SetColor(new Color(0, 0, 0, 0));
            // Fades background2_ from transparent to opaque over 0.5 s; showDied and OnRevive set
            // it back to transparent.
            DOTween.ToAlpha(() => background2_.color, color => background2_.color = color, 1f, 0.5f);

            // Checks every frame until game over. A revive cancels this wait through resetCts, so
            // showDied is reached only on game over.
            await UniTask.WaitUntil(() => GameMaster.Player.GameOver, cancellationToken: cts.Token);

            // showDied plays the sound again and waits its own 4.5 s, so the died screen appears
            // 4.5 s after game over is set. Its resetCts call cancels this method's source, which
            // has no effect here because no awaits remain.
            showDied().ForgetWithErrorHandling();
        }

        /// <summary>
        /// 復活した際の挙動
        /// </summary>
        /// <returns>待機</returns>
        public async UniTask OnRevive()
        {
            SetButtonInfoActive(false);

            // Cancelling here stops any running death sequence, including its delays and fades.
            // Through the registration in showDied, it also closes an open question.
            var cts = resetCts();

            dying_.Hide().ForgetWithErrorHandling();
            background2_.SetColor(new Color(0, 0, 0, 0));
            died_.Hide().ForgetWithErrorHandling();

            fadeBackground(revival_.BackgroundEndAlpha, revival_.BackgroundFadeSecond, cts.Token).ForgetWithErrorHandling();

            // The revival sound and animation play only when at least one death is recorded. Show
            // and Hide are both awaited, so the method finishes after the Out animation.
            if (GameMaster.Player.Figure.Record.DeathCount > 0)
            {
                MonoSingleton<AudioSystem>.Instance.PlayGameUI("187_PlayerRevival");
                await revival_.Show();
                await revival_.Hide();
            }
        }

        /// <summary>
        /// 背景のフェードを行う
        /// </summary>
        /// <param name="goalAlpha">目標透明度</param>
        /// <param name="second">移行にかける秒数</param>
        /// <param name="token">トークン</param>
        /// <returns>フェードの終了を待機する</returns>
        private async UniTask fadeBackground(float goalAlpha, float second, CancellationToken token)
        {
            var startTime = Time.time;
            var goalTime = startTime + second;
            // Starts from the image's current alpha, so a fade started after another was cut off
            // continues from where that one stopped.
            var currentAlpha = background_.color.a;

            while (Time.time < goalTime)
            {
                // The rate grows from 0 toward 1 with elapsed scaled time: fading from alpha 0 to
                // a goal of 0.8 over 2 s gives 0.4 after 1 s.
                var rate = (Time.time - startTime) / second;
                var alpha = Mathf.Lerp(currentAlpha, goalAlpha, rate);
                background_.SetAlpha(alpha);

                await UniTask.DelayFrame(1, PlayerLoopTiming.TimeUpdate);

                // Cancellation is checked after each frame and returns without applying the goal,
                // leaving the alpha where it stopped.
                if (token.IsCancellationRequested)
                {
                    return;
                }
            }

            // Snaps to the exact goal, because the last loop step ends below rate 1; a second of 0
            // or less skips the loop and sets the goal at once.
            background_.SetAlpha(goalAlpha);
        }

        /// <summary>
        /// ボタンヒント表示切替
        /// </summary>
        /// <param name="active">表示フラグ</param>
        public void SetButtonInfoActive(bool active) => buttonInfo_.SetActiveEx(active);
    }

    /// <summary>
    /// 死亡、復活アニメーションのクラス
    /// </summary>
    [Serializable]
    internal class LifeStatusAnimation
    {
        [SerializeField, AllowNesting, Label("Ui Playable")]
        private UIPlayable uiPlayable_;

        [SerializeField, AllowNesting, Label("背景のフェイド秒数")]
        public float BackgroundFadeSecond;

        [SerializeField, AllowNesting, Label("背景最後のalpha値")]
        public float BackgroundEndAlpha;

        /// <summary>
        /// 再生中か
        /// </summary>
        public bool IsPlaying { get; set; }

        /// <summary>
        /// 表示
        /// </summary>
        /// <returns>待機</returns>
        public async UniTask Show()
        {
            IsPlaying = true;

            // IsPlaying is set before the In animation starts, so a Hide issued during it still
            // plays Out.
            await uiPlayable_.PlayAsync("In");
        }

        /// <summary>
        /// 非表示
        /// </summary>
        /// <returns>待機</returns>
        public async UniTask Hide()
        {
            // Out plays only after a Show, which lets callers hide all three animations without
            // checking which ones were shown.
            if (!IsPlaying)
            {
                return;
            }

            IsPlaying = false;

            await uiPlayable_.PlayAsync("Out");
        }
    }
}
