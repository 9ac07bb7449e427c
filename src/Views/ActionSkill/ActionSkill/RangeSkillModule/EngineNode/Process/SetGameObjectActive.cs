/*
 * Sets every listed GameObject active or inactive through SetActiveEx and completes synchronously,
 * returning the affected objects in the result.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class SetGameObjectActive : NodePathPathProcess<SetGameObjectActiveInfo, SetGameObjectActiveResult>
    {
        public SetGameObjectActive( SetGameObjectActiveInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override UniTask<SetGameObjectActiveResult> process()
        {
            // Target must be non-null here, since foreach over a null list throws. An empty list
            // does nothing.
            foreach (var t in processInfo_.Target)
            {
                t.SetActiveEx(processInfo_.Active);
            }

            // A copy, so later edits to the info's list do not change what the result reports.
            return UniTask.FromResult(new SetGameObjectActiveResult()
            {
                Target = new List<GameObject>(processInfo_.Target)
            });
        }
    }

    public class SetGameObjectActiveInfo : INodePathProcessInfo<SetGameObjectActiveResult>, INodeElementImplement<SetGameObjectActive>
    {
        public bool Active;
        public List<GameObject> Target;
        /// <summary>
        /// Clone also copies the list and likewise throws if Target is null.
        /// </summary>
        public override INodePathProcessInfo Clone() => new SetGameObjectActiveInfo()
        {
            NeedWait = NeedWait,
            Active = Active,
            Target = new List<GameObject>(Target)
        };
    }

    public class SetGameObjectActiveResult : INodePathProcessResult
    {
        public List<GameObject> Target;
    }
}
