/*
 * Trigger that warps a figure after it has stayed out of view for OutOfCameraWarpSecond.
 * Visibility changes start or cancel a delay; when the delay completes, toWarp_ emits and the
 * subscribed action runs.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UnityEngine;
using UniRx;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    public class WhenInvisible : FigureWarpCondition
    {
        private CancellationTokenSource inVisibleWarpCancel_;

        private IObservable<bool> OnVisible => this.ObserveEveryValueChanged(f => f.figure_.Visible);

        private Subject<Unit> toWarp_ = new Subject<Unit>();

        public WhenInvisible(IReadOnlyFigure figure) : base(figure)
        {
        }

        public override IDisposable SetSubscribe(Action action)
        {
            // The visibility watch lasts until the figure is destroyed; the returned handle
            // removes only the action subscription.
            _ = OnVisible.Subscribe(v => onVisible(v).Forget())
                .AddTo(figure_.CancellationTokenWhenDestroyed);
            return toWarp_.Subscribe(_ => action());
        }

        private async UniTask onVisible(bool currentVisible)
        {
            if (currentVisible)
            {
                inVisibleWarpCancel_?.Cancel();
                return;
            }

            // The exceptions are checked once, when the figure turns invisible, and not again when
            // the delay ends.
            if (isExceptCondition()) return;

            WarpRule.Log($"Warp On Visible : {currentVisible}");

            // A newer invisibility restarts the timer. The delay is in whole milliseconds, so
            // 1.2345 seconds becomes 1234. On cancellation, Delay throws and OnNext is never
            // reached.
            inVisibleWarpCancel_?.Cancel();
            inVisibleWarpCancel_ = new CancellationTokenSource();
            var second = Game.G.PlayerConfig.OutOfCameraWarpSecond;
            var onDestroyCancel = figure_.CancellationTokenWhenDestroyed;
            var cts = CancellationTokenSource.CreateLinkedTokenSource(inVisibleWarpCancel_.Token, onDestroyCancel);
            await UniTask.Delay((int)(second * 1000), cancellationToken: cts.Token);

            toWarp_.OnNext(Unit.Default);
        }

        private bool isExceptCondition()
        {
            if (notWarpCondition())
                return true;

            // 演出中はワープしない
            if (figure_.Data.IsInPerformance)
                return true;
            
            return false;
        }
    }
}
