/*
 * Shows a field marker under a figure. Its role depends on the static IsDirection flag. In
 * direction mode a direction sprite is shown from creation and turned toward the figure's target
 * each frame. Otherwise the mode sprite stays hidden until a plan change names Rush, Grab or Jump,
 * which tints and shows it, and an empty plan hides it again. The marker is created asynchronously
 * in afterInit, follows the figure on X and Z through a position constraint, and is destroyed when
 * the figure leaves the world.
 */
using Cysharp.Threading.Tasks;
using Command;
using Game;
using UnityEngine;
using UnityEngine.Animations;
using UniRx;
using BehaviorDesigner.Runtime.Tasks.Unity.Timeline;

public class FigureModeMarker : FigureCommandResponseHandler
{
    /// <summary>
    /// Static, so one value governs every instance. It is read when a marker is created (which
    /// prefab is loaded and whether it starts visible) and every frame in Update.
    /// </summary>
    public static bool IsDirection = false;

    //--- Field ---
    private Transform marker_;
    SpriteRenderer spriteRenderer_;

    //--- Method ---
    protected override void afterInit()
    {
        createFormationMarker().Forget();
    }

    public override void SetupSubscribe()
    {
        figureViewModel_.OnLeaveFromWorld.Subscribe(leaveFromWorld).AddTo(gameObject);
        figureViewModel_.OnChangePlan.Subscribe(doChangePlan).AddTo(gameObject);
    }

    private void leaveFromWorld(LeaveFromWorldResponse a)
    {
        if (marker_ != null)
            Destroy(marker_.gameObject);
    }

    private void doChangePlan(ChangePlanResponse res)
    {
        // An empty plan hides the marker once it has been created.
        if (string.IsNullOrEmpty(res.PlanKey))
        {
            // マーカーがあるなら非表示にする
            if (marker_ != null)
                marker_.gameObject.SetActive(false);
            return;
        }

        // Set when the plan key matches one of the special markers below. A plan that matches none
        // leaves both the marker's visibility and its color unchanged.
        bool isIgnorePlan = false;

        // 特殊なマーカーは色を変える
        if (res.PlanKey.Contains("Rush"))
        {
            isIgnorePlan = true;
            spriteRenderer_.color = new Color32(255, 170, 0, 255);
        }
        if (res.PlanKey.Contains("Grab"))
        {
            isIgnorePlan = true;
            spriteRenderer_.color = Color.green;
        }

        // 飛翔
        if (res.PlanKey.Contains("Jump"))
        {
            isIgnorePlan = true;
            spriteRenderer_.color = Color.red;
        }

        if (isIgnorePlan)
        {
            // マーカーがあるなら表示にする
            marker_.gameObject.SetActive(true);
        }
    }

    private async UniTaskVoid createFormationMarker()
    {
        // The prefab name follows IsDirection at the moment the marker is created, so changing the
        // flag later does not swap an existing marker.
        var markerObject = await gameBoard_.CreateFieldUi(IsDirection ? "FigureDirectionMarker" : "FigureModeMarker");
        marker_ = markerObject.transform;

        marker_.transform.position = new Vector3(0, 0.05f, 0);
        spriteRenderer_ = markerObject.GetComponent<SpriteRenderer>();
        var bodyCollider = figure_.PushBox as CapsuleCollider;
        if (bodyCollider as object != null)
        {
            // The scale becomes the capsule diameter; a push box of any other collider type keeps
            // the prefab's scale.
            marker_.transform.localScale = Vector3.one * bodyCollider.radius * 2;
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

        // A direction marker is visible from the start, while a mode marker waits for a matching
        // plan change.
        if (IsDirection)
        {
            marker_.gameObject.SetActive(true);
        }
        else
        {
            marker_.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (figureViewModel_ == null)
            return;

        // 自分のモード
        if (IsDirection && marker_ != null && figureViewModel_.Figure.IsTargeting)
        {
            // Y is zeroed so the marker turns only around the vertical axis toward the target.
            Vector3 targetPosition = (figureViewModel_.Figure.TargetFigure.Position - figureViewModel_.Figure.Position).ToUnity();
            targetPosition.y = 0;
            Quaternion targetDirection = Quaternion.LookRotation(targetPosition);

            // After LookRotation, the extra 90° about X lays the sprite flat on the ground while
            // it keeps facing the target.
            targetDirection *= Quaternion.Euler(90, 0, 0);
            marker_.rotation = targetDirection;
        }
    }
}
