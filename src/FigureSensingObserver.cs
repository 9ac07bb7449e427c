/*
 * Samples colliders overlapping this trigger at most once every sensorIntervalFrame_ frames. In
 * the sampling frame it calls OnAction for each collider whose figure matches any of
 * ScopePatternIds for OwnerFigureId, then clears the batch and calls OnReset. OnTriggerStay fills
 * the set and Update consumes it, and lastTriggerStayFrame_ links the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トリガーに存在するオブジェクトが親にfigure_オブジェクトがアタッチしているかを判断します
/// </summary>
public class FigureSensingObserver : MonoBehaviour
{
    public Action<IReadOnlyFigure> OnAction;
    public Action OnReset;
    public string[] ScopePatternIds;
    public int OwnerFigureId;

    private int sensorIntervalFrame_ = 6;
    private int lastTriggerStayFrame_;
    private HashSet<Collider> colliders_ = new();
    private bool frameUpdateNow =>
        lastTriggerStayFrame_ == Time.frameCount;

    private void Awake()
    {
        gameObject.SetLayer("PushBoxOnly", false);
    }

    public void ScopePatternId(string scopePatternId)
    {
        ScopePatternIds = new string[] {scopePatternId};
    }

    public void ScopePatternId(params string[] scopePatternIds)
    {
        ScopePatternIds = scopePatternIds;
    }

    private void OnTriggerStay(Collider other)
    {
        // The first stay after the interval opens a sampling frame, and later stays in that same
        // frame pass via frameUpdateNow, so every overlap is collected. If a batch is recorded at
        // frame 100, the next one starts at frame 106.
        if (frameUpdateNow || (lastTriggerStayFrame_ + sensorIntervalFrame_ <= Time.frameCount))
        {
            lastTriggerStayFrame_ = Time.frameCount;
            colliders_.Add(other);
        }
    }

    void Update()
    {
        if (frameUpdateNow == false) { return; }
        
        foreach (var c in colliders_)
        {
            if (c == null) { continue; }
            
            if (AppUtil.TryGetFigureByFigureTag(c.gameObject, out IReadOnlyFigure figure))
            {
                foreach (var scopePatternId in ScopePatternIds)
                {
                    if (figure.Data.MatchScopePattern(scopePatternId, OwnerFigureId))
                    {
                        // OnAction must be set before a match occurs; break keeps one collider
                        // from firing twice when several patterns match.
                        OnAction.Invoke(figure);
                        break;
                    }
                }
            }
        }

        if (colliders_.Valid())
        {
            colliders_.Clear();
            OnReset?.Invoke();
        }
    }
}
