/*
 * Which region a figure belongs to: neutral, player or monster, with zero meaning none.
 */
namespace Game
{
    public enum FigureRegionType
    {
        NoneFigureRegionType = 0,
        NeutralRegion = 1,
        PlayerRegion = 2,
        MonsterRegion = 3,       
    }
}
