/*
 * Holds a search radius and fan angle. Zero gives both as 0, and the two factories copy either the
 * normal or the in-fight pair from a FigureSearchInfo record.
 */
using Master;

namespace Game
{
    public struct SearchInfo
    {
        public float Range; // 索敵範囲の半径
        public float Angle; // 索敵範囲の扇の角度
        public static SearchInfo Zero => new();

        public static SearchInfo CreateForNormal(FigureSearchInfo info)
        {
            return new SearchInfo
            {
                Range = info.NormalSearchRange,
                Angle = info.NormalSearchAngle
            };
        }
        public static SearchInfo CreateForInfight(FigureSearchInfo info)
        {
            return new SearchInfo
            {
                Range = info.InfightSearchRange,
                Angle = info.InfightSearchAngle
            };
        }
    }
}
