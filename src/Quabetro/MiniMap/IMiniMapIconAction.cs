/*
 * Switches a minimap icon among the unexplored, default, used and locked states.
 */
namespace Quabetro.MiniMap
{
    public interface IMiniMapIconAction
    {
        void SetToUnexplore();
        
        void SetToDefault();
        
        void SetToUsed();

        void SetToLock();
    }
}
