/*
 * Gives the player figure's current position, converted to a Unity vector, as the warp reference
 * position.
 */
using Quabetro.Middleware;
using Views.FigureResponseHandler.FigureWarpMode;
using UnityEngine;

internal class PlayerNearPositionCalculator : IWarpPositionCalculator {
    public override Vector3 ReferencePosition {
        get => GameMaster.Player.Figure.Position.ToUnity();
        set => uselessPos_ = value;
    }

    private Vector3 uselessPos_;
}
