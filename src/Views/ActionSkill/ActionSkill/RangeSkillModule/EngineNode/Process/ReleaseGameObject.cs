/*
 * Passes every listed GameObject to Toybox.Release in list order and finishes synchronously.
 * Success reports whether the list had any entries.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class ReleaseGameObject : NodePathPathProcess<ReleaseGameObjectInfo, ReleaseGameObjectResult>
    {
        public ReleaseGameObject(ReleaseGameObjectInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo,
            processInfoPack)
        {
        }

        protected override UniTask<ReleaseGameObjectResult> process()
        {
            var result = new ReleaseGameObjectResult();
            // An empty list skips the loop and leaves Success false. A null entry is passed to
            // Release as is.
            if (processInfo_.Target.Count > 0)
            {
                foreach (GameObject target in processInfo_.Target)
                {
                    Toybox.Release(target);
                }

                result.Success = true;
            }

            return UniTask.FromResult(result);
        }
    }

    public class ReleaseGameObjectInfo : INodePathProcessInfo<ReleaseGameObjectResult>, INodeElementImplement<ReleaseGameObject>
    {
        public List<GameObject> Target = new();

        /// <summary>
        /// Clone copies the list, so adding or removing targets on one instance does not change the
        /// other; the GameObjects themselves are shared.
        /// </summary>
        public override INodePathProcessInfo Clone() => new ReleaseGameObjectInfo()
        {
            NeedWait = NeedWait,
            Target = new List<GameObject>(Target)
        };
    }

    public class ReleaseGameObjectResult : INodePathProcessResult
    {
        public bool Success;
    }
}
