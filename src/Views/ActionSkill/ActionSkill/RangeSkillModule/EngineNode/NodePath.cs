/*
 * Runs one skill node: it waits on a single condition, then runs an ordered list of processes.
 * Start creates the cancellation source, waits on the condition with its token and moves
 * CurrentPhase from WaitCondition to either Canceled or ExecutingProcess. On a pass it raises
 * OnConditionPass with the condition's id, runs each process in list order and finally sets
 * Success. CurrentExecutingElementList turns the phase into the ids to highlight. Cancel uses the
 * source that Start creates, so it must come after Start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Schema;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.MessageUpdateEvent;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode
{
    /// <summary>
    /// AllElementId is the id collection this type exposes; it is filled once in the constructor.
    /// </summary>
    public class NodePath: IHashCodeElementCollection
    {
        /// <summary>
        /// A run goes Ready, then WaitCondition, then either Canceled or ExecutingProcess followed
        /// by Success.
        /// </summary>
        public enum Phase
        {
            Ready,
            WaitCondition,
            Canceled,
            ExecutingProcess,
            Success,
        }
        
        /// <summary>
        /// True after either final phase; it stays false while Ready.
        /// </summary>
        public bool IsEnd
        {
            get { return IsCanceled || IsSuccess; }
        }
        public bool IsCanceled
        {
            get { return CurrentPhase == Phase.Canceled; }
        }
        public bool IsSuccess
        {
            get { return CurrentPhase == Phase.Success; }
        }
        public bool IsExecutingAnything
        {
            get { return CurrentPhase == Phase.WaitCondition || CurrentPhase == Phase.ExecutingProcess; }
        }
        /// <summary>
        /// The condition id comes first, then the process ids in list order.
        /// </summary>
        public List<int> AllElementId { get; } = new List<int>();
        /// <summary>
        /// This one list is returned by the getter in every phase except ExecutingProcess, so
        /// callers share an instance that later reads clear or refill.
        /// </summary>
        private List<int> executingIdList_=new List<int>();
        public List<int> CurrentExecutingElementList
        {
            get
            {
                switch (CurrentPhase)
                {
                    case Phase.ExecutingProcess:
                        // This builds a new list of processes whose phase is Executing or End, so
                        // finished processes stay highlighted.
                        return processList_.Where(p => p.ToHightlignt).Select(p => p.GetId()).ToList();
                    case Phase.WaitCondition:
                        // The list is rebuilt only when it doesn't already hold exactly the
                        // condition id, which avoids churn on repeated reads.
                        if (executingIdList_.Count != 1 || !executingIdList_.Contains(condition_.GetId()))
                        {
                            executingIdList_.Clear();
                            executingIdList_.Add(condition_.GetId());
                        }
                        return executingIdList_;
                }
                // Ready, Canceled and Success all yield the shared list, emptied.
                executingIdList_.Clear();
                return executingIdList_;
            }
        }
        
        private CancellationTokenSource nodeCts_;
        
        private ICondition condition_;
        
        private List<INodePathProcess> processList_;

        public readonly MessageUpdateEvent<int> OnConditionPass = new MessageUpdateEvent<int>();
        public Phase CurrentPhase { get; private set; } = Phase.Ready;

        public NodePath(NodeSetting setting)
        {
            condition_ = setting.Condition;
            AllElementId.Add(condition_.GetId());
            processList_ = new List<INodePathProcess>();
            if (setting.ProcessList.Valid())
            {
                foreach (var p in setting.ProcessList)
                {
                    AllElementId.Add(p.GetId());
                    processList_.Add(p);
                }
            }
            
            CurrentPhase = Phase.Ready;
        }
        
        public async UniTask Start()
        {
            nodeCts_ = new CancellationTokenSource();
            setCurrentPhase(Phase.WaitCondition);
            // The token lets Cancel abort the wait; a false result ends the run as Canceled with
            // no process run.
            var isConditionPass = await condition_.WaitConditionCheckEnd(nodeCts_.Token);
            if (!isConditionPass)
            {
                setCurrentPhase(Phase.Canceled);
                return;
            }
            OnConditionPass.Update(condition_.GetId());
            setCurrentPhase(Phase.ExecutingProcess);
            foreach (var p in processList_)
            {
                // Awaited processes block the next one; the others start and the loop moves on at
                // once.
                if (p.NeedWait)
                {
                    await p.Execute();
                }
                else
                {
                    p.Execute().Forget();
                }
            }   
            // Success is set as soon as the loop ends, while processes that were not awaited may
            // still be running.
            setCurrentPhase(Phase.Success);
        }

        private void setCurrentPhase(Phase phaseType)=>this.CurrentPhase = phaseType;

        public void Cancel()
        {
            nodeCts_.Cancel();
        }

        /// <summary>
        /// 清除會與node產生直接關連的物件。
        /// ※skillObject上掛的元件會在關閉遊戲物件後另外去清掉，這裡只需處理可能會遺留出狀態的部分。
        /// </summary>
        public void DisposeAll()
        {
            // Only the event is released here, per the note above.
            OnConditionPass.Dispose();
        }
        
        public struct NodeSetting
        {
            public ICondition Condition;
            public List<INodePathProcess> ProcessList;
        }
    }
}
