/*
 * A ScriptableObject asset that holds the animation events for one clip. It keeps a frame-keyed
 * event list, event lists fired on state enter and on state exit, and per-state override lists
 * keyed by a state name. The property getters replace null serialized fields with empty lists or
 * objects, so callers never get null from them, even for assets saved before a field existed.
 * Every state-name method goes through existStateData and TryGetOverrideStateData. A state must be
 * registered with TryAddStateOverrideData before events can be added under it; otherwise the add
 * only logs an error.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimationEventSystem
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ActionEventData", menuName = "アニメーションイベントデータ/アニメーションイベントデータ新規作成")]
    public class ActionEventData : ScriptableObject
    {
        
        
        /// <summary>
        /// SerializeReference lets each element keep its concrete runtime type when the asset is
        /// saved.
        /// </summary>
        [SerializeReference] private List<AnimationFrameEvent> eventDataList_;
        [SerializeField] private AnimationClip clip_;
        [SerializeReference] private WithoutFrameData onEnterData_;
        [SerializeReference] private WithoutFrameData onExitData_;
        [SerializeReference] private List<StateOverrideData> stateOverrideDataList_;


        /// <summary>
        /// The setter may store null again; the next get replaces it with a fresh empty list.
        /// </summary>
        public List<AnimationFrameEvent> EventDataList
        {
            get
            {
                if (eventDataList_ == null)
                {
                    eventDataList_ = new List<AnimationFrameEvent>();
                }

                return eventDataList_;
            }
            set => eventDataList_ = value;
        }

        public AnimationClip Clip
        {
            get => clip_;
            set => clip_ = value;
        }

        /// <summary>
        /// There is no setter; the instance is created on first read and then reused, so callers
        /// can change its EventDataList in place.
        /// </summary>
        public WithoutFrameData OnEnterData
        {
            get
            {
                if (onEnterData_ == null)
                {
                    onEnterData_ = new WithoutFrameData();
                }
                return onEnterData_;
            }
        }

        public WithoutFrameData OnExitData
        {
            get
            {
                if (onExitData_ == null)
                {
                    onExitData_ = new WithoutFrameData();
                }
                return onExitData_;
            }
        }

        public List<StateOverrideData> StateOverrideDataList
        {
            get
            {
                if (stateOverrideDataList_ == null)
                {
                    stateOverrideDataList_ = new List<StateOverrideData>();
                }
                return stateOverrideDataList_;
            }
            set => stateOverrideDataList_ = value;
        }

        /// <summary>
        /// Appends at the end without sorting by frame or checking for duplicates, so the same
        /// instance can be added twice.
        /// </summary>
        public void AddEventData(AnimationFrameEvent data)
        {
            if (EventDataList == null)
            {
                EventDataList = new List<AnimationFrameEvent>();
            }

            EventDataList.Add(data);
        }

        /// <summary>
        /// If the state is not registered, the event is dropped after the error log. For example,
        /// AddEventData("Attack", e) before TryAddStateOverrideData("Attack") adds nothing.
        /// </summary>
        public void AddEventData(string state, AnimationFrameEvent data)
        {
            if (TryGetOverrideStateData(state, out var stateData) == false)
            {
                Debug.LogError("state :" + state + " data がないです");
                return;
            };
            
            stateData.StateEvents.Add(data);
        }
        
        public void AddEmptyData()
        {
            var emptyData = new AnimationFrameEvent();
            AddEventData(emptyData);
        }
        
        public void AddEmptyData(string state)
        {
            var emptyData = new AnimationFrameEvent();
            AddEventData(state,emptyData);
        }

        /// <summary>
        /// The frame is stored as given and is not checked against the clip's length.
        /// </summary>
        public void AddDataAtFrame(int frame)
        {
            var data = new AnimationFrameEvent();
            data.Frame = frame;
            AddEventData(data);
        }
        
        public void AddDataAtFrame(string state,int frame)
        {
            var data = new AnimationFrameEvent();
            data.Frame = frame;
            AddEventData(state,data);
        }

        /// <summary>
        /// List.Remove deletes only the first matching entry and does nothing if the entry is
        /// absent.
        /// </summary>
        public void RemoveData(AnimationFrameEvent removeTarget)
        {
            if (EventDataList == null)
            {
                return;
            }

            EventDataList.Remove(removeTarget);
        }

        public void RemoveData(string state, AnimationFrameEvent removeTarget)
        {
            if (TryGetOverrideStateData(state, out var stateData) == false)
            {
                Debug.LogWarning("state: " + state + " が存在していない");
                return;
            };
            
            stateData.StateEvents.Remove(removeTarget);
        }

        /// <summary>
        /// Removes the state's whole override entry, including its StateEvents.
        /// </summary>
        public void RemoveStateOverrideData(string state)
        {
            if (TryGetOverrideStateData(state, out var stateOverrideData) == false)
            {
                Debug.LogWarning("state: " + state + " が存在していない");
                return;
            };
            
            StateOverrideDataList .Remove(stateOverrideData);
        }

        /// <summary>
        /// Refusing a name that already exists keeps state names unique, so the FirstOrDefault
        /// lookup always finds the single entry for a name.
        /// </summary>
        public bool TryAddStateOverrideData(string state)
        {
            if (existStateData(state))
            {
                Debug.LogWarning("state: " + state + " が存在している");
                return false;
            }
            
            StateOverrideDataList.Add(new StateOverrideData(){StateName = state});
            return true;
        }

        /// <summary>
        /// string.Equals compares ordinally and is case-sensitive, so "Idle" and "idle" count as
        /// different states.
        /// </summary>
        private bool existStateData(string state)
        {
            return StateOverrideDataList.Any(d => d.StateName.Equals(state));
        }
        

        /// <summary>
        /// The list is scanned twice, once by Any and once by FirstOrDefault. On false, the out
        /// value is null.
        /// </summary>
        public bool TryGetOverrideStateData(string state,out StateOverrideData stateOverrideData)
        {
            stateOverrideData = null;
            
            if (existStateData(state))
            {
                stateOverrideData = StateOverrideDataList.FirstOrDefault(d => d.StateName.Equals(state));
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The names come back in list order, the order in which states were added.
        /// </summary>
        public List<string> GetOverrideDataStateNames()
        {
            return StateOverrideDataList.Select(d => d.StateName).ToList();
        }

        /// <summary>
        /// Any value other than Enter or Exit, such as (CallDataTiming)2 cast from an int, throws a
        /// UnityException.
        /// </summary>
        public WithoutFrameData GetTimingData(CallDataTiming timing)
        {
            switch (timing)
            {
                case CallDataTiming.Enter:
                    return OnEnterData;
                case CallDataTiming.Exit:
                    return OnExitData;
                default:
                    throw new UnityException($"Animation Event Timing データ取得エラー:{timing}");
            }
        }

        /// <summary>
        /// StateEvents is set inline, so a newly created entry can take events at once.
        /// </summary>
        [System.Serializable]
        public class StateOverrideData
        {
            public string StateName;
            public List<AnimationFrameEvent> StateEvents = new List<AnimationFrameEvent>();
        }
        
        [System.Serializable]
        public class WithoutFrameData
        {
            public List<AnimationFrameEvent> EventDataList = new List<AnimationFrameEvent>();
        }
        
        public enum CallDataTiming
        {
          Enter, Exit  
        }
    }
}
