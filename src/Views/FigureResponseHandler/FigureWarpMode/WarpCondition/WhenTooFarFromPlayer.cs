/*
 * Trigger for a figure for which WithoutDistance returns true, tested against the player's
 * position and the configured WarpToPlayerDistance. The flag is re-evaluated every frame through
 * ObserveEveryValueChanged and filtered with TrueOnly. checkWarp then drops the trigger while
 * notWarpCondition holds, such as while the figure is dying or a boss is fighting.
 */
using System;
using Quabetro.Middleware;
using UnityEngine;
using UniRx;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    public class WhenTooFarFromPlayer : FigureWarpCondition
    {
        private bool isOutOfWarpDistance_ =>
            figure_.Data.Position.WithoutDistance(
                GameMaster.Player.Figure.Position,
                Game.G.PlayerConfig.WarpToPlayerDistance);

        private IObservable<bool> OnOutOfWarpDistance =>
            this.ObserveEveryValueChanged(f => f.isOutOfWarpDistance_)
                .TrueOnly();

        public override IDisposable SetSubscribe(Action action)
            => OnOutOfWarpDistance.Subscribe(_ => checkWarp(action));

        /// <summary>
        /// ワープ処理のためのチェック
        /// </summary>
        private void checkWarp(Action warpAction)
        {
            if (notWarpCondition())
                return;

            warpAction();
        }

        public WhenTooFarFromPlayer(IReadOnlyFigure figure) : base(figure)
        {
        }
    }
}
