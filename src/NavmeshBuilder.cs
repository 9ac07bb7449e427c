/*
 * Builds Unity NavMesh data for one surface or a list of surfaces, keeping the last set it built
 * in a private list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavmeshBuilder : MonoBehaviour
{
    List<NavMeshSurface> navMeshSurfaces_ = new List<NavMeshSurface>();

    public void GenerateNavMeshSurface(NavMeshSurface navMeshSurface)
    {
        navMeshSurfaces_.Clear();
        navMeshSurfaces_.Add(navMeshSurface);
        navMeshSurfaces_[0].BuildNavMesh();
    }

    public void GenerateNavMeshSurfaces(List<NavMeshSurface> navMeshSurfaces)
    {
        navMeshSurfaces_.Clear();
        // The list is replaced by a copy, so later changes to the caller's list do not reach it.
        navMeshSurfaces_ = new List<NavMeshSurface>(navMeshSurfaces);
        for (var i = 0; i < navMeshSurfaces_.Count; i++)
        {
            navMeshSurfaces_[i].BuildNavMesh();
        }
    }
}
