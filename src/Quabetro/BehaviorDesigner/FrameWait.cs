/*
 * Waits a number of frames, returning Running until a frame timer keyed by the class name expires
 * and then Success. The count is waitFrame, or a random value from the range when both random
 * bounds are non-zero.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("Wait a specified amount of Frame. "
                     + "The task will return running until the task is done waiting. "
                     + "It will return success after the wait time has elapsed.")]
    [TaskIcon("{SkinColor}WaitIcon.png")]

    public class FrameWait : ActionBase
    {
        [Tooltip("The amount of frame to wait")]
        public int waitFrame = 1;

        [Tooltip("The minimum wait time if random wait is enabled")]
        public int randomWaitMin = 0;

        [Tooltip("The maximum wait time if random wait is enabled")]
        public int randomWaitMax = 0;

        private Timer<string> timer_ = new();

        public override void OnStart()
        {
            // If either bound is zero the random range is ignored.
            if (randomWaitMin == 0 || randomWaitMax == 0)
            {
                timer_.SetFrame(nameof(FrameWait), waitFrame);
            }
            else
            {
                // Integer Random.Range excludes the max: min 3 and max 6 give 3, 4 or 5 frames.
                var randomFrame = Random.Range(randomWaitMin, randomWaitMax);
                timer_.SetFrame(nameof(FrameWait), randomFrame);
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (timer_.IsEndFrame(nameof(FrameWait)))
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }
        }
    }
}
