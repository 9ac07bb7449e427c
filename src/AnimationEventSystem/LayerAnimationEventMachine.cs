/*
 * A StateMachineBehaviour on an Animator layer that turns clip playback positions into
 * AnimationFrameEvents pushed to a shared Subject. Init must run before any state callback,
 * because it creates the animator info and the enter/exit handler. Each update refreshes the
 * current and next clip lists and converts each weighted clip's normalized time to a frame. It
 * then asks that clip's cached EventHandler for the events crossed and publishes them. Handlers
 * for clips that stopped playing are reset. State enter and exit are passed to
 * StateEnterExitDataHandler with the same publish callback.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace AnimationEventSystem
{
    public class LayerAnimationEventMachine : StateMachineBehaviour
    {
        private Subject<AnimationFrameEvent> animationFrameEventSubject_;

        /// <summary>
        /// One handler per clip, created on first use; cleared when Menu changes so handlers built
        /// from old data are not reused.
        /// </summary>
        private Dictionary<AnimationClip, EventHandler> eventOperatorDic_ = new Dictionary<AnimationClip, EventHandler>();

        [SerializeField]
        [NaughtyAttributes.Label("データのメニュー")]
        private ActionEventDataMenu dataMenu_;

        private CurrentAnimatorInfo animatorInfo_;

        private AnimatorTool.StateEnterExitDataHandler enterExitDataHandler_;

        /// <summary>
        /// The normalized time at which the state was entered. It is used to skip events earlier in
        /// the clip during the first pass.
        /// </summary>
        private float startNormalizeTime_;

        public ActionEventDataMenu Menu
        {
            get => dataMenu_;
            // Swapping the menu rebuilds play-mode data and the enter/exit handler, and drops
            // every cached per-clip handler.
            set
            {
                dataMenu_ = value;
                eventOperatorDic_.Clear();
                initDataMenu();
            }
        }

        /// <summary>
        /// Wraps getters for the current and next state's clips; Update must run before its lists
        /// are read, and AllClip is the plain concatenation of both lists.
        /// </summary>
        public class CurrentAnimatorInfo
        {
            private readonly AnimatorTool.EventClipInfoGetter currentClipInfoGetter_;
            private readonly AnimatorTool.EventClipInfoGetter nextClipInfoGetter_;

            public readonly List<AnimationClip> AllClip;

            public List<AnimatorClipInfo> CurrentClipInfos => currentClipInfoGetter_.ToDoEventClipList;
            public AnimatorStateInfo CurrentStateInfo => currentClipInfoGetter_.StateInfo;

            public List<AnimatorClipInfo> NextClipInfos => nextClipInfoGetter_.ToDoEventClipList;
            public AnimatorStateInfo NextStateInfo => nextClipInfoGetter_.StateInfo;

            private List<AnimatorClipInfo> executeInOtherLayerClips_ = new List<AnimatorClipInfo>();

            private List<LayerAnimationEventMachine> allMachineCache_;

            public CurrentAnimatorInfo(LayerAnimationEventMachine machineInstance)
            {
                AllClip = new List<AnimationClip>();

                currentClipInfoGetter_ = new AnimatorTool.CurrentEventClipInfoGetter(machineInstance);
                nextClipInfoGetter_ = new AnimatorTool.NextEventClipInfoGetter(machineInstance);
            }

            public void Update(Animator animator, int layerIndex)
            {
                currentClipInfoGetter_.Update(animator, layerIndex);
                nextClipInfoGetter_.Update(animator, layerIndex);

                AllClip.Clear();
                addAllClip(CurrentClipInfos);
                addAllClip(NextClipInfos);
            }

            private void addAllClip(List<AnimatorClipInfo> clipInfos)
            {
                for (var i = 0; i < clipInfos.Count; i++)
                {
                    AllClip.Add(clipInfos[i].clip);
                }
            }
        }

        /// <summary>
        /// Must be called before the first OnStateEnter or OnStateUpdate, which both use
        /// animatorInfo_ and the subject.
        /// </summary>
        public void Init(Subject<AnimationFrameEvent> subject)
        {
            animatorInfo_ = new CurrentAnimatorInfo(this);
            animationFrameEventSubject_ = subject;
            initDataMenu();
        }

        private void initDataMenu()
        {
            dataMenu_.SetUpPlayModeData();
            enterExitDataHandler_ = new AnimatorTool.StateEnterExitDataHandler(dataMenu_);
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            startNormalizeTime_ = getNormalizeTime(stateInfo);

            AnimatorTransitionInfo tempTransInfo = animator.GetAnimatorTransitionInfo(layerIndex);

            animatorInfo_.Update(animator, layerIndex);

            // Passes the transition duration read on entry and the freshly updated clip info, so
            // enter events can be published at once.
            enterExitDataHandler_.OnStateEnter(stateInfo.fullPathHash, tempTransInfo.duration, animatorInfo_,
                publishAnimationFrameEvent);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            enterExitDataHandler_.OnStateExit(stateInfo.fullPathHash, publishAnimationFrameEvent);
        }

        /// <summary>
        /// Example: a looping state at 2.3 gives 0.3; a non-looping state at 1.4 is clamped to 1.
        /// </summary>
        private float getNormalizeTime(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.loop == true)
            {
                return stateInfo.normalizedTime % 1f;
            }
            else
            {
                return Mathf.Clamp(stateInfo.normalizedTime, 0f, 1f);
            }
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // With zero layer weight no handler is checked, so their LastCheckFrame values stay
            // where they were.
            if (animator.GetLayerWeight(layerIndex) == 0) return;
            //アニメーションの各フレームを取得できるタイミング
            if (animationFrameEventSubject_ == null)
            {
                log(animator.gameObject.name + " subject is null");
                return;
            }

            animatorInfo_.Update(animator, layerIndex);

            checkClipListEvent(animatorInfo_.CurrentClipInfos, animatorInfo_.CurrentStateInfo);

            // The next state is also checked, so events in a clip being blended into during a
            // transition are not missed.
            checkClipListEvent(animatorInfo_.NextClipInfos, animatorInfo_.NextStateInfo);

            checkNotExecutingAnimationClip();
        }

        private void checkClipListEvent(List<AnimatorClipInfo> clips, AnimatorStateInfo stateInfo)
        {
            foreach (var oneClip in clips)
            {
                //影響が小さいときは除外
                if (oneClip.weight < 0.01) continue;
                checkClipEvent(oneClip.clip, stateInfo);
            }
        }

        private void checkClipEvent(AnimationClip clip, AnimatorStateInfo stateInfo)
        {
            if (tryGetEventHandler(clip, out EventHandler eveOperator))
            {
                float normalizedTime = getNormalizeTime(stateInfo);
                float ignoreFrame = 0f;
                // Only during the first pass (normalizedTime below 1) are events before the entry
                // point ignored. Example: a 2 s clip at 30 fps entered at 0.5 skips frames below
                // 30.
                if (stateInfo.normalizedTime < 1f)
                {
                    ignoreFrame = clip.length * clip.frameRate * startNormalizeTime_;
                }

                // Example: 2 s × 30 fps × 0.25 gives frame 15.
                float currentFrame = clip.length * clip.frameRate * normalizedTime;

                if (eveOperator.TryGetToDoEvent(currentFrame, ignoreFrame, stateInfo.shortNameHash,
                        out List<AnimationFrameEvent> exeList))
                {
                    foreach (var oneEve in exeList)
                    {
                        publishAnimationFrameEvent(oneEve);
                    }
                }
            }
        }

        private void publishAnimationFrameEvent(AnimationFrameEvent eve)
        {
            // Stamps the event with this behaviour's instance ID, changing the object that was
            // passed in before it is sent.
            eve.Option.StateHashCode = GetInstanceID();
            animationFrameEventSubject_.OnNext(eve);
        }

        private bool tryGetEventHandler(AnimationClip clip, out EventHandler eveOperator)
        {
            if (eventOperatorDic_.TryGetValue(clip, out eveOperator))
            {
                return true;
            }
            else
            {
                // Clips with no event data are not cached, so the menu is queried again on each
                // update for them.
                if (dataMenu_.PlayModeTryGetEventData(clip, out var data))
                {
                    eveOperator = new EventHandler(data);
                    eventOperatorDic_.Add(clip, eveOperator);
                    return true;
                }

                return false;
            }
        }

        private void checkNotExecutingAnimationClip()
        {
            //実行中じゃないクリップの記録をリセットする
            foreach (var pair in eventOperatorDic_)
            {
                // Resetting to -1 means a clip that plays again starts its events from its
                // beginning.
                if (animatorInfo_.AllClip.Contains(pair.Key) == false)
                {
                    pair.Value.ResetLastCheckRecord();
                }
            }
        }

        private void log(string msg)
        {
            Logger.Log(msg, "LayerAnimationEvent");
        }
    }
}
