/*
 * Search result for one nearby figure; Figure resolves FigureId through Field.Instance on each
 * read.
 */
namespace Game
{
    public struct AroundSearchData
    {
        public int FigureId;
        public bool IsVisible;
        public bool InSight;
        public float Distance;

        public IReadOnlyFigureModel Figure => Field.Instance.GetFigure(FigureId);
    }
}
