/*
 * Turns the serialized node graph into a RangeSkillEngine. BuildInfo points at the first node.
 * Each NodeInfo carries its outgoing NodePathInfo list and an optional next node, forming a chain.
 * Each NodePathInfo holds one condition info and a list of process infos, stored through
 * TNRD.SerializableInterface fields. The Clone methods deep-copy the chain from BuildInfo through
 * NodeGraphData and NodeInfo down to the paths and next node. CreateEngine builds the engine,
 * passes the first node's info with the engine's condition observable and process pack to
 * RangeSkillEngineUtility.CreateNode, and installs the result as the start node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.NodeGraphData;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using Zenject;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder
{
    /// <summary>
    /// serializeされたデータから Engineを生成する
    /// </summary>
    public class EngineBuilder
    {
        [Serializable]
        public class BuildInfo:NodeGraphElementInfo,IRangeSkillEngineCloneable<BuildInfo>
        {
            [SerializeField]
            public NodeGraphData<NodeInfo> FirstNode;
            
            public BuildInfo(
                NodeGraphData<NodeInfo> firstNode)
            {
                FirstNode = firstNode;
            }
            
            /// <summary>
            /// A null FirstNode stays null in the copy instead of throwing.
            /// </summary>
            public BuildInfo Clone()
            {
                var cloneNodeGraph = FirstNode?.Clone();
                return new BuildInfo(cloneNodeGraph);
            }
        }

        [Serializable]
        public class NodeInfo:NodeGraphElementInfo, IDistinguishableElement, IRangeSkillEngineCloneable<NodeInfo>
        {
            public string NodeName;
            [SerializeField]
            private List<NodePathInfo> nodePathInfoList_;
            [SerializeField]
            private NodeGraphData<NodeInfo> nextNodeInfo_;

            public List<NodePathInfo> NodePathInfoList => nodePathInfoList_;

            public NodeGraphData<NodeInfo> NextNodeInfo => nextNodeInfo_;

            public NodeInfo(string nodeName, List<NodePathInfo> nodePathInfos, NodeGraphData<NodeInfo> nextNodeInfo=null)
            {
                NodeName = nodeName;
                nodePathInfoList_ = nodePathInfos;
                nextNodeInfo_ = nextNodeInfo;
            }
            /// <summary>
            /// The id is the object's hash code, so it identifies this instance, and a clone
            /// normally gets a different id.
            /// </summary>
            public int GetId() => GetHashCode();

            /// <summary>
            /// Copies each path, then copies the next node only when it exists and its element
            /// IsValid. Otherwise the clone gets an empty NodeGraphData whose ElementInfo is null,
            /// which ends the chain. The path list must be non-null for Select.
            /// </summary>
            public NodeInfo Clone()
            {
                var clonedNodePath = nodePathInfoList_.Select(p => p.Clone()).ToList();
                var clonedNextNodeGraph = new NodeGraphData<NodeInfo>();
                if (nextNodeInfo_?.ElementInfo?.IsValid == true)
                {
                    clonedNextNodeGraph = nextNodeInfo_.Clone();
                }
                return new NodeInfo(NodeName, clonedNodePath, clonedNextNodeGraph);
            }

        }
        
        /// <summary>
        /// このNodeからでる PathData
        /// 条件・処理を切り替えて対応する
        /// </summary>
        [Serializable]
        public class NodePathInfo:NodeGraphElementInfo, IRangeSkillEngineCloneable<NodePathInfo>
        {
            public string PathName;
            public string Memo;
            [SerializeField]
            private TNRD.SerializableInterface<IConditionInfo> conditionInfo_;
            [SerializeField]
            private List<TNRD.SerializableInterface<INodePathProcessInfo>> nodeProcessInfoList_;

            /// <summary>
            /// Reading this fills an empty condition with a NoneConditionInfo and stores it, so a
            /// path never reports a null condition and the default is kept from then on.
            /// </summary>
            public IConditionInfo ConditionInfo
            {
                get
                {
                    if (conditionInfo_.Value == null)
                    {
                        conditionInfo_.Value = new NoneConditionInfo();
                    }
                    return conditionInfo_.Value;
                }
            }

            /// <summary>
            /// Builds a new list on each read and drops empty slots; adding to the returned list
            /// does not change the stored entries.
            /// </summary>
            public List<INodePathProcessInfo> NodeProcessInfoList =>
                nodeProcessInfoList_.Where(i => i.Value != null ).Select(i => i.Value).ToList();

            public NodePathInfo(IConditionInfo conditionInfo,params INodePathProcessInfo[] nodeProcessInfos)
            {
                conditionInfo_ = new TNRD.SerializableInterface<IConditionInfo>();
                conditionInfo_.Value = conditionInfo;
                nodeProcessInfoList_ = new List<TNRD.SerializableInterface<INodePathProcessInfo>>();
                foreach (var info in nodeProcessInfos)
                {
                    nodeProcessInfoList_.Add(new TNRD.SerializableInterface<INodePathProcessInfo>()
                    {
                        Value = info,
                    });
                }
            }

            /// <summary>
            /// Goes through both properties, so a missing condition is cloned as NoneConditionInfo
            /// and empty process slots are left out of the copy; PathName and Memo are copied
            /// unchanged.
            /// </summary>
            public NodePathInfo Clone()
            {
                var condition = ConditionInfo.Clone();
                var processes = NodeProcessInfoList.Select(p => p.Clone()).ToArray();
                return new NodePathInfo(condition, processes){PathName = PathName, Memo = Memo};
            }
        }
        
        public static RangeSkillEngine CreateEngine(GameObject engineHolder,BuildInfo buildInfo)
        {
            // buildInfo.FirstNode must be non-null because it is dereferenced below. The engine is
            // created first because its ConditionObservable and ProcessInfoPack are passed into
            // the start node.
            var engine = new RangeSkillEngine(engineHolder);
            // StartNodeを生成していく
            var startNode = RangeSkillEngineUtility.CreateNode(buildInfo.FirstNode.ElementInfo, engine.ConditionObservable,engine.ProcessInfoPack);

            // engineに設定
            engine.SetStartNode(startNode);

            return engine;
        }
    }

    /// <summary>
    /// InheritanceされているData(Json)から inface実装clsを取得するために使う
    /// </summary>
    public interface INodeElementImplement<T>:INodeElementImplement
    {
        /// <summary>
        /// Explicit default implementation of the base interface: an info class declaring
        /// INodeElementImplement&lt;X&gt; reports typeof(X) as its ImplementType, as
        /// TriggerSkillEventInfo does with TriggerSkillEvent.
        /// </summary>
        Type INodeElementImplement.ImplementType => typeof(T);
    }
}
