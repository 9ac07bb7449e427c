/*
 * Reports, for one clip's event data, the frame events crossed since the previous check, so each
 * event fires once per pass through the clip. TryGetToDoEvent uses a state's override event list
 * when its name hash matches, and otherwise the default list. It keeps events in the range
 * (LastCheckFrame, currentFrame] that are also at or after the ignore frame, then records
 * currentFrame as the new LastCheckFrame. A one-frame cooldown makes a second call in the same
 * frame return nothing. The out list is a shared cache cleared on every call, so callers must use
 * it before calling again.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace AnimationEventSystem
{
    internal class EventHandler
    {
        /// <summary>
        /// Starts at -1 so that an event on frame 0 still passes the strict "greater than
        /// LastCheckFrame" test on the first check.
        /// </summary>
        public float LastCheckFrame { get; private set; } = defaultFrame;

        const float defaultFrame = -1f;

        private bool isInCoolDown_ = false;
        private ActionEventData handleData_;

        /// <summary>
        /// Reused on every call and handed out as exeList, so the caller never owns a separate
        /// copy.
        /// </summary>
        private List<AnimationFrameEvent> toDoListCache_ = new List<AnimationFrameEvent>();

        public EventHandler(ActionEventData data)
        {
            handleData_ = data;
        }

        /// <summary>
        /// 前フレームから現在のフレームまでのイベントを返す
        /// フレームだけではアニメーションのループと区別できないので正規化⇒実数で比較
        /// </summary>
        public bool TryGetToDoEvent(float currentFrame, float ignoreEventBeforeFrame, int stateNameHash,
            out List<AnimationFrameEvent> exeList)
        {
            toDoListCache_.Clear();
            // During cooldown the list is empty and LastCheckFrame is not advanced, so the skipped
            // range is picked up by the next call that runs.
            if (isInCoolDown_)
            {
                exeList = toDoListCache_;
                return false;
            }

            isInCoolDown_ = true;
            UniTask.DelayFrame(1, PlayerLoopTiming.Update).ContinueWith(() => isInCoolDown_ = false);//プロジェクトの0.01秒で再生できるイベントが鬱陶しかったため


            // Example: last check 58, now 2 after a loop; resetting to -1 lets events on frames 0
            // to 2 fire again.
            if (currentFrame < LastCheckFrame)
            {
                //一週して後ろに戻ったらリセットしなきゃいけない
                ResetLastCheckRecord();
            }

            var eveList = handleData_.EventDataList;
            // The first override whose name hashes to stateNameHash wins; the caller passes
            // shortNameHash, so names are matched against short state names.
            foreach (var stateName in handleData_.GetOverrideDataStateNames())
            {
                if (Animator.StringToHash(stateName) == stateNameHash)
                {
                    handleData_.TryGetOverrideStateData(stateName, out ActionEventData.StateOverrideData data);
                    eveList = data.StateEvents;
                    break;
                }
            }


            foreach (var oneEve in eveList)
            {
                // Example: last 10, current 15, ignore 0; an event on frame 10 is excluded and one
                // on 15 is included.
                if (oneEve.Frame <= currentFrame &&
                    oneEve.Frame > LastCheckFrame &&
                    oneEve.Frame >= ignoreEventBeforeFrame
                   )
                {
                    //実行予定リストに追加していく
                    Logger.Log($"{handleData_.Clip.name} to do event {oneEve.Event.ToString()} frame : {oneEve.Frame}", "LayerAnimationEvent");
                    Logger.Log($"current frame :{currentFrame}, last check frame :{LastCheckFrame}", "LayerAnimationEvent");

                    toDoListCache_.Add(oneEve);
                }
            }

            exeList = toDoListCache_;
            // Advanced even when nothing matched, so the next call starts from here.
            LastCheckFrame = currentFrame;
            return exeList.Count > 0;
        }

        public void ResetLastCheckRecord() => LastCheckFrame = defaultFrame;

        private bool cdk() => isInCoolDown_ = false;
    }
}
