/*
 * Runs a group of NodePaths in parallel, each waiting for its own condition. The first path whose
 * condition passes moves the node into ExecutingPathProcess and cancels every other path that is
 * not already canceled. Execute starts all paths, waits until each has finished, then disposes
 * them. The constructor gathers the element ids of every path into AllElementId. TryGetElement
 * uses those ids to find which path owns a given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using UnityEngine;
using Cysharp.Threading.Tasks;
using UniRx;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode
{
    public class Node : IHashCodeElementCollection
    {
        /// <summary>
        /// None before Execute, WaitPathCondition once paths start, ExecutingPathProcess after a
        /// path's condition passes.
        /// </summary>
        public enum Phase
        {
            None,
            WaitPathCondition,
            ExecutingPathProcess
        }

        private List<NodePath> nodePathList_;

        public List<NodePath> NodePath => nodePathList_;

        /// <summary>
        /// Filled once in the constructor from each path's ids, so it is a snapshot of the paths
        /// given at construction.
        /// </summary>
        public List<int> AllElementId { get; } = new List<int>();

        /// <summary>
        /// Joins the executing ids of every path that is executing anything, in list order; for
        /// example, paths reporting [1,2] and [5] give [1,2,5]. With no phase or no executing path,
        /// the shared empty list is returned.
        /// </summary>
        public List<int> CurrentExecutingElementList
        {
            get
            {
                if (CurrentPhase == Phase.None)
                {
                    return emptyIdList_;
                }
                var pathIsExecuting = nodePathList_.Where(p => p.IsExecutingAnything);

                if (pathIsExecuting.Any() == false)
                {
                    return emptyIdList_;
                }

                var result = pathIsExecuting.First().CurrentExecutingElementList;

                for (int i = 1; i < pathIsExecuting.Count(); i++)
                {
                    result = result.Concat(pathIsExecuting.ElementAt(i).CurrentExecutingElementList).ToList();
                }
                return result;

            }
        }

        /// <summary>
        /// Returned to callers when nothing is executing, so every caller receives this same
        /// instance.
        /// </summary>
        List<int> emptyIdList_ = new List<int>();


        public Phase CurrentPhase { get; private set; } = Phase.None;


        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        public EngineBuilder.EngineBuilder.NodeInfo NextNodeInfo { get; private set; }
        public EngineBuilder.EngineBuilder.NodeInfo NodeInfo { get; private set; }


        public Node(EngineBuilder.EngineBuilder.NodeInfo info, List<NodePath> nodePathList)
        {
            NodeInfo = info;
            nodePathList_ = nodePathList;


            foreach (var nodePath in nodePathList_)
            {
                AllElementId.AddRange(nodePath.AllElementId);
            }
        }

        public Node(EngineBuilder.EngineBuilder.NodeInfo info, List<NodePath> nodePathList, EngineBuilder.EngineBuilder.NodeInfo nextNodeInfo)
            : this(info, nodePathList)
        {
            NextNodeInfo = nextNodeInfo;
        }


        /// <summary>
        /// The phase is set before the paths start, so the first condition pass can move it on to
        /// ExecutingPathProcess. DisposeAll runs only after every path task has finished.
        /// </summary>
        public async UniTask Execute()
        {
            CurrentPhase = Phase.WaitPathCondition;
            var nodePathAction = nodePathList_.Select(startNodePath);

            await UniTask.WhenAll(nodePathAction);

            foreach (var path in nodePathList_)
            {
                path.DisposeAll();
            }
        }
        /// <summary>
        /// True as soon as any path reports success.
        /// </summary>
        bool anyPathSuccess_ => nodePathList_.Any(p => p.IsSuccess);


        /// <summary>
        /// A path is canceled instead of started if another path has already succeeded. Otherwise
        /// its condition pass switches the phase and cancels the other paths before this path's
        /// task completes.
        /// </summary>
        private async UniTask startNodePath(NodePath path)
        {
            if (anyPathSuccess_)
            {
                path.Cancel();
                return;
            }

            path.OnConditionPass.Subscribe((int id) =>
            {
                CurrentPhase = Phase.ExecutingPathProcess;
                cancelOtherPath(path);
            });

            await path.Start();

        }

        /// <summary>
        /// Skips paths that are already canceled and the path whose condition passed, so Cancel is
        /// not called twice and the winning path keeps running.
        /// </summary>
        private void cancelOtherPath(NodePath requiredPath)
        {
            foreach (var otherPath in nodePathList_)
            {
                if (otherPath.IsCanceled)
                {
                    continue;
                }
                if (otherPath == requiredPath)
                {
                    continue;
                }
                otherPath.Cancel();
            }
        }



        /// <summary>
        /// First checks the whole node through the collection interface, then returns the first
        /// path in list order that reports the id; result stays null on false.
        /// </summary>
        public bool TryGetElement(int hashCode, out NodePath result)
        {
            result = null;

            if (((IHashCodeElementCollection)this).ExistElement(hashCode) == false)
            {
                return false;
            }

            foreach (IHashCodeElementCollection nodePath in nodePathList_)
            {
                nodePath.ExistElement(hashCode);
                if (nodePath.ExistElement(hashCode))
                {
                    result = (NodePath)nodePath;
                    return true;
                }
            }
            return false;

        }
    }
}
