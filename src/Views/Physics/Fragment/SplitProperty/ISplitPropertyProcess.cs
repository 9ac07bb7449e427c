/*
 * Defines one step of a chain that sets Rigidbody values; Execute runs this step and then its
 * successors.
 */
using UnityEngine;

namespace Views.Physics.Fragment.SplitProperty
{
    public interface ISplitPropertyProcess
    {
        ISplitPropertyProcess Clone();
        void Execute(Rigidbody rigidbody);
        void AttachNextProcess(ISplitPropertyProcess process);
    }
}
