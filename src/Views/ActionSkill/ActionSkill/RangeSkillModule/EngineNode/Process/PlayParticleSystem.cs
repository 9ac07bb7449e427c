/*
 * Plays each listed particle system, then keeps the process open for the longest main duration
 * found among those systems and their children. The wait is cancelled if the skill object is
 * destroyed. Success is true once any system has been played.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class PlayParticleSystem : NodePathPathProcess<PlayParticleSystemInfo, PlayParticleSystemResult>
    {
        public PlayParticleSystem(PlayParticleSystemInfo processInfo, ProcessInfoPack processInfoPack) : base(
            processInfo, processInfoPack)
        {
        }

        protected override async UniTask<PlayParticleSystemResult> process()
        {
            PlayParticleSystemResult result = new PlayParticleSystemResult();
            // WithoutChild is stored inverted; Play takes the positive flag, so false here plays
            // only the system itself.
            bool withChild = !processInfo_.WithoutChild;
            float waitTime = 0;
            foreach (ParticleSystem particleSystem in processInfo_.TargetList)
            {
                particleSystem.Play(withChild);
                // Keeps the maximum across targets: durations 1.5 and 2 give a 2 second wait,
                // passed as 2000 ms. An empty list leaves the wait at 0 and Success false.
                waitTime = Mathf.Max(getWaitTime(particleSystem), waitTime);
                result.Success = true;
            }

            //終了を待つと自動破棄されてしまうためのWait
            await UniTask.Delay(
                (int) (waitTime * 1000),
                false,
                PlayerLoopTiming.Update,
                ProcessInfoPack.SkillObject.GetCancellationTokenOnDestroy()
            );

            return result;

            float getWaitTime(ParticleSystem target)
            {
                float longTime = target.main.duration;
                // GetComponentsInChildren also returns the target's own component, and children
                // are scanned even when WithoutChild is set.
                foreach (ParticleSystem childParticleSystem in target.transform.GetComponentsInChildren<ParticleSystem>())
                {
                    longTime = Mathf.Max(childParticleSystem.main.duration, longTime);
                }
                return longTime;
            }
        }
    }

    public class PlayParticleSystemInfo : INodePathProcessInfo<PlayParticleSystemResult>, INodeElementImplement<PlayParticleSystem>
    {
        public List<ParticleSystem> TargetList;
        public bool WithoutChild;

        /// <summary>
        /// The clone refers to the same TargetList instance, so list edits show in both.
        /// </summary>
        public override INodePathProcessInfo Clone() => new PlayParticleSystemInfo()
        {
            NeedWait = NeedWait,
            TargetList = TargetList,
            WithoutChild = WithoutChild
        };
    }

    public class PlayParticleSystemResult : INodePathProcessResult
    {
        public bool Success;
    }
}
