// Stand-in for Unity's navigation (UnityEngine.AI: NavMesh, NavMeshPath, NavMeshAgent; NavMeshSurface of NavMeshComponents): no mesh is baked.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    /// <summary>
    /// Without a built NavMeshSurface there is no navmesh and every path is invalid, as in Unity. Once a surface was built,
    /// a path is the straight line from source to target (obstacles are not known here).
    /// </summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly HashSet<NavMeshSurface> s_Built = new HashSet<NavMeshSurface>();
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            s_Built.RemoveWhere(s => !s);
            bool ok = s_Built.Count > 0;
            path.m_Corners = ok ? new[] { sourcePosition, targetPosition } : new Vector3[0];
            path.status = ok ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            return ok;
        }
    }

    /// <summary>Keeps its destination; it moves nothing.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }

    public class NavMeshSurface : MonoBehaviour
    {
        public void BuildNavMesh() => NavMesh.s_Built.Add(this);
        public void RemoveData() => NavMesh.s_Built.Remove(this);
    }
}
