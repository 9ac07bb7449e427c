/*
 * Finds the nearest walkable node on the active A* graphs, limited by a mask that is taken from a
 * figure's Seeker, passed in directly, or named for the player or NPC graph. getNN writes into one
 * shared static constraint and returns it, so each call overwrites the last call's mask and XZ
 * flag, and a returned constraint changes with the next query.
 */
using Pathfinding;
using UnityEngine;


public static class NavmeshUtility
{
    public static GraphMask PlayerGraph()
    {
        return GraphMask.FromGraphName("PlayerNavmesh");
    }

    public static GraphMask NpcGraph()
    {
        return GraphMask.FromGraphName("NpcNavmesh");
    }

    static NNConstraint defaultNN_ = new()
    {
        constrainWalkability = true,
        walkable = true,
    };
    

    static NNConstraint getNN(GraphMask mask, bool distanceXZ)
    {
        defaultNN_.graphMask = mask;
        defaultNN_.distanceXZ = distanceXZ;
        return defaultNN_;
    }

    public static NNInfo GetNearest(Vector3 pos, IReadOnlyFigure figure, bool onXZPlane = false)
    {
        return AstarPath.active.GetNearest(pos, getNN(figure.Seeker.graphMask, onXZPlane));
    }

    public static NNInfo GetNearest(Vector3 pos, GraphMask mask, bool onXZPlane = false)
    {
        return AstarPath.active.GetNearest(pos, getNN(mask, onXZPlane));
    }

    public static NNInfo GetNearestFromNpcGraph(Vector3 pos, bool onXZPlane = false)
    {
        return AstarPath.active.GetNearest(pos, getNN(NpcGraph(), onXZPlane));
    }

    public static NNInfo GetNearestFromPlayerGraph(Vector3 pos, bool onXZPlane = false)
    {
        return AstarPath.active.GetNearest(pos, getNN(PlayerGraph(), onXZPlane));
    }
}
