/*
 * Trigger for a figure separated vertically from the player by more than Map.CeilingHeight. The
 * flag is re-evaluated every frame through ObserveEveryValueChanged and filtered with TrueOnly,
 * and checkWarp drops the trigger while notWarpCondition holds.
 */
using System;
using Quabetro.Middleware;
using UnityEngine;
using UniRx;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    public class WhenHeightOffsetOverOneFloor : FigureWarpCondition
    {
        /// <summary>
        /// Example: a figure at Y 12 and the player at Y 2 give 10, which is compared with
        /// Map.CeilingHeight; the absolute value means being below the player counts too.
        /// </summary>
        private bool isHighOffsetOverOneFloor_ =>
            Mathf.Abs(figure_.Data.Position.Y - GameMaster.Player.Figure.Position.Y) > Map.CeilingHeight;
        private IObservable<bool> onOffsetOverOneFloor_ =>
            this.ObserveEveryValueChanged(f => f.isHighOffsetOverOneFloor_).TrueOnly();

        public WhenHeightOffsetOverOneFloor(IReadOnlyFigure figure) : base(figure)
        {
        }

        public override IDisposable SetSubscribe(Action action)
        {
            return onOffsetOverOneFloor_.Subscribe(_ => checkWarp(action));
        }

        private void checkWarp(Action warpAction)
        {
            if (notWarpCondition())
                return;
            
            warpAction();
        }
    }
}
