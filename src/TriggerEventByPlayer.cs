/*
 * Relays Unity trigger enter, stay and exit callbacks to inspector UnityEvents, but only for
 * colliders that AppUtil resolves to a figure whose data marks it as the player.
 */
using Quabetro.Protocol;
using UnityEngine;
using UnityEngine.Events;

public class TriggerEventByPlayer : MonoBehaviour{
    public UnityEvent OnTriggerEnterEvent;
    public UnityEvent OnTriggerStayEvent;
    public UnityEvent OnTriggerExitEvent;
    void OnTriggerEnter(Collider other){
        IReadOnlyFigure figure;
        // The && short-circuits, so figure.Data is read only after a successful lookup; an
        // unassigned event is skipped by ?..
        if(AppUtil.TryGetFigureByFigureTag(other.gameObject, out figure) && figure.Data.IsPlayer){
            OnTriggerEnterEvent?.Invoke();
        }
    }
    void OnTriggerStay(Collider other){
        IReadOnlyFigure figure;
        if(AppUtil.TryGetFigureByFigureTag(other.gameObject, out figure) && figure.Data.IsPlayer){
            OnTriggerStayEvent?.Invoke();
        }
    }
    void OnTriggerExit(Collider other){
        IReadOnlyFigure figure;
        if(AppUtil.TryGetFigureByFigureTag(other.gameObject, out figure) && figure.Data.IsPlayer){
            OnTriggerExitEvent?.Invoke();
        }
    }
}
