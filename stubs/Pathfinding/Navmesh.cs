// Stand-in for the A* Pathfinding Project's navmesh modifiers (NavmeshCut, NavmeshAdd, GraphUpdateScene); there is no navmesh to change.
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour { }

    public class NavmeshAdd : MonoBehaviour { }

    public class GraphUpdateScene : MonoBehaviour
    {
        public void Apply() { }
    }
}
