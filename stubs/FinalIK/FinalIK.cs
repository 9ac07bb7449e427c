// Stand-in for Final IK (RootMotion.FinalIK): IK components and solvers that hold their settings; there is no skeleton to solve.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class IKSolver
    {
        public float IKPositionWeight = 1f;

        /// <summary>Runs the solver once (nothing to solve here).</summary>
        public void Update() { }
    }

    public class IKSolverLookAt : IKSolver
    {
        public LookAtBone[] spine = new LookAtBone[0];

        public class LookAtBone
        {
            public Transform transform;
        }
    }

    public class IKSolverFullBodyBiped : IKSolver { }

    public abstract class SolverManager : MonoBehaviour
    {
        /// <summary>Turns the component off so the caller updates the solver itself.</summary>
        public void Disable() => enabled = false;
    }

    public abstract class IK : SolverManager
    {
        public abstract IKSolver GetIKSolver();
    }

    public class LookAtIK : IK
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
        public override IKSolver GetIKSolver() => solver;
    }

    public class FullBodyBipedIK : IK
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
        public override IKSolver GetIKSolver() => solver;
    }

    public class LookAtController : MonoBehaviour
    {
        public Transform target;
        public float weight = 1f;

        /// <summary>Angle in degrees between this object's forward and the direction to the target (0 without target).</summary>
        public float TargetAngle => target == null ? 0f : Vector3.Angle(transform.forward, target.position - transform.position);
    }

    public class AimController : MonoBehaviour
    {
        public Transform target;
    }

    /// <summary>Reacts to hits on a character; with no skeleton to bend, a hit changes nothing.</summary>
    public class HitReaction : MonoBehaviour
    {
        public void Hit(Collider collider, Vector3 force, Vector3 point) { }
    }

    public abstract class Grounder : MonoBehaviour
    {
        public delegate void GrounderDelegate();

        public float weight = 1f;
        public Grounding solver = new Grounding();

        /// <summary>Called after each frame's IK pass (LateUpdate).</summary>
        public GrounderDelegate OnPostIK;

        void LateUpdate() => OnPostIK?.Invoke();
    }

    public class GrounderFBBIK : Grounder { }

    [System.Serializable]
    public class Grounding
    {
        public enum Quality { Fastest, Simple, Best }

        public Quality quality = Quality.Best;
        public Leg[] legs = new Leg[0];
        public Transform root;
        public bool isGrounded;

        public class Leg
        {
            public Vector3 IKPosition { get; set; }
            public float heightFromGround { get; set; }
            public Transform transform { get; set; }
            public RaycastHit heelHit { get; set; }
            public RaycastHit toeHit { get; set; }
        }
    }
}
