/*
 * At start, gathers the enabled colliders on this object and its children and makes physics ignore
 * contact between each pair of list entries; with 4 entries that is 6 pairs.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class FigureIngoreColliders : MonoBehaviour {
    [ReadOnly]
    public int CollisionCount;

    private void Start() {
        List<Collider> list = new List<Collider>(GetComponents<Collider>());
        list.AddRange(new List<Collider>(GetComponentsInChildren<Collider>()));
        list.RemoveAll(item => item.enabled == false );
        CollisionCount = list.Count;
        
        for (int i = 0; i < CollisionCount; ++i) {
            for(int j = i + 1; j < CollisionCount; ++j) {
                Physics.IgnoreCollision(list[i], list[j]);
            }
        }
    }
}
