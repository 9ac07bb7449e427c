/*
 * Trigger that calls the action each time the ambient events report that the player entered a
 * room; it does not consult notWarpCondition.
 */
using System;
using Quabetro.Middleware;
using UnityEngine;
using UniRx;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    public class WhenEnterRoom : FigureWarpCondition
    {
        private IObservable<AmbientEventType> OnEnterRoom =>
            GameMaster.Instance.OnAmbientEventNotice.Where(ev => ev == AmbientEventType.OnPlayerEnteredRoom);

        public WhenEnterRoom(IReadOnlyFigure figure) : base(figure)
        {
        }

        public override IDisposable SetSubscribe(Action action)
        {
            return OnEnterRoom.Subscribe(_ => { action(); });
        }
    }
}
