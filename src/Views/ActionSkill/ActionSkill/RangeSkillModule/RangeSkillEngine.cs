/*
 * Runs a chain of skill nodes one after another for a skill object and reports progress as a
 * phase, the current node and its index. SetStartNode stores the first node and marks Ready. Start
 * awaits each node in turn, building the next from the previous node's NextNodeInfo with the
 * engine's shared ConditionUpdateObservable and ProcessInfoPack. When the chain ends it clears the
 * current node and marks End. Both shared objects receive the skill object at construction.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule
{
    public class RangeSkillEngine
    {
        public enum Phase
        {
            Ready,         // LoadAddressable Instantiate
            Executing,     // NodeList Running
            End,           // Destroy
        }

        public Phase CurrentPhase { get; private set; }

        private Node startNode_;
        private Node currentNode_;
        public Node CurrentNode => currentNode_;
        public int CurrentNodeIndex { get; private set; } = 0;

        public ConditionUpdateObservable ConditionObservable { get; } = new ConditionUpdateObservable();
        public ProcessInfoPack ProcessInfoPack { get; } = new ProcessInfoPack();


        public RangeSkillEngine(GameObject engineSkillObject)
        {
            ConditionObservable.SkillObject = engineSkillObject;
            ProcessInfoPack.SkillObject = engineSkillObject;
        }

        public void SetStartNode(Node node)
        {
            startNode_ = node;
            CurrentPhase = Phase.Ready;
        }

        /// <summary>
        /// 非同期で実行する
        /// </summary>
        public async UniTask Start()
        {
            // SetStartNode must come first, since executeNode reads startNode_.
            CurrentPhase = Phase.Executing;
            await executeNode(startNode_);
            // If any node throws, these lines are skipped and the phase stays Executing.
            currentNode_ = null;
            CurrentPhase = Phase.End;
        }

        private async UniTask executeNode(Node node)
        {
            // The index resets to 0 when a node's id matches the start node's id, otherwise it
            // increments; e.g. a start node and two followers give 0, 1, 2.
            CurrentNodeIndex = node.NodeInfo.GetId() == startNode_.NodeInfo.GetId() ? 0 : CurrentNodeIndex + 1;

            currentNode_ = node;
            await currentNode_.Execute();

            if( tryGetNextNode(currentNode_, out Node nextNode) )
            {
                // Each call awaits the rest of the chain, so Start returns only after a node with
                // no NextNodeInfo has finished.
                await executeNode(nextNode);
            }
        }

        private bool tryGetNextNode(Node source, out Node nextNode)
        {
            nextNode = null;

            if( source.NextNodeInfo == null )
            {
                return false;
            }

            // Every next node shares the same observable and info pack, so state set by earlier
            // nodes is visible to later ones.
            nextNode = RangeSkillEngineUtility.CreateNode(source.NextNodeInfo, ConditionObservable, ProcessInfoPack);
            return true;
        }
    }
}
