// Stand-in for PuppetMaster (RootMotion.Dynamics): PuppetMaster, BehaviourPuppet and MuscleCollisionBroadcaster holding what the game sets; no ragdoll is simulated.
using System;
using UnityEngine;

namespace RootMotion.Dynamics
{
    public class PuppetMaster : MonoBehaviour
    {
        public enum State { Alive, Dead, Frozen }

        public State state;
    }

    public class BehaviourPuppet : MonoBehaviour
    {
        public MusclePropsGroup[] groupOverrides = new MusclePropsGroup[0];

        [Serializable]
        public class MusclePropsGroup
        {
            public string name;
            public MuscleProps props = new MuscleProps();
        }

        [Serializable]
        public class MuscleProps
        {
            public float unpinParents = 0.5f;
            public float unpinChildren = 0.5f;
            public float collisionResistance = 1f;
            public float knockOutDistance = 1f;
        }
    }

    public class MuscleCollisionBroadcaster : MonoBehaviour
    {
        /// <summary>A hit on this muscle; with no ragdoll it has nothing to unpin.</summary>
        public void Hit(float unPin, Vector3 force, Vector3 position) { }
    }
}
