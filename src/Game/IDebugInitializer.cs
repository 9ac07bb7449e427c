/*
 * Contract for debug-time setup applied to a figure model.
 */
namespace Game
{
    public interface IDebugInitializer
    {
        void DebugInit(FigureModel figure);
    }
}
