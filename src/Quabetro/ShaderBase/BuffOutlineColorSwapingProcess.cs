/*
 * Cycles a material's outline through the buff entries it holds. Each swap tweens width, then
 * color, then alpha from one entry's values to the next entry's, and after the last entry it loops
 * back to the first. Adding an entry starts the async loop once, and removing entries shrinks the
 * list that the loop rereads on every pass. The loop and the tween share isOnSwapping_: the
 * sequence's completion callback clears it, and the loop waits for that before advancing
 * loopIndex_. Pause, restart and cancel act on the running sequence, so the loop's wait follows
 * them.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Quabetro.ShaderBase
{
    public class BuffOutlineColorSwapingProcess : BuffOutlineColorStaging
    {
        [Header("切り替えるの時間")]
        public float                SwapDuration = 0.75F;
        
        private int                     loopIndex_ = 0;
        private int                     nextLoopIndex_ = 0;

        private bool                    isOnSwapping_ = false;
        private Sequence                swapToNext_;
        
        public override BuffOutlineStagings ProcessTag => BuffOutlineStagings.Swaping;
        public override void AddNewOutlineData(BuffOutlineData newData)
        {
            base.AddNewOutlineData(newData);
            // IsOnPlaying is set before the loop starts, so later adds only extend the list that
            // the running loop reads.
            if (!IsOnPlaying)
            {
                IsOnPlaying = true;
                DoProcess().Forget();
            }
        }
        public override int RemoveOutlineData(string buffName)
        {
            // Removes every entry with that name and returns the remaining count; an empty list
            // sets IsUnuseable, which ends DoProcess at its next check.
            UseableOutlineData.RemoveAll(i => i.BuffName == buffName);
            if (!IsUnuseable && UseableOutlineData.Count == 0) IsUnuseable = true;
            return UseableOutlineData.Count;
        }

        public override async UniTask DoProcess()
        {
            var cts                 =   CancellationToken;

            // Name of the entry the next swap starts from, used to find that entry again after the
            // list changes; it stays empty until the first swap completes.
            string nextBuffName = "";
            var usableOutlineDataCount = UseableOutlineData.Count;

            // With a single entry the loop holds that entry's values on the material instead of
            // swapping, until another is added.
            while (UseableOutlineData.Count > 0)
            {
                if (IsOnCancel || IsUnuseable || OutlineMaterial == null) break;
                if (cts.IsCancellationRequested) break;
                
                if (UseableOutlineData.Count == 1 || IsOnPause)
                {
                    if (UseableOutlineData.Count == 1 && !IsOnPause)
                    {
                        setOutline(UseableOutlineData[0]);
                    }
                    await UniTask.Yield(cts);
                    continue;
                }
                
                // Example: with A, B, C and B next at index 1, removing A leaves B, C and
                // loopIndex_ becomes 0, so B still starts the swap; if that entry is gone, the
                // index only resets to 0 when it is past the end.
                if (UseableOutlineData.Count != usableOutlineDataCount)
                {
                    usableOutlineDataCount = UseableOutlineData.Count;
                    if (!string.IsNullOrEmpty(nextBuffName))
                    {
                        var newIndex = UseableOutlineData.FindIndex(i => i.BuffName == nextBuffName);
                        if (newIndex != -1)
                        {
                            loopIndex_ = newIndex;
                        }
                        else
                        {
                            if(loopIndex_ >= usableOutlineDataCount) loopIndex_ = 0;
                        }
                    }
                }

                // Wraps after the last entry, so three entries swap 0 to 1, 1 to 2, then 2 to 0.
                nextLoopIndex_ = loopIndex_ + 1;
                if (nextLoopIndex_ >= UseableOutlineData.Count) nextLoopIndex_ = 0;

                var from = UseableOutlineData[loopIndex_];
                var to = UseableOutlineData[nextLoopIndex_];
                
                // The tweens start from the start entry's values, so the material is set to those
                // values first.
                setOutline(from);
                
                var outlineWidth = from.OutlineWidth;
                var outlineColor = from.Color;
                var outlineAlpha = from.Alpha;
                
                isOnSwapping_ = true;
                swapToNext_ = DOTween.Sequence();
                // Appended tweens play in turn, so one swap takes three times SwapDuration, 2.25
                // seconds at the default 0.75.
                swapToNext_
                    .Append(DOTween.To(() => outlineWidth, x => outlineWidth = x, to.OutlineWidth, SwapDuration).SetEase(Ease.InOutQuad).OnUpdate(() => updateAlpha(OutlineWidthKey, outlineWidth)))
                    .Append(DOTween.To(() => outlineColor, x => outlineColor = x, to.Color, SwapDuration).SetEase(Ease.InOutQuad).OnUpdate(() => updateColor(OutlineColorKey, outlineColor)))
                    .Append(DOTween.To(() => outlineAlpha, x => outlineAlpha = x, to.Alpha, SwapDuration).SetEase(Ease.InOutQuad).OnUpdate(() => updateAlpha(OutlineAlphaKey, outlineAlpha)))
                    .OnComplete(endSwap);
                swapToNext_.Play();

                
                // Continues only once endSwap has run; while the sequence is paused, this keeps
                // waiting.
                await UniTask.WaitUntil(() => !isOnSwapping_, PlayerLoopTiming.Update, cts);
                loopIndex_++;
                if (loopIndex_ >= UseableOutlineData.Count) loopIndex_ = 0;

                // All entries were removed during the swap; continue lets the while condition end
                // the loop without indexing the empty list.
                if (UseableOutlineData.Count == 0) continue;
                nextBuffName = UseableOutlineData[loopIndex_].BuffName;
                await UniTask.Yield(cts);
            }
            await UniTask.CompletedTask;
        }

        public override void DoPause()
        {
            base.DoPause();
            if (isOnSwapping_ && swapToNext_.IsPlaying())
            {
                swapToNext_.Pause();
            }
        }
        public override void DoRestart()
        {
            base.DoRestart();
            if (isOnSwapping_ && !swapToNext_.IsPlaying())
            {
                swapToNext_.Play();
            }
        }
        public override void DoCancel()
        {
            base.DoCancel();
            if (isOnSwapping_)
            {
                // Kill with completion jumps the tweens to their end values and runs endSwap;
                // destroying the component then triggers OnDestroy.
                if (swapToNext_.IsPlaying()) swapToNext_.Kill(true);
            }
            Destroy(this);
        }
        private void endSwap()
        {
            isOnSwapping_ = false;
        }

        private void setOutline(BuffOutlineData data)
        {
            OutlineMaterial.SetFloat(OutlineWidthKey, data.OutlineWidth);
            OutlineMaterial.SetColor(OutlineColorKey, data.Color);
            OutlineMaterial.SetFloat(OutlineAlphaKey, data.Alpha);
        }

        private void OnDestroy()
        {
            // Null until the first swap has been built.
            if (swapToNext_ != null)
            {
                swapToNext_.Pause().Kill(true);
            }
        }
    }
}
