/*
 * Base class for the concrete processes. Execute sets Phase to Executing, awaits the subclass's
 * process, sets Phase to End, stores the result in the info's Result and then calls
 * onAfterProcess. Because of that order, overrides can read Result. If process throws, Phase stays
 * at Executing and neither step that follows runs.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public abstract class NodePathPathProcess<T,R> : INodePathProcess where T:INodePathProcessInfo<R> where R:INodePathProcessResult
    {
        public INodePathProcess.ProcessPhase Phase { get; private set; } = INodePathProcess.ProcessPhase.Wait;
        protected T processInfo_;
        protected ProcessInfoPack ProcessInfoPack;
        
        /// <summary>
        /// NodePath reads this flag to decide whether to await Execute.
        /// </summary>
        public bool NeedWait
        {
            get { return processInfo_.NeedWait; }
        }

        protected abstract UniTask<R> process();
        
        public NodePathPathProcess(T processInfo, ProcessInfoPack processInfoPack)
        {
            processInfo_ = processInfo;
            ProcessInfoPack = processInfoPack;
        }

        public async UniTask Execute()
        {
            Phase = INodePathProcess.ProcessPhase.Executing;
            var result = await process();
            Phase = INodePathProcess.ProcessPhase.End;
            processInfo_.Result = result;
            onAfterProcess();
        }

        protected virtual void onAfterProcess()
        {
            
        }

        /// <summary>
        /// The id comes from the info, which ties the process to the same id the info reports.
        /// </summary>
        public int GetId()=>processInfo_.GetId();
    }
}
