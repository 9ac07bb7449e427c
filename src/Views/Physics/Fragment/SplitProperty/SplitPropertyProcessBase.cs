/*
 * Base for chain steps: each holds one value and a link to the next step.
 */
using UnityEngine;

namespace Views.Physics.Fragment.SplitProperty
{
    public abstract class SplitPropertyProcessBase<T> : ISplitPropertyProcess
    {
        protected T info_ = default;
        
        private ISplitPropertyProcess nextProcess_ = null;

        public abstract ISplitPropertyProcess Clone();
        
        public SplitPropertyProcessBase(T info)
        {
            info_ = info;
        }

        
        /// <summary>
        /// Appends to the end of the chain by recursion. The chain must not contain a step twice,
        /// or this method and Execute never end.
        /// </summary>
        public void AttachNextProcess(ISplitPropertyProcess process)
        {
            if (nextProcess_ == null)
            {
                nextProcess_ = process;
            }
            else
            {
                nextProcess_.AttachNextProcess(process);
            }
        }

        public void Execute(Rigidbody rigidbody)
        {
            // Logs the object name, step type and value before applying the step.
            Logger.Log($"{rigidbody.gameObject.name} {GetType().Name} :{info_}", "FragmentProcess");
            
            processImplement(rigidbody);
            // Successors run after this step, on the same Rigidbody.
            nextProcess_?.Execute(rigidbody);
        }

        protected abstract void processImplement(Rigidbody rigidbody);
    }
}
