/*
 * Two alignment modes for dungeon tile placement, with Center as the zero default.
 */
namespace Quabetro.Dungeon.Tiled.Enums
{
    public enum Align
    {
        /** 枠の中心（通常は実施しない） */
        Center,

        /** 枠の内側（通路の幅以外） */
        Inside
    }
}
