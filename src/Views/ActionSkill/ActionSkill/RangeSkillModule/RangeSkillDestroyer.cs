/*
 * Schedules release of a GameObject through Toybox after a frame count or a number of seconds,
 * with at most one pending countdown per instance. Each new request cancels the previous one and
 * creates a token linked to the holder's destroy token. Destroying the holder or calling
 * CancelDestroy therefore stops the pending release.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule
{
    public class RangeSkillDestroyer
    {
        private CancellationTokenSource destroyCts_;

        private GameObject holder_;

        public RangeSkillDestroyer(GameObject holder)
        {
            holder_ = holder;
        }

        public void DestroyAfterFrame(GameObject target, int frame)
        {
            resetCts();
            var engineFrame = new RangeSkillEngineFrame() { FrameCount = frame };
            countDownToDestroy(target, engineFrame).Forget();
        }

        public void DestroyAfterSecond(GameObject target, float second)
        {
            resetCts();
            var engineSecond = new RangeSkillEngineSecond() { SecondCount = second };
            countDownToDestroy(target, engineSecond).Forget();
        }

        public void CancelDestroy()
        {
            destroyCts_?.Cancel();
        }

        private void resetCts()
        {
            // The old countdown is cancelled before its source is replaced, so only the newest
            // request can release.
            CancelDestroy();
            destroyCts_ = CancellationTokenSource.CreateLinkedTokenSource(holder_.GetCancellationTokenOnDestroy());
        }

        private async UniTask countDownToDestroy(GameObject target, IRangeSKillEngineTime time)
        {
            // Cancellation ends the task here, so Release is skipped.
            await time.Delay(destroyCts_.Token);
            Toybox.Release(target);
        }
    }
}
