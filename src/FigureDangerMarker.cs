/*
 * Places a ground marker under a figure and shrinks it as the figure rises. afterInit starts
 * creating the marker asynchronously, and a position constraint then makes it follow the figure on
 * X and Z only. Update rescales it each frame while it is active. The creation task and the leave
 * handler share marker_ and hasLeftWorld_, so the marker is destroyed whichever of them finishes
 * last.
 */
using Cysharp.Threading.Tasks;
using Command;
using Game;
using UnityEngine;
using UnityEngine.Animations;
using UniRx;
using BehaviorDesigner.Runtime.Tasks.Unity.Timeline;

public class FigureDangerMarker : FigureCommandResponseHandler
{
    //--- Field ---
    private Transform marker_;
    /// <summary>
    /// Twice the capsule push box radius. It stays 0 when the push box is not a CapsuleCollider,
    /// which makes Update scale the marker to zero.
    /// </summary>
    private float markerRadius_;
    private bool hasLeftWorld_;

    //--- Method ---

    
    
    protected override void afterInit()
    {
        createMarker().Forget();
        
    }

    public override void SetupSubscribe()
    {
        // AddTo disposes the subscription when this GameObject is destroyed.
        figureViewModel_.OnLeaveFromWorld.Subscribe(leaveFromWorld).AddTo(gameObject);
    }

    private void leaveFromWorld(LeaveFromWorldResponse a)
    {
        // If the asynchronous marker creation has not assigned marker_ yet, the marker is
        // destroyed once creation completes.
        hasLeftWorld_ = true;
        if (marker_ != null)
        {
            Destroy(marker_.gameObject);
        }
    }

    private async UniTaskVoid createMarker()
    {
        var markerObject = await gameBoard_.CreateFieldUi("FigureDangerMarker");
        marker_ = markerObject.transform;
        if (hasLeftWorld_)
        {
            Destroy(marker_.gameObject);
            return;
        }

        // The constraint drives only X and Z, so this 0.05 height is kept.
        marker_.transform.position = new Vector3(0, 0.05f, 0);
        var bodyCollider = figure_.PushBox as CapsuleCollider;
        // Casting to object makes this a plain reference check, not UnityEngine.Object's
        // overloaded null comparison.
        if (bodyCollider as object != null)
        {
            markerRadius_ = bodyCollider.radius * 2.0f;
        }
        
        PositionConstraint constraint = markerObject.AddComponent<PositionConstraint>();
        constraint.translationAxis = Axis.X | Axis.Z;
        ConstraintSource src = new ConstraintSource
        {
            sourceTransform = transform,
            weight = 1f,
        };
        constraint.AddSource(src);
        constraint.constraintActive = true;
        marker_.gameObject.SetActive(false);
    }
    

    private void Update()
    {
        if (marker_ == null || !marker_.gameObject.activeSelf)
            return;
        
        // Height 0 gives 1 and the configured maximum height gives 0, then the value is clamped to
        // [0.2, 1]. With a maximum of 10, height 4 gives 0.6, and height 9 gives 0.1, which is
        // raised to 0.2.
        var scale = 1 - figureViewModel_.Figure.Position.Y / G.ActionConfig.ShadowScaleMaximumHeight;
        var value = Mathf.Max(0.2f, scale);
        value = Mathf.Min(1f, value);
        marker_.transform.localScale = Vector3.one * value * markerRadius_;
    }
}
