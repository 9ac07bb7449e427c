/*
 * Turns every listed collider on or off to match Enable and returns that flag as the result. When
 * AllHitBox is set, onAfterProcess also broadcasts the flag through OnSetAllHitBoxEnable. That
 * broadcast happens after the base after-process step, so subscribers outside this node learn the
 * new state.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class SetColliderEnable : NodePathPathProcess<SetColliderEnableInfo, SetColliderEnableResult>
    {
        public SetColliderEnable(SetColliderEnableInfo processInfo, ProcessInfoPack processInfoPack) : base(
            processInfo,
            processInfoPack)
        {
        }

        protected override UniTask<SetColliderEnableResult> process()
        {
            // Enable is copied even when TargetList is empty.
            var result = new SetColliderEnableResult()
            {
                Enable = processInfo_.Enable
            };

            foreach (Collider target in processInfo_.TargetList)
            {
                target.enabled = processInfo_.Enable;
            }

            return UniTask.FromResult(result);
        }

        protected override void onAfterProcess()
        {
            base.onAfterProcess();
            if (processInfo_.AllHitBox)
            {
                // Reads the result stored on the info object, not a local value from process.
                ProcessInfoPack.OnSetAllHitBoxEnable.Update(processInfo_.Result.Enable);
            }
        }
    }

    public class SetColliderEnableInfo : INodePathProcessInfo<SetColliderEnableResult>, INodeElementImplement<SetColliderEnable>
    {
        public List<Collider> TargetList = new();
        public bool Enable;
        public bool AllHitBox;

        /// <summary>
        /// The list is copied, but the Collider objects are shared.
        /// </summary>
        public override INodePathProcessInfo Clone() => new SetColliderEnableInfo()
        {
            NeedWait = NeedWait,
            Enable = Enable,
            AllHitBox = AllHitBox,
            TargetList = new(TargetList)
        };
    }

    public class SetColliderEnableResult : INodePathProcessResult
    {
        public bool Enable;
    }
}
