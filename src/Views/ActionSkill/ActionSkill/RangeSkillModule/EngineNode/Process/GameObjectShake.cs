/*
 * Shakes or stops shaking a list of targets using DOTween. With IsStop set, it kills each target
 * transform's tweens with complete set to true and returns at once. Otherwise it starts a
 * DOShakePosition on every target together, using the Duration, Strength and Vibrato values. When
 * IsLoop is false, it awaits every target until OnComplete fires. When IsLoop is true, it sets
 * loops from LoopCountValue with LoopType and returns without waiting. LoopCountValue always reads
 * the private value fixed at -1, which DOTween treats as looping forever.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TNRD;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty;
using System;
using System.Linq;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class GameObjectShake:NodePathPathProcess<GameObjectShakeInfo,GameObjectShakeResult>
    {
        public GameObjectShake(GameObjectShakeInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override async UniTask<GameObjectShakeResult> process()
        {
            if (processInfo_.IsStop)
            {
                foreach (var target in processInfo_.Target)
                {
                    stopTarget(target.transform);
                }
            }
            else
            {
                // Every shake starts when WhenAll enumerates this sequence, so the targets move
                // together.
                var shakeTaskList=processInfo_.Target.Select(t => {return shakeTarget(t.transform);});
                await UniTask.WhenAll(shakeTaskList);
            }
            
            return new GameObjectShakeResult();
        }
        
        private void stopTarget(Transform target)
        {
            // With complete set to true, each tween on this transform jumps to its end before it
            // is killed.
            target.DOKill(true);
        }

        private async UniTask shakeTarget(Transform target)
        {
            var isShaking=true;
            // The outer Value unwraps the serialized interface; the inner Value reads the number.
            var shake = target.DOShakePosition(processInfo_.Duration.Value.Value, 
                processInfo_.Strength.Value.Value,
                processInfo_.Vibrato.Value.Value)
                .OnComplete(() => { isShaking = false; }).SetAutoKill();
            
            if (processInfo_.IsLoop)
            {
                // The loop count is -1, so a looping shake runs until stopped, for example by a
                // later process whose IsStop is set.
                shake.SetLoops(processInfo_.LoopCountValue.Value, processInfo_.LoopType);
            }

            if (!processInfo_.IsLoop)
            {
                // A looping shake never reaches completion, so waiting is limited to the
                // non-looping case, where the OnComplete flag ends the poll.
                await UniTask.WaitWhile(() => isShaking);
            }
        }
    }
    
    [Serializable]
    public class GameObjectShakeInfo:INodePathProcessInfo<GameObjectShakeResult>,INodeElementImplement<GameObjectShake>
    {
        [SerializeField]
        public List<GameObject> Target = new List<GameObject>();

        public bool IsStop;
        
        public SerializableInterface<IRangeSkillEngineFloat> Duration= new SerializableInterface<IRangeSkillEngineFloat>
        {
            Value = new FixedFloat(1)
        };
        
        public SerializableInterface<IRangeSkillEngineFloat> Strength= new SerializableInterface<IRangeSkillEngineFloat>
        {
            Value = new FixedFloat(1)
        };
        
        public SerializableInterface<IRangeSkillEngineInt> Vibrato= new SerializableInterface<IRangeSkillEngineInt>
        {
            Value = new FixedInt(1)
        };

        public bool IsLoop;
        public LoopType LoopType;

        /// <summary>
        /// This value is private and is never assigned apart from its initializer, so every
        /// instance, clones included, loops with -1.
        /// </summary>
        private SerializableInterface<IRangeSkillEngineInt> loopInfinite_=new SerializableInterface<IRangeSkillEngineInt>
        {
            Value = new FixedInt(-1)
        };
        public IRangeSkillEngineInt LoopCountValue
        {
            get
            {
                return loopInfinite_.Value;
            }
        }

        /// <summary>
        /// LoopCountValue comes from each instance's own initializer, so it is not passed to the
        /// clone.
        /// </summary>
        public override INodePathProcessInfo Clone()
        {
            // The Target list is copied, but the float and int values are shared with the
            // original.
            return new GameObjectShakeInfo
            {
                NeedWait = NeedWait,
                IsStop=IsStop,
                Target = Target.ToList(),
                Duration = new SerializableInterface<IRangeSkillEngineFloat>
                {
                    Value = Duration.Value
                },
                Strength = new SerializableInterface<IRangeSkillEngineFloat>
                {
                    Value = Strength.Value
                },
                Vibrato = new SerializableInterface<IRangeSkillEngineInt>
                {
                    Value = Vibrato.Value
                },
                IsLoop = IsLoop,
                LoopType = LoopType
            };
        }
        
    }
    public class GameObjectShakeResult : INodePathProcessResult
    {
        
    }
}
