/*
 * Fires configured sound events when the figure lands on map ground after having left it. Trigger
 * enter and exit with colliders tagged MapGround keep a list of ground colliders currently
 * touched. The landed flag drops only when that list empties, and the next enter then raises the
 * flag and plays the SE of every event whose condition holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Game;
using NaughtyAttributes;
using UniRx;
using UnityEngine;

public class FigureFootStepEventTrigger : FigureCommandResponseHandler {
    [Serializable] private enum EventType {
        PlaySe,
    }
    [Serializable] private enum EventCondition {
        OnlyIdleState,
    }
    
    [Serializable] private struct EventData {
        [AllowNesting] [Label("発生条件")] public EventCondition EventCondition;
        public EventType EventType;

        private bool isPlaySe_ => EventType == EventType.PlaySe;
        [AllowNesting] [ShowIf("isPlaySe_")] [Label("SE")] public string SeKey;
    }

    [SerializeField] [Label("イベントリスト")] private List<EventData> eventDataList_;
    
    /// <summary>
    /// Starts true, so the first contact after spawning plays nothing; events fire only on a change
    /// from no ground to ground.
    /// </summary>
    private bool isCurrentOnGround_ = true;
    private List<Collider> attachedGroundList_ = new List<Collider>();


    private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("MapGround")) return;

        // Recorded before the flag check, so a second ground touched while already landed still
        // keeps the figure landed when the first one is left.
        stepOnGround(other);
        if (isCurrentOnGround_) return;
        isCurrentOnGround_ = true;
        
        log($"trigger by {other.gameObject.name}, isCurrentOnGround: {isCurrentOnGround_}");
        foreach (var d in eventDataList_)
        {
            if (isNeedTriggerEvent(d.EventCondition))
            {
                triggerEvent(d);
            }
        }
    }

    private void stepOnGround(Collider groundCollider) {
        if (!attachedGroundList_.Contains(groundCollider)) {
            attachedGroundList_.Add(groundCollider);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (!other.CompareTag("MapGround")) return;

        leaveFromGround(other);
        log($"exist by {other.gameObject.name}, isCurrentOnGround: {isCurrentOnGround_}");
    }

    private void leaveFromGround(Collider groundCollider) {
        if (attachedGroundList_.Contains(groundCollider)) {
            attachedGroundList_.Remove(groundCollider);
        }

        if (attachedGroundList_.Count == 0) {
            isCurrentOnGround_ = false;
        }
    }

    /// <summary>
    /// Unknown conditions return false, so their events never fire.
    /// </summary>
    private bool isNeedTriggerEvent(EventCondition condition)
    {
        switch (condition)
        {
            case EventCondition.OnlyIdleState:
                return figure_.CharaAnime.IsIdleFlag;
        }

        return false;
    }

    private void triggerEvent(EventData data)
    {
        switch (data.EventType)
        {
            case EventType.PlaySe:
                log($"Play Se {data.SeKey}");
                AudioSystem.Instance.PlaySe(data.SeKey, figure_.GameObject);
                break;
        }
    }
}
