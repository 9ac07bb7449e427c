/*
 * Mirrors this object's collider enabled state onto the colliders under it that were enabled at
 * start; each Update compares against the last seen state and copies any change to all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FigureCollidersActivator : MonoBehaviour {
    private bool oldEnabled_;
    
    private Collider collider_;
    private Collider[] childrenCollider_;
    private int childrenColliderLength_;

    private void Start() {
        collider_ = GetComponent<Collider>();

        List<Collider> list = new List<Collider>(GetComponentsInChildren<Collider>());
        list.RemoveAll(item => item.enabled == false );
        childrenCollider_ = list.ToArray();
        childrenColliderLength_ = childrenCollider_.Length;

        // With nothing to mirror, the component disables itself, so Update never meets a null
        // collider.
        if (collider_ == null || childrenColliderLength_ == 0) {
            enabled = false;
        }
        else oldEnabled_ = collider_.enabled;
    }

    private void Update() {
        if (oldEnabled_ != collider_.enabled) {
            oldEnabled_ = collider_.enabled;
            for (int i = 0; i < childrenColliderLength_; ++i) {
                childrenCollider_[i].enabled = oldEnabled_;
            }
        }
    }

}
