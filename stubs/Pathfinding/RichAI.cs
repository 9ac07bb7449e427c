// Stand-in for the A* Pathfinding Project's movement components (RichAI, Seeker, AIDestinationSetter, Path).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>An agent that, once given a destination, follows the path that the active AstarPath's search finds to it over
    /// its Seeker's graphs (found again as it or the destination moves), at maxSpeed on the loop's Update frames, until within
    /// endReachedDistance of the path's end. With updatePosition off it only moves its own simulated position (FinalizeMovement
    /// sets it). It needs a Seeker beside it, as the package's agents do.</summary>
    [RequireComponent(typeof(Seeker))]
    public class RichAI : MonoBehaviour
    {
        public float radius = 0.5f;
        public float maxSpeed = 1;
        public float acceleration = 5;
        public float slowdownTime = 0.5f;
        public float endReachedDistance = 0.01f;
        public bool canMove = true;
        public bool isStopped;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool enableRotation = true;
        public float height = 2;

        Vector3 m_Destination = Vector3.positiveInfinity;
        Vector3 m_Position;
        bool m_HasPath;

        public Vector3 destination
        {
            get => m_Destination;
            set { m_Destination = value; m_HasPath = !float.IsPositiveInfinity(value.x); }
        }

        public bool hasPath => m_HasPath;
        /// <summary>Paths are worked out at once, so none is ever pending.</summary>
        public bool pathPending => false;
        public void SearchPath() => m_HasPath = !float.IsPositiveInfinity(m_Destination.x);
        public Vector3 position => updatePosition ? transform.position : m_Position;
        public Vector3 velocity { get; private set; }
        public float remainingDistance
        {
            get
            {
                if (!m_HasPath) return float.PositiveInfinity;
                var (from, length) = (position, 0f);
                foreach (var corner in Corners()) (from, length) = (corner, length + Vector3.Distance(from, corner));
                return length;
            }
        }
        public bool reachedEndOfPath => m_HasPath && remainingDistance <= endReachedDistance;
        public bool traversingOffMeshLink => false;

        public Vector3 desiredVelocity =>
            !m_HasPath || isStopped || reachedEndOfPath ? Vector3.zero : (Corners()[0] - position).normalized * maxSpeed;

        /// <summary>The corners left on the path, its end last.</summary>
        public List<Vector3> NextCorners => m_HasPath ? new List<Vector3>(Corners()) : new List<Vector3>();

        public void GetRemainingPath(List<Vector3> buffer, out bool stale)
        {
            buffer.Clear();
            buffer.Add(position);
            if (m_HasPath) buffer.AddRange(Corners());
            stale = false;
        }

        List<Vector3> m_Corners;
        (Vector3, Vector3, int) m_CornersOf;

        /// <summary>The corners of the path from the position to the destination, searched again each frame and as either moves.</summary>
        List<Vector3> Corners()
        {
            var of = (position, m_Destination, Time.frameCount);
            if (m_Corners != null && m_CornersOf == of) return m_Corners;
            m_CornersOf = of;
            return m_Corners = AstarPath.active ? AstarPath.active.FindCorners(position, m_Destination, GetComponent<Seeker>().graphMask) : new List<Vector3> { m_Destination };
        }

        /// <summary>null clears the path (until a destination is given again).</summary>
        public void SetPath(Path path, bool updateDestinationFromPath = true)
        {
            m_HasPath = path != null && path.vectorPath.Count > 0;
            if (m_HasPath && updateDestinationFromPath) m_Destination = path.vectorPath[path.vectorPath.Count - 1];
        }

        public void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            m_Position = newPosition;
            if (updatePosition) transform.position = newPosition;
            if (clearPath) m_HasPath = false;
            velocity = Vector3.zero;
        }

        public void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation)
        {
            m_Position = nextPosition;
            if (updatePosition) transform.position = nextPosition;
            if (updateRotation) transform.rotation = nextRotation;
        }

        void OnEnable() => m_Position = transform.position;

        void Update()
        {
            velocity = canMove ? desiredVelocity : Vector3.zero;
            if (velocity == Vector3.zero) return;
            var pos = position + Vector3.ClampMagnitude(velocity * Time.deltaTime, Vector3.Distance(position, Corners()[0]));
            m_Position = pos;
            if (updatePosition) transform.position = pos;
            var flat = new Vector3(velocity.x, 0, velocity.z);
            if (updateRotation && enableRotation && flat != Vector3.zero) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class Seeker : MonoBehaviour
    {
        public GraphMask graphMask = GraphMask.everything;
    }

    /// <summary>Gives its RichAI the target's position as destination every frame.</summary>
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            var ai = GetComponent<RichAI>();
            if (target != null && ai != null) ai.destination = target.position;
        }
    }

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
    }
}
