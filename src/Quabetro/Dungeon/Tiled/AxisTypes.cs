/*
 * Flag bits: Horizontal is 1 and Vertical is 2, so combining both gives 3.
 */
using System;

namespace Quabetro.Dungeon.Tiled {
    [Flags]
    public enum AxisTypes {
        Horizontal = 1, 
        Vertical = 1 << 1,
    }
}
