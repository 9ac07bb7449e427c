/*
 * Fades a monster-region figure out when it leaves the set of figures around the player and back
 * in when it returns, skipping dead, hidden, infighting and boss figures. In window camera mode
 * the wider all-around list decides. isMaterialSet_ tracks whether the figure is shown; leaving
 * starts a 1000 ms delayed fade-out that a return can cancel.
 */
using System.Collections.Generic;
using System.Linq;
using Command;
using Common;
using Cysharp.Threading.Tasks;
using CharacterSystem;
using System;
using UnityEngine;
using System.Threading;
using Quabetro.Middleware;
using Game;
using UniRx;

public class FigureVisible : FigureCommandResponseHandler {
    private bool isMaterialSet_ = true;
    private int hideWaitMillisecond_ = 1000;
    private CancellationTokenSource visibleFadeOutCts_ = new CancellationTokenSource();
    private UniTask visibleFadeOutTask_ = UniTask.CompletedTask;

    protected override void afterInit() { }

    public override void SetupSubscribe() { }

    private void Update() {
        if (!figureData_.IsDeath && figure_.Visible && !figureData_.Infight) {
            if (figureData_.IsBoss || !figureData_.IsSameRegion(FigureRegionType.MonsterRegion)) {
                return;
            }
            IEnumerable<int> idList = GameMaster.Player.Figure.AroundFigureIds;
            if (GameMaster.ReadField.Camera.ContainsCameraMode(CameraInfo.CameraMode.Window)) {
                idList = GameMaster.Player.Figure.AroundAllFigureIds;
            }
            if (idList.Contains(figure_.FigureId)) {
                // A pending fade-out is left to finish first; the fade-in runs only if the
                // fade-out material process completed, since during the delay the task reads as
                // canceled and the figure was never faded.
                if (isMaterialSet_ == false && visibleFadeOutTask_.Status != UniTaskStatus.Pending) {
                    isMaterialSet_ = true;
                    visibleFadeOutCts_.Cancel();
                    if (visibleFadeOutCts_.IsCancellationRequested && visibleFadeOutTask_.Status == UniTaskStatus.Succeeded) {
                        figure_.Avatar.MaterialPainter.DoMaterialProcess("OnVisibleFadeIn",
                            MaterialSettingEventResponse.Types.Type.Change,
                            figure_.GameObject,
                            figure_.Template.Avatar.AvatarKey).Forget();
                    }
                }
            } else {
                if (isMaterialSet_ == true) {
                    isMaterialSet_ = false;
                    visibleFadeOut().Forget();
                }
            }
        }
    }

    private async UniTask visibleFadeOut() {
        visibleFadeOutCts_ = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy());
        // Marks the task as not pending while the delay runs, so a return during the delay cancels
        // it at once.
        visibleFadeOutTask_ = UniTask.FromCanceled();
        await UniTask.Delay(hideWaitMillisecond_, cancellationToken: visibleFadeOutCts_.Token);
        visibleFadeOutTask_ = figure_.Avatar.MaterialPainter.DoMaterialProcess("OnVisibleFadeOut",
            MaterialSettingEventResponse.Types.Type.Change,
            figure_.GameObject,
            figure_.Template.Avatar.AvatarKey);
    }
}
