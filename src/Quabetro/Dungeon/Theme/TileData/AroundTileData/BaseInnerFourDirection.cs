/*
 * Summarises the four orthogonal neighbours of a centre tile. For each side it records the tile
 * type, whether the side continues the centre (same type, and also same height when the centre has
 * one), whether it holds the used tile and whether it is a different style. It also records how
 * many matching tiles run outward from the centre. The helper methods fold the four sides into
 * single answers.
 */
namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{

    /// <summary>
    /// 対象のタイルタイプが縦横に存在するかどうかを記録する
    /// </summary>
    public class BaseInnerFourDirection
    {
        /// <summary>
        /// 上方向のタイルタイプ
        /// </summary>
        public int Up;

        /// <summary>
        /// 下方向のタイルタイプ
        /// </summary>
        public int Down;

        /// <summary>
        /// 左方向のタイルタイプ
        /// </summary>
        public int Left;

        /// <summary>
        /// 右方向のタイルタイプ
        /// </summary>
        public int Right;


        /// <summary>
        /// 上方向が存在するかどうか
        /// </summary>
        public bool HasUp;

        /// <summary>
        /// 下方向が存在するかどうか
        /// </summary>
        public bool HasDown;

        /// <summary>
        /// 左方向が存在するかどうか
        /// </summary>
        public bool HasLeft;

        /// <summary>
        /// 右方向が存在するかどうか
        /// </summary>
        public bool HasRight;

        public bool UsedUp;
        public bool UsedDown;
        public bool UsedLeft;
        public bool UsedRight;

        public bool IsDiffStyleUp;
        public bool IsDiffStyleDown;
        public bool IsDiffStyleLeft;
        public bool IsDiffStyleRight;


        /// <summary>
        /// Counts of consecutive centre-type tiles beyond the centre in each direction, not
        /// counting the centre itself. A value of 0 means the adjacent cell already differs.
        /// </summary>
        public int UpLength;
        public int DownLength;
        public int LeftLength;
        public int RightLength;
        /// <summary>
        /// 上下左右に存在するかどうか
        /// </summary>
        public bool HasAnyDirection()
        {
            return HasUp || HasDown || HasLeft || HasRight;
        }

        /// <summary>
        /// 利用済みの方向があるかどうかを確認する
        /// </summary>
        public bool HasAnyUsedDirection()
        {
            return UsedUp || UsedDown || UsedLeft || UsedRight;
        }

        /// <summary>
        /// 異なる方向があるかどうかを確認する
        /// </summary>
        public bool HasAnyIsDiffStyleDirection()
        {
            return IsDiffStyleUp || IsDiffStyleDown || IsDiffStyleLeft || IsDiffStyleRight;
        }

        /// <summary>
        /// Counts the sides without a continuing neighbour. With HasUp and HasLeft true and the
        /// other two false, the result is 2.
        /// </summary>
        public int UsableDirectionCount()
        {
            return (HasUp ? 0 : 1) + (HasDown ? 0 : 1) + (HasLeft ? 0 : 1) + (HasRight ? 0 : 1);
        }

        /// <summary>
        /// Compares only the four Has flags; types, usage, style and lengths are ignored.
        /// </summary>
        public bool IsSameDirection(BaseInnerFourDirection other)
        {
            return HasUp == other.HasUp && HasDown == other.HasDown && HasLeft == other.HasLeft && HasRight == other.HasRight;
        }
    }
}
