/*
 * Plays a named state on a configured Animator and reports the outcome. The result always carries
 * PlayStateName, and Success turns true only after the PlayAsync await finishes.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class PlayAnimation : NodePathPathProcess<PlayAnimationInfo, PlayAnimationResult>
    {
        public PlayAnimation( PlayAnimationInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override async UniTask<PlayAnimationResult> process()
        {
            PlayAnimationResult result = new PlayAnimationResult()
            {
                PlayStateName = processInfo_.PlayStateName
            };

            // Unity's overloaded null check also treats a destroyed Animator as null. In that case
            // the result returns with Success false and nothing plays.
            if (processInfo_.TargetAnimator == null)
            {
                return result;
            }

            await processInfo_.TargetAnimator.PlayAsync(processInfo_.PlayStateName);
            result.Success = true;
            return result;
        }
    }

    public class PlayAnimationInfo : INodePathProcessInfo<PlayAnimationResult>, INodeElementImplement<PlayAnimation>
    {
        public Animator TargetAnimator;
        public string PlayStateName;

        /// <summary>
        /// The clone shares the same Animator reference with the original.
        /// </summary>
        public override INodePathProcessInfo Clone() => new PlayAnimationInfo()
        {
            NeedWait = NeedWait,
            TargetAnimator = TargetAnimator,
            PlayStateName = PlayStateName,
        };
    }

    public class PlayAnimationResult : INodePathProcessResult
    {
        public string PlayStateName;
        /// <summary>
        /// Stays false when no Animator was set.
        /// </summary>
        public bool Success;
    }
}
