/*
 * Holds a settable source of tile types and theme module types.
 */
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Theme
{
    public interface IOwnerTypeInfo
    {
        IEnableGetThemeTypes OwnerTypeInfo { get; set; }
    }
}
