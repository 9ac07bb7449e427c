/*
 * Trigger that every five seconds compares the figure's PushBox height with the nearest navmesh
 * point, calling the action when the PushBox is more than 2.5 units below it.
 */
using System;
using Quabetro.Middleware;
using UnityEngine;
using UniRx;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    public class WhenLeaveNavmeshTimeout : FigureWarpCondition
    {
        private const int CHECK_INTERVAL_SECOND = 5;
        private const float VALID_OFFSET = -2.5f;
        
        public WhenLeaveNavmeshTimeout(IReadOnlyFigure figure) : base(figure)
        {
        }

        public override IDisposable SetSubscribe(Action action)
        {
            WarpRule.Log($"{figure_.GameObject.name} rule : WhenLeaveNavmeshTimeout set subscribe", Color.cyan);
            return Observable.Interval(TimeSpan.FromSeconds(CHECK_INTERVAL_SECOND))
                .Subscribe(_ => checkOnNavmesh(action));
        }

        private void checkOnNavmesh(Action warpAction)
        {
            var nearestInfo = NavmeshUtility.GetNearest(figure_.PushBox.transform.position, figure_, false);
            // Example: a PushBox at Y 1 with the nearest point at Y 4 gives -3, which is below
            // -2.5, so the action runs; Y 2 gives -2, so it does not. notWarpCondition is not
            // consulted here.
            if (figure_.PushBox.transform.position.y - nearestInfo.position.y < VALID_OFFSET)
            {
                warpAction();
            }
        }
    }
}
