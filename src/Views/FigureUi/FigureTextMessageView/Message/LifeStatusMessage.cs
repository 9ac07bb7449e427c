/*
 * Shows life-state feedback over a figure: DYING or DIED text, a floating death icon, and REVIVAL
 * text. Death and revive are handled only for non-player members of the player's party, and heal
 * events only for non-players. Only one text is tracked at a time in currentDisplayingText_, and
 * each new text first fades out and releases the previous one. A death waits 60 frames, shows the
 * text, then floats the icon until the figure is alive again. A revive cancels
 * deadCancellationToken_ to stop an unfinished death sequence.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UniRx;
using UnityEngine;

namespace Views.FigureUi.FigureTextMessageView.Message
{
    /// <summary>
    /// 生死の変化時に出すテキストを扱います
    /// 死亡、戦闘不能、蘇生などの状態で最低一回限りのアイコンの表示なども扱います
    /// </summary>
    public class LifeStatusMessage : FigureMessage
    {
        /// <summary>
        /// この属性からアイコンの参照を取得します
        /// </summary>
        private CommonInfo commonInfo_ => info_ as CommonInfo;

        /// <summary>
        /// 戦闘不能状態の分岐
        /// </summary>
        private Sprite deadIcon_
          => figureData_.CanRevive ? commonInfo_.DyingIcon : commonInfo_.DiedIcon;

        /// <summary>
        /// 戦闘不能状態プールの参照
        /// </summary>
        IconMessagePool iconMsgPool_;

        /// <summary>
        /// テキストメッセージプールの参照
        /// </summary>
        private TextMessagePool textMsgPool_;

        /// <summary>
        /// 死亡演出を止めるトークンソース
        /// </summary>
        private CancellationTokenSource deadCancellationToken_;

        /// <summary>
        /// テキスト表示時間
        /// </summary>
        readonly float displaySecond_ = 2f;

        /// <summary>
        /// テキストのフェードアウト時間
        /// </summary>
        readonly float fadeSecond_ = 1f;

        /// <summary>
        /// 現在表示しているテキストの解放を行うオブジェクト
        /// </summary>
        private TextMessagePool currentDisplayingText_;
        // Counts the displays started, so a display releases only if no later one has begun; the
        // pool hands the same object out again.
        private int displayCount_;

        /// <summary>
        /// Takes a CommonInfo because commonInfo_ casts info_ back to it to read the two death
        /// icons.
        /// </summary>
        public LifeStatusMessage(IconMessagePool iconMsgPool, TextMessagePool textMsgPool, CommonInfo info) : base(info)
        {
            textMsgPool_ = textMsgPool;
            iconMsgPool_ = iconMsgPool;
        }

        public override void SetSubscribe()
        {
            // プレイヤーパーティにいて、かつ自分がプレイヤーではないときに反応
            if (figureData_.Party.ContainsPlayer && !figureData_.IsPlayer)
            {
                // 死亡
                figureViewModel_.OnDeath
                  .Subscribe(_ => showDead())
                  .AddTo(figure_.CancellationTokenWhenDestroyed);

                // 蘇生
                figureViewModel_.OnRevive
                  .Subscribe(_ => showRevive())
                  .AddTo(figure_.CancellationTokenWhenDestroyed);
            }

            // HP関連なのでプレイヤー以外に反応
            if (!figureData_.IsPlayer)
            {
                // 回復
                figureViewModel_.OnHealEvent
                   .Subscribe(res => onHealEvent(res).Forget())
                   .AddTo(figure_.CancellationTokenWhenDestroyed);
            }
        }

        /// <summary>
        /// A heal on a figure that cannot revive only repeats the death text; any other heal shows
        /// nothing here.
        /// </summary>
        private async UniTask onHealEvent(Command.HealEventResponse res)
        {
            // キャラクターが戦闘不能状態の時は変化はないが死亡表示
            if (figureData_.UnableRevive)
            {
                await displayDeathText(figure_.CancellationTokenWhenDestroyed);
            }
        }

        private async UniTask showDead()
        {
            // A new source is made for each death so that showRevive can stop this sequence alone.
            deadCancellationToken_ = new CancellationTokenSource();
            // 少し遅らせないと、他の演出と被った時はランダムで表示順序が変になり見た目が悪いので…
            await UniTask.DelayFrame(60, cancellationToken: figure_.CancellationTokenWhenDestroyed);

            // 死亡のテキスト表示中にトークンが使われたらキャンセルされるので trueが返る
            var isCancelled = await displayDeathText(deadCancellationToken_.Token).SuppressCancellationThrow();

            // キャンセルされたら終わり
            if (isCancelled) { return; }

            await displayDeathIcon(deadCancellationToken_.Token);
        }

        private async UniTask displayDeathText(CancellationToken token)
        {
            // Fades out any text still showing, so the two messages never overlap.
            await releaseCurrentMsg(token);

            // Uses the same CanRevive test as deadIcon_, so the text and the icon agree.
            string msg = figureData_.CanRevive ? "DYING" : "DIED";
            var deadTextMsg = textMsgPool_.CreateNewMessage(msg, Color.red);
            deadTextMsg.SetBackground(true);
            deadTextMsg.transform.SetPosition(textMsgPool_.transform.position);
            MonoSingleton<AudioSystem>.Instance.PlayGameUI("188_Dying2");
            await playTextMsg(deadTextMsg, token);
        }

        private async UniTask displayDeathIcon(CancellationToken token)
        {
            var deadIconMsg = iconMsgPool_.CreateNewMessage(deadIcon_, true);
            float duration = 1.5f;
            var offset = Vector3.up / 6;
            // One sixth of a unit upward in world space, converted to a vector in the icon's local
            // space.
            offset = deadIconMsg.transform.InverseTransformVector(offset);
            // Without a DeadIconPosition anchor, the icon keeps the position the pool gave it.
            if(tryGetSpecialPosition("DeadIconPosition",out var target))
            {
                deadIconMsg.transform.RectTransform().localPosition = target.localPosition;
            }

            deadIconMsg.FadeIn(fadeSecond_, token).Forget();
            deadIconMsg.CheckDisplay(() => figure_.Visible).Forget();

            // Bobs until the figure is alive again. Each cycle lasts 1.5 seconds: 0.75 up, then
            // 0.75 down.
            await msgFloating(deadIconMsg.transform, offset, duration, () => figureData_.IsAlive);
            await deadIconMsg.FadeOut(fadeSecond_, figure_.CancellationTokenWhenDestroyed);
            iconMsgPool_.Release(deadIconMsg.gameObject);
        }

        private async UniTask showRevive()
        {
            deadCancellationToken_.Cancel();
            await releaseCurrentMsg(figure_.CancellationTokenWhenDestroyed);

            // HPが全回復していれば「回復」の表示は出さない
            if (!(figureData_.Life < figureData_.MaxLife)) { return; }

            var reviveMsg = textMsgPool_.CreateNewMessage("REVIVAL", Color.yellow);
            reviveMsg.SetBackground(true);
            // 中心位置ではなく体の中心位置に表示
            if (tryGetSpecialPosition("Middle", out var middle))
            {
                reviveMsg.transform.SetPosition(middle.position);
            }
            else
            {
                reviveMsg.transform.SetPosition(textMsgPool_.transform.position);
            }
            await playTextMsg(reviveMsg, figure_.CancellationTokenWhenDestroyed);
        }

        private async UniTask playTextMsg(TextMessagePool msg, CancellationToken token)
        {
            // Example: display 1 starts, then display 2 starts before display 1 ends. The counter
            // becomes 2, so display 1's check fails and it does not release display 2's text.
            var displayId = ++displayCount_;
            currentDisplayingText_ = msg;
            await msg.FadeIn(fadeSecond_, token);
            await UniTask.Delay((int)(displaySecond_ * 1000), cancellationToken: token);
            if (displayCount_ == displayId) { await releaseCurrentMsg(token); }
        }

        private async UniTask releaseCurrentMsg(CancellationToken token)
        {
            // 表示しているテキストがなければ何もしない
            if (currentDisplayingText_ == null) { return; }
            // Kept in a local because a newer text may replace the field during the fade. The
            // field is cleared only if it still holds this one.
            var displaying = currentDisplayingText_;
            await displaying.FadeOut(fadeSecond_, token);
            textMsgPool_.Release(displaying.gameObject);
            if (currentDisplayingText_ == displaying) { currentDisplayingText_ = null; }
        }

        private async UniTask msgFloating(Transform target, Vector3 bounceOffset, float second, Func<bool> stopFlag)
        {
            // Cancelled after the loop to stop any up or down move still running.
            var cancel = new CancellationTokenSource();
            bool isMoving = false;
            // 上下移動をキャンセルして終了するフラグ
            while (!stopFlag())
            {
                // Only one up-and-down cycle runs at a time. The next one starts on a frame after
                // the previous one clears isMoving.
                if (isMoving == false)
                {
                    isMoving = true;
                    // 上下の移動が終わったらisMovingをfalseに戻します
                    msgMoving(target, bounceOffset, second / 2, cancel.Token).ContinueWith(() => msgMoving(target, -bounceOffset, second / 2, cancel.Token)).ContinueWith(() => isMoving = false).Forget();
                }

                // フレーム待ち
                await UniTask.WaitForEndOfFrame(figure_.CancellationTokenWhenDestroyed);
            }
            cancel.Cancel();
        }

        private async UniTask msgMoving(Transform target, Vector3 offset, float second, CancellationToken cancellationToken)
        {
            var goalTime = Time.time + second;
            var oriPos = target.RectTransform().localPosition;
            var goalPos = oriPos + offset;
            // Movement stops if the caller cancels or the target is destroyed.
            var mergeCancel = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, target.GetCancellationTokenOnDestroy());
            while (Time.time < goalTime)
            {
                // Rate grows from 0 toward 1 with elapsed time. Example: with second = 0.75 and
                // 0.3 s elapsed, rate is 0.4.
                float rate = 1 - (goalTime - Time.time) / second;
                var newPos = Vector3.Lerp(oriPos, goalPos, rate);
                target.RectTransform().localPosition = newPos;
                await UniTask.WaitForEndOfFrame(mergeCancel.Token);
            }
        }
    }
}
