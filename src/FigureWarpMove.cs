/*
 * Moves a figure to a goal position, either when its warp rule calls back or when the view model
 * publishes a position warp. Rule warps interrupt battle, wrap the move in performance start and
 * end, and wait one fixed update before resetting the fall position.
 */
using Cysharp.Threading.Tasks;
using System;
using Command;
using UnityEngine;
using UniRx;

public class FigureWarpMove : FigureCommandResponseHandler {
    private Views.FigureResponseHandler.FigureWarpMode.WarpCondition.WarpRule warpRule_;

    protected override void afterInit() {
        warpRule_ = new Views.FigureResponseHandler.FigureWarpMode.WarpCondition.WarpRule(
            Views.FigureResponseHandler.FigureWarpMode.WarpCondition.WarpRuleInfo.Default(
                figure_, (goal) => warp(goal).Forget()));
    }

    public override void SetupSubscribe() {
        warpRule_.StartSubscribe();
        figureViewModel_.OnPositionWarp
            .Subscribe(res => forceWarpToPosition(res.Position.ToUnity(), res.UseVisibleFade))
            .AddTo(gameObject);
    }

    private async UniTaskVoid warp(Vector3 goal) {
        figureViewModel_.InterruptBattleState();
        figureViewModel_.PerformanceStart();
        await UniTask.DelayFrame(1, PlayerLoopTiming.FixedUpdate);
        figureViewModel_.ResetFallPosition();
        await forceWarpToPosition(goal);
        figureViewModel_.PerformanceEnd();
    }

    private async UniTask forceWarpToPosition(Vector3 goalPosition, bool useVisibleFade = true) {
        log($"{figure_.GameObject.gameObject.name} が {goalPosition} にワープする");
        // The fade-out is awaited only for a visible figure; the fade-in afterwards is not
        // awaited, so the call returns right after moving.
        if (useVisibleFade && figure_.Visible) {
            await figure_.Avatar.MaterialPainter.FadeOut();
        }
        figure_.Transform.SetPosition(goalPosition);
        if (useVisibleFade) {
            figure_.Avatar.MaterialPainter.FadeIn().ForgetWithErrorHandling();
        }
    }
}
