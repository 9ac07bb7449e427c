// Stand-in for Unity's AnimationClip, AnimationEvent, StateMachineBehaviour, RuntimeAnimatorController, AnimatorOverrideController and AnimatorControllerParameter (UnityEngine.AnimationModule).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        AnimationEvent[] m_Events = new AnimationEvent[0];
        /// <summary>Seconds; settable here since no clip assets exist.</summary>
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        /// <summary>A copy of the array, as in Unity.</summary>
        public AnimationEvent[] events { get => (AnimationEvent[])m_Events.Clone(); set => m_Events = (AnimationEvent[])(value ?? new AnimationEvent[0]).Clone(); }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Stand-in entry (no controller assets exist): the host fills layers, animationClips (a state plays the clip of its
    /// name), parameters and behaviours (AddBehaviour) of a controller it hands to Animator.runtimeAnimatorController.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public string[] layers = { "Base Layer" };
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        internal List<(StateMachineBehaviour b, int layer, string state)> m_Behaviours = new List<(StateMachineBehaviour, int, string)>();
        AnimationClip[] m_Clips = new AnimationClip[0];

        public virtual AnimationClip[] animationClips { get => Source.m_Clips; set => m_Clips = value ?? new AnimationClip[0]; }
        /// <summary>
        /// Each Animator using this controller gets its own copy of the behaviour, as in Unity. It sits on the layer's state
        /// machine (state null: it runs for every state of the layer), on a sub-state machine (e.g. "Action": every state in
        /// it) or on one state (its path in the layer, e.g. "Action.Slash").
        /// </summary>
        public void AddBehaviour(StateMachineBehaviour behaviour, int layer = 0, string state = null) => m_Behaviours.Add((behaviour, layer, state));
        internal virtual RuntimeAnimatorController Source => this;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        internal override RuntimeAnimatorController Source => runtimeAnimatorController != null ? runtimeAnimatorController.Source : this;
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        string m_Name = "";
        public string name { get => m_Name; set => m_Name = value ?? ""; }
        public int nameHash => Animator.StringToHash(m_Name);
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }
}
