/*
 * Object that is initialized from a source Object through Setup.
 */
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon
{
    internal interface ITiledObject
    {
        void Setup(Object source);
    }
}
