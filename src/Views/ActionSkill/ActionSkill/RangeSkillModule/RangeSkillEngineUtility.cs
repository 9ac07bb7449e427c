/*
 * Builds runtime engine parts from builder info. Each condition or process info names its
 * implementation type, which is created through Activator. The condition and processes are wrapped
 * into NodePaths, and NodePaths into Nodes. Outside play mode, each process is wrapped in
 * EditorModeProcess. A static clipboard holds copied process info lists. Two UI Toolkit extensions
 * draw an outline that marks an element as executing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using UniRx;
using UnityEngine.UIElements;
using Application = UnityEngine.Application;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule
{
    public static class RangeSkillEngineUtility
    {
        /// <summary>
        /// EditorフォルダのPathを返します
        /// </summary>
        public const string EDITOR_FOLDER_PATH = "Assets/Scripts/Views/ActionSkill/ActionSkill/RangeSkillModule/Editor";
        public const string ASSET_FOLDER_PATH = "Assets/Toybox/RangeSkillData";
        public const string PREFAB_FOLDER_PATH = "Assets/Toybox/RangeSkillPrefabs";











        /// <summary>
        /// The implementation type must have a constructor taking (conditionInfo,
        /// updateObservable), or Activator throws. A created object that is not an ICondition
        /// raises UnityException.
        /// </summary>
        public static Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.ICondition CreateNodeCondition<T>(T conditionInfo, Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.ConditionUpdateObservable updateObservable) where T : Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.IConditionInfo
        {
            Type type = tryGetImplementType(conditionInfo);
            object createdCondition = Activator.CreateInstance(type, conditionInfo, updateObservable);

            ICondition nodeCondition = createdCondition as ICondition;
            if (nodeCondition != null)
            {
                return nodeCondition;
            }
            else
            {
                throw new UnityException(string.Format("スキル条件生成 Typeエラー :{0}", conditionInfo.GetType()));
            }
        }
        /// <summary>
        /// Throws UnityException when the info does not implement INodeElementImplement; otherwise
        /// returns the type it declares.
        /// </summary>
        private static Type tryGetImplementType(object info)
        {
            INodeElementImplement implement = info as INodeElementImplement;
            if (implement == null)
            {
                throw new UnityException(string.Format("スキル処理生成 Typeエラー :{0} is not {1}", info.GetType(), typeof(INodeElementImplement)));
            }
            return implement.ImplementType;
        }

        /// <summary>
        /// Same pattern as CreateNodeCondition, but the constructor takes (processInfo, infoPack)
        /// and the result must be an INodePathProcess.
        /// </summary>
        public static Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.INodePathProcess CreateNodeProcess<T>(T processInfo, Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.ProcessInfoPack infoPack) where T : INodePathProcessInfo
        {
            Type type = tryGetImplementType(processInfo);
            object createdProcess = Activator.CreateInstance(type, processInfo, infoPack);

            INodePathProcess nodeProcess = createdProcess as INodePathProcess;
            if (nodeProcess != null)
            {
                return nodeProcess;
            }
            else
            {
                throw new UnityException(string.Format("スキル処理生成 Typeエラー :{0}", processInfo.GetType()));
            }
        }

        /// <summary>
        /// A null array gives a null ProcessList. Calling with no process arguments gives an empty
        /// array, so the list is empty rather than null.
        /// </summary>
        public static NodePath CreateNodePath(ICondition condition, params Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.INodePathProcess[] process)
        {
            NodePath.NodeSetting setting = new NodePath.NodeSetting
            {
                Condition = condition,
                ProcessList = process != null ? process.ToList() : null
            };
            return new NodePath(setting);
        }

        /// <summary>
        /// processList must not be null, because ToArray throws on null.
        /// </summary>
        public static NodePath CreateNodePath(ICondition condition, IEnumerable<Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.INodePathProcess> processList)
        {
            return CreateNodePath(condition, processList.ToArray());
        }

        public static NodePath CreateNodePath(EngineBuilder.EngineBuilder.NodePathInfo nodePathInfo, Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.ConditionUpdateObservable updateObservable, Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.ProcessInfoPack processInfoPack)
        {
            Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.ICondition condition = CreateNodeCondition(nodePathInfo.ConditionInfo, updateObservable);

            // The selection is lazy; the processes are created when the chosen CreateNodePath
            // overload calls ToArray, once per info.
            var process = nodePathInfo.NodeProcessInfoList.Select(processInfo => CreateNodeProcess(processInfo, processInfoPack));

            if (Application.isPlaying == false)
            {
                //エディタ上で実行中である場合、処理を自動でスキップする
                var nodeEditorModeProcess = process.Select(p => new EditorModeProcess(p));

                return CreateNodePath(condition, nodeEditorModeProcess);
            }
            return CreateNodePath(condition, process);

        }

        /// <summary>
        /// The next node info is passed on only when it exists and its ElementInfo is valid;
        /// otherwise NextNodeInfo stays null.
        /// </summary>
        public static Node CreateNode(EngineBuilder.EngineBuilder.NodeInfo nodeInfo, Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.ConditionUpdateObservable updateObservable, Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.ProcessInfoPack processInfoPack)
        {
            List<NodePath> nodePathList = nodeInfo.NodePathInfoList.Select(path => CreateNodePath(path, updateObservable, processInfoPack))
                                                                                                           .ToList();
            if (nodeInfo.NextNodeInfo != null && nodeInfo.NextNodeInfo.ElementInfo.IsValid)
            {
                return new Node(nodeInfo, nodePathList, nodeInfo.NextNodeInfo.ElementInfo);
            }
            else
            {
                return new Node(nodeInfo, nodePathList);
            }
        }



        /// <summary>
        /// Clone is called on every element when copying and again on every read, so pasted lists
        /// do not share instances with the source or with each other.
        /// </summary>
        public class NodePathProcessListClipBoard
        {
            private List<INodePathProcessInfo> currentCopyInfo_ = new List<INodePathProcessInfo>();

            public bool IsEmpty;
            /// <summary>
            /// ObserveEveryValueChanged checks IsEmpty every frame and emits the current value,
            /// then each change.
            /// </summary>
            public IObservable<bool> OnEmptyChange => this.ObserveEveryValueChanged(d => d.IsEmpty);


            public void CopyFrom(IEnumerable<INodePathProcessInfo> source)
            {
                currentCopyInfo_.Clear();
                foreach(var element in source)
                {
                    currentCopyInfo_.Add(element.Clone());
                }
                IsEmpty = currentCopyInfo_.IsEmpty();


            }
            /// <summary>
            /// Returns a fresh list of clones on every call; the stored copy is left unchanged.
            /// </summary>
            public bool TryGetCopyData(out List<INodePathProcessInfo> data)
            {
                data = new List<INodePathProcessInfo>();
                if (currentCopyInfo_ == null)
                {
                    return false;
                }

                foreach (var element in currentCopyInfo_)
                {
                    data.Add(element.Clone());
                }
                return true;

            }
        }
        /// <summary>
        /// A single static instance, so every editor view shares the same copied data.
        /// </summary>
        public static NodePathProcessListClipBoard ClipBoard = new NodePathProcessListClipBoard();


        /// <summary>
        /// Executing draws a 5-pixel cyan border; otherwise the border width is set to 0 with
        /// black.
        /// </summary>
        public static void SetExecutingView(this VisualElement self, bool isExecuting)
        {
            if (isExecuting)
            {
                self.SetOutline(Color.cyan, 5);
            }
            else
            {
                self.SetOutline(Color.black, 0);
            }
        }

        /// <summary>
        /// Sets all four sides to the same width and color.
        /// </summary>
        public static void SetOutline(this VisualElement self, Color color, int width)
        {
            self.style.borderTopWidth = width;
            self.style.borderBottomWidth = width;
            self.style.borderLeftWidth = width;
            self.style.borderRightWidth = width;

            self.style.borderTopColor = color;
            self.style.borderBottomColor = color;
            self.style.borderLeftColor = color;
            self.style.borderRightColor = color;

        }


    }

}
