// Stand-in for the A* Pathfinding Project's navmesh modifiers (NavmeshCut, NavmeshAdd: no navmesh to cut or add to; GraphUpdateScene: an update of the graphs).
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour { }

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
