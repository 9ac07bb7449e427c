/*
 * Fires the enter and exit events from ActionEventData for an animator state. On enter it records
 * the clips that were used, keyed by state path hash, so the exit step fires events for the clips
 * present at entry. Lookups go through PlayModeTryGetEventData, so the menu's SetUpPlayModeData
 * must already have run.
 */
using System.Collections.Generic;
using AnimationEventSystem;
using UnityEngine;

namespace AnimatorTool
{
    public class StateEnterExitDataHandler
    {
        private ActionEventDataMenu dataMenu_;
        private Dictionary<int, List<AnimatorClipInfo>> stateEventInfosMap_ = new Dictionary<int, List<AnimatorClipInfo>>();

        public StateEnterExitDataHandler(ActionEventDataMenu dataMenu)
        {
            dataMenu_ = dataMenu;
        }

        public void OnStateEnter(int statePathHash, float transitionDuration,
            LayerAnimationEventMachine.CurrentAnimatorInfo currentAnimatorInfo,
            System.Action<AnimationFrameEvent> executeEvent)
        {
            // With a duration such as 0.25, the entered state is still the next one during the
            // blend. With 0, it is already current.
            var currentList = (transitionDuration > 0.0f)
                ? currentAnimatorInfo.NextClipInfos
                : currentAnimatorInfo.CurrentClipInfos;
            // Copying protects the snapshot from later changes to the source list. Entering the
            // same hash again before exit overwrites it.
            stateEventInfosMap_[statePathHash] = new List<AnimatorClipInfo>(currentList);
            executeInfos(ActionEventData.CallDataTiming.Enter, currentList, executeEvent);
        }

        private void executeInfos(ActionEventData.CallDataTiming timing, List<AnimatorClipInfo> clipInfos,
            System.Action<AnimationFrameEvent> executeEvent)
        {
            if (clipInfos.Valid() == false) return;

            foreach (var info in clipInfos)
            {
                if (dataMenu_.PlayModeTryGetEventData(info.clip, out var data) == false) continue;

                var eventData = data.GetTimingData(timing);
                foreach (var frameData in eventData.EventDataList)
                {
                    // A clip weighted under 0.01, such as 0.005, fires none of its events.
                    if (info.weight < 0.01f) continue; //ウェイト低かったら実行しない
                    executeEvent.Invoke(frameData);
                }
            }
        }

        public void OnStateExit(int statePathHash, System.Action<AnimationFrameEvent> executeEvent)
        {
            // An exit with no recorded enter fires nothing.
            if (stateEventInfosMap_.TryGetValue(statePathHash, out var infoList) == false) return;

            executeInfos(ActionEventData.CallDataTiming.Exit, infoList, executeEvent);
            stateEventInfosMap_.Remove(statePathHash);
        }
    }
}
