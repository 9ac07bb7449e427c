/*
 * Base for warp triggers: each one holds a figure and, through SetSubscribe, calls the given
 * action when its condition fires. notWarpCondition blocks warping while the figure is dying, or
 * while a boss exists and is in a fight.
 */
using System;
using Quabetro.Middleware;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    public abstract class FigureWarpCondition
    {
        protected IReadOnlyFigure figure_;
        public abstract IDisposable SetSubscribe(Action action);

        public FigureWarpCondition(IReadOnlyFigure figure)
        {
            figure_ = figure;
        }

        /// <summary>
        /// そもそもワープが動作してほしくない状況であるとき
        /// </summary>
        protected bool notWarpCondition()
        {
            if (figure_.Data.IsDying) return true;
            if (GameMaster.ReadField.ExistBoss && GameMaster.ReadField.Boss.Infight) return true;
            return false;
        }
    }
}
