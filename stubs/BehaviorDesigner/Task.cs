// Stand-in for Behavior Designer's task classes (BehaviorDesigner.Runtime.Tasks: Task, ParentTask, Action, Conditional, Composite, Decorator, attributes).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// This stub keeps only the color index; the library's NodeData also holds the node's editor
    /// data, such as its position in the graph and its comment.
    /// </summary>
    public class NodeData
    {
        public int ColorIndex { get; set; }
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public enum AbortType { None, Self, LowerPriority, Both }

    public abstract class Task
    {
        [NonSerialized] protected GameObject gameObject;
        [NonSerialized] protected Transform transform;
        [NonSerialized] Behavior m_Owner;
        [NonSerialized] NodeData m_NodeData;
        string friendlyName;
        bool disabled;

        // Runtime state kept by the tree runner (Behavior).
        [NonSerialized] internal bool m_Running;
        [NonSerialized] internal ParentTask m_Parent;
        [NonSerialized] internal TaskStatus m_LastStatus;

        /// <summary>
        /// This stub has only these hooks; the library's Task also has OnLateUpdate and the
        /// collision and trigger callbacks, which a tree calls on its running tasks.
        /// </summary>
        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnFixedUpdate() { }
        public virtual void OnEnd() { }
        public virtual void OnPause(bool paused) { }
        public virtual void OnConditionalAbort() { }
        public virtual void OnBehaviorRestart() { }
        public virtual void OnBehaviorComplete() { }
        public virtual void OnReset() { }
        public virtual void OnDrawGizmos() { }
        public virtual string OnDrawNodeText() => string.Empty;

        public Behavior Owner { get => m_Owner; set => m_Owner = value; }
        public GameObject GameObject { set => gameObject = value; }
        public Transform Transform { set => transform = value; }

        public NodeData NodeData { get => m_NodeData ??= new NodeData(); set => m_NodeData = value; }

        /// <summary>Name shown for the task; defaults to its [TaskName] or its class name.</summary>
        public string FriendlyName
        {
            get => friendlyName ??= (Attribute.GetCustomAttribute(GetType(), typeof(TaskNameAttribute)) as TaskNameAttribute)?.Name ?? GetType().Name;
            set => friendlyName = value;
        }

        public bool Disabled { get => disabled; set => disabled = value; }

        protected T GetComponent<T>() => gameObject.GetComponent<T>();
        protected Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public abstract class ParentTask : Task
    {
        [SerializeField] protected List<Task> children = new List<Task>();

        [NonSerialized] internal Task m_RunningChild;
        [NonSerialized] internal int m_RunningIndex = -1;
        [NonSerialized] internal TaskStatus m_ChildStatus;
        [NonSerialized] internal bool m_Interrupted;

        public List<Task> Children { get => children; set => children = value; }

        public void AddChild(Task child, int index) => children.Insert(index, child);
        public void AddChild(Task child) => children.Add(child);

        public virtual int MaxChildren() => int.MaxValue;
        public virtual int CurrentChildIndex() => 0;
        public virtual bool CanExecute() => true;
        public virtual TaskStatus Decorate(TaskStatus status) => status;
        public virtual void OnChildStarted() { }
        public virtual void OnChildExecuted(TaskStatus childStatus) { }
        public virtual TaskStatus OverrideStatus(TaskStatus status) => status;
        public virtual void OnConditionalAbort(int childIndex) { }
        /// <summary>When true, OnUpdate is called every frame while a child runs; Failure interrupts the child.</summary>
        public virtual bool CanReevaluate() => false;
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    public abstract class Composite : ParentTask
    {
        [SerializeField] protected AbortType abortType = AbortType.None;

        /// <summary>Self: while running, its finished Conditional children are re-checked each frame; LowerPriority: after it ends, they are
        /// re-checked while a later sibling runs. A changed result aborts the running branch.</summary>
        public AbortType AbortType { get => abortType; set => abortType = value; }
    }

    public abstract class Decorator : ParentTask
    {
        public override int MaxChildren() => 1;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskNameAttribute : Attribute { public readonly string Name; public TaskNameAttribute(string name) { Name = name; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute { public readonly string Description; public TaskDescriptionAttribute(string description) { Description = description; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute { public readonly string IconPath; public TaskIconAttribute(string iconPath) { IconPath = iconPath; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute { public readonly string Category; public TaskCategoryAttribute(string category) { Category = category; } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string Tooltip; public TooltipAttribute(string tooltip) { Tooltip = tooltip; } }

    [AttributeUsage(AttributeTargets.Field)]
    public class InspectTaskAttribute : Attribute { }
}
