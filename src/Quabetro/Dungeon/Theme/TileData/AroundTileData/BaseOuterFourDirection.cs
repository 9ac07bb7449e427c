/*
 * Diagonal counterpart of the four-direction summary. For each of the four corner cells it holds
 * the tile type and whether the corner matches the centre type, holds the used tile, or is a
 * different style. The methods report whether any corner has each property.
 */
namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    public class BaseOuterFourDirection
    {
        public int LeftUp;
        public int LeftDown;
        public int RightUp;
        public int RightDown;
        /// <summary>
        /// Set by type alone; corner heights are not compared.
        /// </summary>
        public bool HasLeftUp;
        public bool HasLeftDown;
        public bool HasRightUp;
        public bool HasRightDown;


        public bool UsedLeftUp;
        public bool UsedLeftDown;
        public bool UsedRightUp;
        public bool UsedRightDown;

        public bool IsDiffStyleLeftUp;
        public bool IsDiffStyleLeftDown;
        public bool IsDiffStyleRightUp;
        public bool IsDiffStyleRightDown;

        public bool HasAnyDirection()
        {
            return HasLeftUp || HasLeftDown || HasRightUp || HasRightDown;
        }

        /// <summary>
        /// 利用済みの方向があるかどうかを確認する
        /// </summary>
        public bool HasAnyUsedDirection()
        {
            return UsedLeftUp || UsedLeftDown || UsedRightUp || UsedRightDown;
        }

        /// <summary>
        /// 異なる方向があるかどうかを確認する
        /// </summary>
        public bool HasAnyIsDiffStyleDirection()
        {
            return IsDiffStyleLeftUp || IsDiffStyleLeftDown || IsDiffStyleRightUp || IsDiffStyleRightDown;
        }
    }
}
