// Stand-in for the A* Pathfinding Project's navmesh modifiers (NavmeshCut: a hole in the ground's answers; NavmeshAdd: no navmesh to add to; GraphUpdateScene: an update of the graphs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A cut in the navmesh: while it is enabled (and its object active) the ground within its box, a rectangle about its centre
    /// (its transform's position plus center, axis-aligned) and its height, widened by the agents' radius in x and z as the
    /// package expands cuts by default, answers no query (AstarPath.GetNearest).
    /// </summary>
    public class NavmeshCut : MonoBehaviour
    {
        static readonly List<NavmeshCut> s_Enabled = new List<NavmeshCut>();

        public Vector3 center;
        public Vector2 rectangleSize = new Vector2(1f, 1f);
        public float height = 1f;

        void OnEnable() => s_Enabled.Add(this);

        void OnDisable() => s_Enabled.Remove(this);

        internal static IEnumerable<Bounds> Cuts(float radius) =>
            s_Enabled.Where(c => c).Select(c => new Bounds(c.transform.position + c.center, new Vector3(c.rectangleSize.x + 2f * radius, c.height, c.rectangleSize.y + 2f * radius)));
    }

    public class NavmeshAdd : MonoBehaviour { }

    /// <summary>A graph update over its collider's bounds, applied to the active AstarPath with its settings.</summary>
    public class GraphUpdateScene : MonoBehaviour
    {
        public bool modifyWalkability;
        public bool setWalkability;
        public bool updatePhysics;

        public void Apply() => AstarPath.active.UpdateGraphs(new GraphUpdateObject(GetComponent<Collider>().bounds)
            { modifyWalkability = modifyWalkability, setWalkability = setWalkability, updatePhysics = updatePhysics });
    }
}
