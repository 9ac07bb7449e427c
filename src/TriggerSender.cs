/*
 * Forwards trigger callbacks to one runtime-set delegate per event, each setter replacing the
 * last. Awake caches the topmost ancestor, whose own collider is ignored unless TriggerOnParent is
 * set.
 */
using UnityEngine;

public class TriggerSender : MonoBehaviour
{
    public bool TriggerOnParent = false;
    private Transform parent_;
    System.Action<Collider> enterAction_;
    System.Action<Collider> stayAction_;
    System.Action<Collider> exitAction_;

    // 動的な登録用
    public void SetEnterAction(System.Action<Collider> enterAction) => enterAction_ = enterAction;
    public void SetStayAction(System.Action<Collider> stayAction) => stayAction_ = stayAction;
    public void SetExitAction(System.Action<Collider> exitAction) => exitAction_ = exitAction;

    private void Awake() {
    
        parent_ = topParent(transform);
    }

    /// <summary>
    /// For A/B/C with this on C, B's parent A has no parent, so it recurses once and returns A. A
    /// root object throws, because its parent is null.
    /// </summary>
    private Transform topParent(Transform transform)
    {
        if(transform.parent.parent == null){
        
            return transform.parent;
        }

        return topParent(transform.parent);
    }

    private void OnTriggerEnter(Collider other){

        // && binds tighter than ||, so the root check applies only when TriggerOnParent is false.
        if(enterAction_ == null || !TriggerOnParent && parent_ == other.transform){ return; }
        enterAction_(other);
    }
    private void OnTriggerStay(Collider other){
        if(stayAction_ == null || !TriggerOnParent && parent_ == other.transform){ return; }
        stayAction_(other);
    }
    private void OnTriggerExit(Collider other){
        if(exitAction_ == null || !TriggerOnParent && parent_ == other.transform){ return; }
        exitAction_(other);
    }
}
