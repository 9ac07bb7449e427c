/*
 * Map queries for patrol waypoints by route name, and for shelter points.
 */
using UnityEngine;
using System.Collections.Generic;
using Quabetro.Scenario;
public interface IReadOnlyMap
{
    Transform[] GetPatrolPoints(string patrolWayName);
    List<Transform> GetShelterPoints();
}
