// Stand-in for the Behavior Designer stock tasks the game uses (HasReceivedEvent, SendEvent, BehaviorTreeReference).
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Returns success as soon as the event specified by eventName has been received.")]
    [TaskCategory("Conditionals")]
    public class HasReceivedEvent : Conditional
    {
        public SharedString eventName = "";
        public SharedVariable storedValue1;
        public SharedVariable storedValue2;
        public SharedVariable storedValue3;
        protected bool eventReceived;
        protected bool registered;

        public override void OnStart()
        {
            if (registered) return;
            Owner.RegisterEvent(eventName.Value, ReceivedEvent);
            Owner.RegisterEvent<object>(eventName.Value, ReceivedEvent);
            Owner.RegisterEvent<object, object>(eventName.Value, ReceivedEvent);
            Owner.RegisterEvent<object, object, object>(eventName.Value, ReceivedEvent);
            registered = true;
        }

        public override TaskStatus OnUpdate() => eventReceived ? TaskStatus.Success : TaskStatus.Failure;

        public override void OnEnd()
        {
            if (eventReceived) { Unregister(); registered = false; }
            eventReceived = false;
        }

        public override void OnBehaviorComplete()
        {
            Unregister();
            eventReceived = false;
            registered = false;
        }

        void Unregister()
        {
            Owner.UnregisterEvent(eventName.Value, ReceivedEvent);
            Owner.UnregisterEvent<object>(eventName.Value, ReceivedEvent);
            Owner.UnregisterEvent<object, object>(eventName.Value, ReceivedEvent);
            Owner.UnregisterEvent<object, object, object>(eventName.Value, ReceivedEvent);
        }

        protected void ReceivedEvent() => eventReceived = true;

        protected void ReceivedEvent(object arg1)
        {
            ReceivedEvent();
            if (storedValue1 != null && !storedValue1.IsNone) storedValue1.SetValue(arg1);
        }

        protected void ReceivedEvent(object arg1, object arg2)
        {
            ReceivedEvent(arg1);
            if (storedValue2 != null && !storedValue2.IsNone) storedValue2.SetValue(arg2);
        }

        protected void ReceivedEvent(object arg1, object arg2, object arg3)
        {
            ReceivedEvent(arg1, arg2);
            if (storedValue3 != null && !storedValue3.IsNone) storedValue3.SetValue(arg3);
        }

        public override void OnReset() => eventName = "";
    }

    [TaskDescription("Sends an event to the behavior tree, returns success after sending the event.")]
    [TaskCategory("Basic/Events")]
    public class SendEvent : Action
    {
        public SharedString eventName = "";
        public SharedVariable argument1;
        public SharedVariable argument2;
        public SharedVariable argument3;

        public override TaskStatus OnUpdate()
        {
            // This stub always sends the event to its own tree (Owner); the library's SendEvent
            // also has a target game object field (and a group) and sends the event to that
            // object's behavior tree instead.
            if (argument1 == null || argument1.IsNone) Owner.SendEvent(eventName.Value);
            else if (argument2 == null || argument2.IsNone) Owner.SendEvent(eventName.Value, argument1.GetValue());
            else if (argument3 == null || argument3.IsNone) Owner.SendEvent(eventName.Value, argument1.GetValue(), argument2.GetValue());
            else Owner.SendEvent(eventName.Value, argument1.GetValue(), argument2.GetValue(), argument3.GetValue());
            return TaskStatus.Success;
        }

        public override void OnReset() => eventName = "";
    }

    /// <summary>Runs the trees of its external behaviours in its place (copies made when the tree starts; their variables join the
    /// tree's), one after the other until one fails.</summary>
    public abstract class BehaviorReference : Action
    {
        public ExternalBehavior[] externalBehaviors;

        [System.NonSerialized] internal List<Task> m_Roots;
        [System.NonSerialized] internal int m_Index;

        public virtual ExternalBehavior[] GetExternalBehaviors() => externalBehaviors;
    }

    [TaskDescription("Behavior Tree Reference allows you to run another behavior tree within the current behavior tree.")]
    public class BehaviorTreeReference : BehaviorReference { }
}
