/*
 * Adds figure- and player-specific area callbacks; each has an empty default body, so implementers
 * override only those they need.
 */
using Quabetro.EventInvoker;

public interface IFigureAreaEventHandler : IAreaEventHandler
{
  public void OnEnterByFigure(IReadOnlyFigure figure) {}
  public void OnExitByFigure(IReadOnlyFigure figure) {}

  public void OnEnterByPlayer(IReadOnlyFigure figure) {}
  public void OnExitByPlayer(IReadOnlyFigure figure) {}

  public void OnStayByFigure(IReadOnlyFigure figure) {}
  public void OnStayByPlayer(IReadOnlyFigure figure) {}
}
