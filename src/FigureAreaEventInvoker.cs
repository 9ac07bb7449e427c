/*
 * Relays area enter, stay and exit events to a handler on behalf of a figure. Every handler first
 * gets the figure's GameObject. Handlers that also implement IFigureAreaEventHandler then get the
 * figure, and player figures trigger a further player callback. The members are explicit interface
 * implementations, so they are reached only through IAreaEventInvoker.
 */
using UnityEngine;
using Quabetro.EventInvoker;

[RequireComponent(typeof(AreaEventInvoker))]

public class FigureAreaEventInvoker : FigureCommandResponseHandler, IAreaEventInvoker
{
  Vector3 IAreaEventInvoker.CenterPosition => figure_.CenterPosition;

  void IAreaEventInvoker.DoEnter(IAreaEventHandler eventHandler)
  {
    eventHandler.OnEnter(this.gameObject);

    if(eventHandler is IFigureAreaEventHandler figareEventHandler)
    {
      figareEventHandler.OnEnterByFigure(figure_);

      if(figureData_.IsPlayer)
      {
        figareEventHandler.OnEnterByPlayer(figure_);
      }
    }
  }

  void IAreaEventInvoker.DoStay(IAreaEventHandler eventHandler)
  {
    eventHandler.OnStay(this.gameObject);

    if(eventHandler is IFigureAreaEventHandler figareEventHandler)
    {
      figareEventHandler.OnStayByFigure(figure_);

      if(figureData_.IsPlayer)
      {
        figareEventHandler.OnStayByPlayer(figure_);
      }
    }
  }

  void IAreaEventInvoker.DoExit(IAreaEventHandler eventHandler)
  {
    eventHandler.OnExit(this.gameObject);

    if(eventHandler is IFigureAreaEventHandler figareEventHandler)
    {
      figareEventHandler.OnExitByFigure(figure_);

      if(figureData_.IsPlayer)
      {
        figareEventHandler.OnExitByPlayer(figure_);
      }
    }
  }
}
