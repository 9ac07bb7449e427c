/*
 * Collects figure ids through Set and checks them together with Match.
 */
using System.Collections.Generic;
using System.Linq;
using Command;

namespace Quabetro.Gimmick
{
    /// <summary>
    /// object hashからfigure idを取った後、解析できるものたち
    /// </summary>
    public interface ILockableByFigure : IHasFigureHash
    {
        List<int> TargetIds { get; }
        bool Match(IReadOnlyFigure figure);
        /// <summary>
        /// An empty list gives false. For two ids where one fails Match, the result is false.
        /// </summary>
        bool AllMatch()
        {
            if (TargetIds.Count == 0)
            {
                return false;
            }
            return TargetIds.All(v => Match(GameManager.GameBoard.GetFigure(v)));
        }
        /// <summary>
        /// Ids are appended without a duplicate check.
        /// </summary>
        void IHasFigureHash.Set(IReadOnlyFigure figure)
        {
            TargetIds.Add(figure.FigureId);
        }
    }
}
