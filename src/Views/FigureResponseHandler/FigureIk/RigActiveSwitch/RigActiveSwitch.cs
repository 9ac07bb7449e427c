/*
 * Blends a Rig's weight on or off when the figure raises an animation frame event whose Key equals
 * switchName_. An on request is always accepted and records its state hash, while an off request
 * must match that hash. Each accepted request cancels the running blend and starts a new one from
 * the current weight, stepping once per frame.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UniRx;

namespace Views.FigureResponseHandler.FigureIk.RigActiveSwitch
{
    /// <summary>
    /// Rigの有効無効を切り替えるためのクラス
    /// </summary>
    [RequireComponent(typeof(Rig))]
    public class RigActiveSwitch : FigureCommandResponseHandler
    {
        [Label("Rig")][SerializeField] private Rig controlTarget_;
        [Label("Name")][SerializeField] private string switchName_;

        /// <summary>
        /// Hash of the state that last turned the rig on; off requests are checked against it with
        /// Match.
        /// </summary>
        private UniqueId lastActiveControlHash_ = new (0);
        private CancellationTokenSource setActiveCancel_;

        public override void SetupSubscribe()
        {
            _ = figure_.OnAnimationFrameEvent.Subscribe(onAnimationEvent)
                .AddTo(gameObject);
        }

        private void onAnimationEvent(AnimationFrameEvent eve)
        {
            if (eve.Key != switchName_)
            {
                return;
            }
            switch (eve.Event)
            {
                case AnimationFrameEvent.EventType.SetRigOn:
                    // The event's Id is passed as the number of frames the blend lasts.
                    SetRig(true, eve.Option.StateHashCode, eve.Id);
                    break;
                case AnimationFrameEvent.EventType.SetRigOff:
                    SetRig(false,eve.Option.StateHashCode, eve.Id);
                    break;
            }
        }

        public void SetRig(bool active, int controlHashCode, int frame)
        {
            log($"{switchName_} set active :{active} control code : {controlHashCode}");
            if (!isValidControl(active, controlHashCode))
                return;

            cancelLastActive();

            int weightValue = active ? 1 : 0;
            setRigWeight(weightValue, frame).Forget();
        }

        private bool isValidControl(bool active, int hashCode)
        {
            if (active)
            {
                lastActiveControlHash_.Set(hashCode);
                return true;
            }

            return lastActiveControlHash_.Match(hashCode);
        }

        /// <summary>
        /// Cancels any blend still running, so it stops at its next frame wait, and makes a fresh
        /// token that also fires when this GameObject is destroyed.
        /// </summary>
        private void cancelLastActive()
        {
            setActiveCancel_?.Cancel();
            setActiveCancel_ = CancellationTokenSource.CreateLinkedTokenSource(
                CancellationToken.None,
                gameObject.GetCancellationTokenOnDestroy());
        }

        /// <summary>
        /// Lerps from the current weight to endValue over frame steps, then sets endValue exactly.
        /// For example, frame 4 going from 0 to 1 sets 0, 0.25, 0.5 and 0.75, then 1; a frame of 0
        /// or less sets endValue at once. A cancelled wait exits before the final assignment, so
        /// the next blend starts from the partial weight.
        /// </summary>
        private async UniTask setRigWeight(float endValue, int frame)
        {
            float oriValue = controlTarget_.weight;
            for (int i = 0; i < frame; i++)
            {
                float rate = (float)i / frame;
                var currentWeight = Mathf.Lerp(oriValue, endValue, rate);
                controlTarget_.weight = currentWeight;
                await UniTask.WaitForEndOfFrame(setActiveCancel_.Token);
            }

            controlTarget_.weight = endValue;
        }

        private void log(string msg) => Logger.Log(msg, nameof(LogColor.RigActiveSetting));
    }
}
