/*
 * Base for one wait-until-pass condition on a node path. The constructor stores the info and the
 * observable, then calls setUpConditionUpdate, so subclasses subscribe at construction, before any
 * wait. WaitConditionCheckEnd moves Phase from Ready to Wait, then to Pass or Cancled.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public abstract class NodePathCondition<T>:ICondition where T:IConditionInfo
    {
        public ConditionPhase Phase { get; private set;} = ConditionPhase.Ready;

        public bool IsEndCheck => Phase is (ConditionPhase.Pass or ConditionPhase.Cancled);
        protected T conditionInfo_;
        protected ConditionUpdateObservable updateObservable_;
        
        public NodePathCondition(T conditionInfo,ConditionUpdateObservable updateObservable)
        {
            conditionInfo_ = conditionInfo;
            updateObservable_ = updateObservable;
            // This virtual call runs from the base constructor, so when a subclass override
            // executes, the subclass constructor body has not run yet, though its field
            // initializers have.
            setUpConditionUpdate();
        }

        /// <summary>
        /// Resolves to true once waitSuccess completes and to false if the token cancels first;
        /// cancellation becomes a result rather than an exception.
        /// </summary>
        public async UniTask<bool> WaitConditionCheckEnd(CancellationToken cancel)
        {
            // phase Change
            Phase = ConditionPhase.Wait;
            // wait
            var isCancelled = await waitSuccess(cancel).SuppressCancellationThrow();
            // phase change
            Phase = isCancelled ? ConditionPhase.Cancled : ConditionPhase.Pass;
            
            // isCancelled is true on cancellation, so this inverts it into "passed".
            return !isCancelled;
        }

        /// <summary>
        /// 成功条件 に達したか調べる
        /// </summary>
        protected abstract UniTask waitSuccess(CancellationToken cancel);
        protected virtual void setUpConditionUpdate()
        { }

        public int GetId()=>conditionInfo_.GetId();
    }
}
