/*
 * Declares a single parameterless Refresh method for implementers to provide.
 */
namespace Game
{
    public interface IRefreshMasterData
    {
        void Refresh();
    }
}
