/*
 * Tile kinds for the meta floor. The values are explicit and not contiguous: room kinds run from 2
 * to 5, corridors sit at 22 and 23, and start and stair sit at 41 and 42. A new entry therefore
 * needs its own number chosen so that it matches no existing value.
 */
namespace Quabetro.Dungeon.Tiled.MetaMap
{
    /// <summary>
    ///     メタフロア用のタイルタイプ
    /// </summary>
    public enum TileTypes
    {
        Void = 1,
        Room = 2, // 3x3のマップチップセルサイズを持つ。多くの属性が部屋に対して行われる。
        AdditionalRoomPrimary = 3, // Room同様に3x3・部屋内の色変化や主属性の切り替えに用いられる
        AdditionalRoomSecondary = 4, // Room同様に3x3・部屋内の色変化や副属性の切り替えに用いられる
        Hub = 5,

        AreaSet = 6, // 今のところはVoidベースで敵などもすり抜ける。
        Ladder = 7,
        Corridor = 22, // 1x1通路のマップチップセルサイズを持つ。基本的にそのまま転置している。
        AdditionalCorridor = 23, // 1x1 追加通路。
        Start = 41,
        Stair = 42,
    }
}
