/*
 * Turns an Animator state's playback into one-shot frame events. Entering the state clears a fired
 * flag for each entry in FrameEvents. Each update converts normalized time to a frame index and
 * pushes every unfired event whose Frame has been reached into the subject passed to Init. Without
 * Init, updates only build the flags.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class ActionEventStateMachineBehaviour : StateMachineBehaviour
{
    public List<AnimationFrameEvent> FrameEvents;

    private Dictionary<AnimationFrameEvent, bool> frameEventTriggered_;
    private int totalFrame_;

    private Subject<AnimationFrameEvent> animationFrameEventSubject_;
    private bool isDicSet_ = false;
    public void Init(Subject<AnimationFrameEvent> subject) => animationFrameEventSubject_ = subject;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Truncated frame count of one pass of the state, e.g. length 1.5 s with GameSetting.Frame
        // 60 gives 90.
        totalFrame_ = (int)(stateInfo.length * GameSetting.Frame);
        frameEventTriggered_ = FrameEvents.ToDictionary(x => x, _ => false);
        isDicSet_ = true;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Rebuilds the flags when an update arrives with no OnStateEnter since the last exit.
        if (!isDicSet_)
        {
            frameEventTriggered_ = FrameEvents.ToDictionary(x => x, _ => false);
            isDicSet_ = true;
        }

        if (animationFrameEventSubject_ != null)
        {
            // Example: normalizedTime 0.5 of 90 frames is frame 45. Flags reset only on entry, so
            // a looping state (normalizedTime above 1) does not refire events.
            var currentFrame = (int)(stateInfo.normalizedTime * totalFrame_);

            foreach (var frameEvent in FrameEvents)
            {
                if (frameEventTriggered_[frameEvent] || currentFrame < frameEvent.Frame)
                {
                    continue;
                }

                frameEventTriggered_[frameEvent] = true;
                animationFrameEventSubject_.OnNext(frameEvent);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        isDicSet_ = false;
    }
}
