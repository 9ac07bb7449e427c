/*
 * Fades every target GameObject at the same time, choosing alpha or scale by the runtime type of
 * FadeInfo. An alpha fade hands off to the target's MaterialPainter, and targets without one are
 * skipped. A scale fade interpolates localScale once per frame from its starting value toward
 * GoalScale over Second seconds, then releases the target through Toybox. Any other FadeInfo type
 * does no work.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using TNRD;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    [Serializable]
    public class AlphaFadeInfo : IFadeTypeInfo
    {
        public float GoalAlpha;
    }
    
    [Serializable]
    public class ScaleFadeInfo:IFadeTypeInfo
    {
        public Vector3 GoalScale;
    }
    
    public class GameObjectFade:NodePathPathProcess<GameObjectFadeInfo,GameObjectFadeResult>
    {
        public GameObjectFade(GameObjectFadeInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override async UniTask<GameObjectFadeResult> process()
        {
            var result = new GameObjectFadeResult();

            var fadeInfo = processInfo_.FadeInfo.Value;
            switch (fadeInfo)
            {
                case AlphaFadeInfo alphaFadeInfo:
                {
                    // Select is lazy; WhenAll enumerates it, which starts one fade per target. An
                    // empty Target list completes at once.
                    IEnumerable<UniTask> tasks=processInfo_.Target.Select(t=>alphaFade(t,processInfo_.Second,alphaFadeInfo.GoalAlpha));
                    await UniTask.WhenAll(tasks);
                }
                    break;
                case ScaleFadeInfo scaleFadeInfo:
                {
                    IEnumerable<UniTask> tasks=processInfo_.Target.Select(t=>scaleFade(t,processInfo_.Second,scaleFadeInfo.GoalScale));
                    await UniTask.WhenAll(tasks);
                }
                    break;
            }
            
            return result;
        }

        private async UniTask alphaFade(GameObject target,float fadeTime,float goalAlpha)
        {
            if (!target.TryGetComponent(out MaterialPainter painter))
            {
                return;
            }

            await painter.Fade(goalAlpha,fadeTime);
        }
        
        private async UniTask scaleFade(GameObject target,float fadeTime,Vector3 goalScale)
        {
            // For example, with fadeTime 2 started at Time.time 10, goalTime is 12, and at time 11
            // the rate is 1 - (12-11)/2 = 0.5. A fadeTime of 0 or less skips the loop, so no
            // division happens.
            var goalTime = Time.time + fadeTime;
            var oriScale = target.transform.localScale;
            while (Time.time < goalTime)
            {
                var currentRate = 1-(goalTime-Time.time)/ fadeTime;
                var scale = Vector3.Lerp(oriScale, goalScale, currentRate);
                target.transform.localScale = scale;
                // The wait uses the skill object's destroy token, so destroying the skill object
                // stops the loop.
                await UniTask.WaitForEndOfFrame(ProcessInfoPack.SkillObject.GetCancellationTokenOnDestroy());
            }
            // Only the scale path releases its target.
            Toybox.Release(target);
        }
    }
    
    public class GameObjectFadeInfo:INodePathProcessInfo<GameObjectFadeResult>,INodeElementImplement<GameObjectFade>
    {
        public List<GameObject> Target=new List<GameObject>();
    
        public float Second;
        public SerializableInterface<IFadeTypeInfo> FadeInfo = new SerializableInterface<IFadeTypeInfo>();
        
        /// <summary>
        /// FadeInfo gets a new wrapper around the same IFadeTypeInfo instance.
        /// </summary>
        public override INodePathProcessInfo Clone()
        {
            // Target is shared with the original, not copied.
            return new GameObjectFadeInfo
            {
                NeedWait = NeedWait,
                Target = Target,
                FadeInfo = new SerializableInterface<IFadeTypeInfo>
                {
                    Value = FadeInfo.Value
                },
                Second=Second
            };
        }
    }
    public class GameObjectFadeResult : INodePathProcessResult
    {

    }
}
