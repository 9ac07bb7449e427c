/*
 * Captures the 3x3 block of tile types and heights around one cell of a Layer and HeightMap, and
 * derives from it the neighbour summaries used to choose map pieces. The constructor copies the
 * init data, reads all nine cells, then builds InnerDirection and OuterDirection from those
 * arrays. FlagData collects string flags: GroundCheck adds Has_Ground, and HasGroundCheck turns
 * that into HeightType_DownPart, so HasGroundCheck must run after GroundCheck. PatternId stays -1
 * until SetPatternId is called.
 */
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData.Flag;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    /// <summary>
    /// 対象の地形パターン情報を格納する
    /// </summary>
    public abstract class AroundTileDataBase
    {
        /// <summary>
        /// 利用済みとみなすタイルの種類
        /// </summary>
        public int UsedTile = (int)TileTypes.Void;
        public TileTypes CenterTileType { get; protected set; }
        /// <summary>
        /// Indexed [y, x] with [1, 1] as the centre; row 0 holds y - 1 and column 0 holds x - 1.
        /// For a centre at (10, 4), [0, 0] is (9, 3) and [2, 2] is (11, 5).
        /// </summary>
        public int[,] AroundTileTypes { get; protected set; } = new int[3, 3];

        /// <summary>
        /// Heights of the same nine cells with the same indexing. A centre value above zero is what
        /// HasHeightMap tests.
        /// </summary>
        public int[,] AroundHeightMapInfo { get; protected set; } = new int[3, 3];

        /// <summary>
        /// 中央に高さ情報があるならtrue
        /// </summary>
        public bool HasHeightMap => AroundHeightMapInfo[1, 1] > 0;
        /// <summary>
        /// 生のAroundTileTypes
        /// </summary>
        public List<int> RawAroundTileTypes { get; protected set; } = new List<int>();
        public Layer Layer { get; protected set; }

        public HeightMap HeightMap { get; protected set; }

        public UnityEngine.Vector2Int CenterPosition { get; protected set; }

        public FlagData FlagData { get; protected set; } = new FlagData();

        public int PatternId { get; protected set; } = -1;

        public MapChipCatalogs MapChipCatalogs { get; protected set; }

        public BaseInnerFourDirection InnerDirection { get; protected set; }

        public BaseOuterFourDirection OuterDirection { get; protected set; }
        /// <summary>
        /// Tile types treated as a different style of the centre's kind. Subclasses fill it with
        /// the other members of their catalog.
        /// </summary>
        public List<int> DiffStyleTileTypes { get; protected set; } = new List<int>();


        /// <summary>
        /// Reads the nine cells in row-major order, so RawAroundTileTypes ends with nine entries
        /// and the centre at index 4.
        /// </summary>
        public AroundTileDataBase(AroundTileInitData data)
        {
            MapChipCatalogs = data.MapChipCatalogs;
            CenterTileType = data.CenterTileType;
            Layer = data.Layer;
            HeightMap = data.HeightMap;
            CenterPosition = data.CenterPosition;
            for(var y = 0; y < 3; y++)
            {
                for(var x = 0; x < 3; x++)
                {
                    AroundTileTypes[y, x] = data.Layer.Get(data.CenterPosition.x + x - 1, data.CenterPosition.y + y - 1);
                    AroundHeightMapInfo[y, x] = data.HeightMap.Get(data.CenterPosition.x + x - 1, data.CenterPosition.y + y - 1);
                    RawAroundTileTypes.Add(AroundTileTypes[y, x]);
                }
            }

            // Both summaries read AroundTileTypes and AroundHeightMapInfo, so these calls must
            // stay after the loop that fills them.
            InnerDirection = GetBaseInnerFourDirection();
            OuterDirection = GetBaseOuterFourDirection();
        }

        public void SetPatternId(int patternId)
        {
            PatternId = patternId;
        }

        /// <summary>
        /// Compares all nine cells against a 3x3 pattern indexed the same way. It returns this
        /// object on a full match, or null at the first differing cell, so the caller can use the
        /// result directly as the matched data.
        /// </summary>
        public AroundTileDataBase IsSame(int[,] aroundTileType)
        {
            for(var y = 0; y < 3; y++)
            {
                for(var x = 0; x < 3; x++)
                {
                    if(AroundTileTypes[y, x] != aroundTileType[y, x])
                    {
                        return null;
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// True when the given height equals the centre's height. The direction summary uses it to
        /// compare each side's height with the centre.
        /// </summary>
        public bool IsHeightSameWithCenter(int value)
        {
            return AroundHeightMapInfo[1, 1] == value;
        }

        /// <summary>
        /// Searches all nine cells, so a match can come from the centre itself.
        /// </summary>
        public bool IsTargetTileAtTypeAround(TileTypes tileType)
        {
            return RawAroundTileTypes.Contains((int)tileType);
        }

        public bool IsTargetTileAtTypeAround(int tileType)
        {
            return RawAroundTileTypes.Contains(tileType);
        }

        /// <summary>
        /// Empty in the base class, so calling it on a type that does not override it has no
        /// effect.
        /// </summary>
        public virtual void FlagCheck(MapChipCatalogs catalogs)
        {

        }

        public virtual void RotationCheck()
        {

        }

        /// <summary>
        /// Adds Has_Ground when any of checkTiles occurs among the nine cells, centre included.
        /// </summary>
        public void GroundCheck(int[] checkTiles) 
        {
            if(checkTiles.AnyFast(i => IsTargetTileAtTypeAround(i)))
            {
                FlagData.AddFlag(CommonWallFlags.Has_Ground.ToString());
            }
        }

        /// <summary>
        /// Only has an effect once GroundCheck has added Has_Ground.
        /// </summary>
        public void HasGroundCheck()
        {
            if(FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString()))
            {
                FlagData.AddFlag(CommonWallFlags.HeightType_DownPart.ToString());
            }
        }


        /// <summary>
        /// Steps from startPosition in one direction and counts the consecutive cells whose type
        /// equals the centre type, stopping at the first cell that differs. For a centre at (5, 5)
        /// where (6, 5) and (7, 5) match and (8, 5) does not, stepping right returns 2. A zero
        /// direction returns length at once, which keeps the recursion from repeating on the same
        /// cell.
        /// </summary>
        private int calculateDirectionLength(UnityEngine.Vector2Int startPosition, UnityEngine.Vector2Int direction, int length)
        {
            var target = startPosition + direction;
            if(target == startPosition)
            {
                return length;
            }
            var tileType = Layer.Get(target.x, target.y);
            if(tileType == (int)CenterTileType)
            {
                return calculateDirectionLength(target, direction, length + 1);
            }
            return length;
        }

        /// <summary>
        /// Up reads row 0 (y - 1), which matches the Vector2Int.down step used for UpLength. When
        /// the centre has a height, a side counts as present only if it shares both the centre's
        /// type and its height. Otherwise only the type is compared.
        /// </summary>
        protected virtual BaseInnerFourDirection GetBaseInnerFourDirection()
        {
            var centerTileType = (int)CenterTileType;
            return new BaseInnerFourDirection
            {
                Up = AroundTileTypes[0, 1],
                Down = AroundTileTypes[2, 1],
                Left = AroundTileTypes[1, 0],
                Right = AroundTileTypes[1, 2],
                HasUp = HasHeightMap ? IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) && centerTileType == AroundTileTypes[0, 1] : centerTileType == AroundTileTypes[0, 1],
                HasDown = HasHeightMap ? IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]) && centerTileType == AroundTileTypes[2, 1] : centerTileType == AroundTileTypes[2, 1],
                HasLeft = HasHeightMap ? IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) && centerTileType == AroundTileTypes[1, 0] : centerTileType == AroundTileTypes[1, 0],
                HasRight = HasHeightMap ? IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) && centerTileType == AroundTileTypes[1, 2] : centerTileType == AroundTileTypes[1, 2],
                
                UsedUp = UsedTile == AroundTileTypes[0, 1],
                UsedDown = UsedTile == AroundTileTypes[2, 1],
                UsedLeft = UsedTile == AroundTileTypes[1, 0],
                UsedRight = UsedTile == AroundTileTypes[1, 2],

                IsDiffStyleUp = DiffStyleTileTypes.Contains(AroundTileTypes[0, 1]),
                IsDiffStyleDown = DiffStyleTileTypes.Contains(AroundTileTypes[2, 1]),
                IsDiffStyleLeft = DiffStyleTileTypes.Contains(AroundTileTypes[1, 0]),
                IsDiffStyleRight = DiffStyleTileTypes.Contains(AroundTileTypes[1, 2]),

                UpLength = calculateDirectionLength(CenterPosition, UnityEngine.Vector2Int.down, 0),
                DownLength = calculateDirectionLength(CenterPosition, UnityEngine.Vector2Int.up, 0),
                LeftLength = calculateDirectionLength(CenterPosition, UnityEngine.Vector2Int.left, 0),
                RightLength = calculateDirectionLength(CenterPosition, UnityEngine.Vector2Int.right, 0)
            };
        }

        /// <summary>
        /// Diagonal counterpart of the inner summary. Unlike the inner summary, presence here
        /// compares tile type only, ignores height and computes no run lengths.
        /// </summary>
        protected virtual BaseOuterFourDirection GetBaseOuterFourDirection()
        {
            var centerTileType = (int)CenterTileType;
            return new BaseOuterFourDirection
            {
                LeftUp = AroundTileTypes[0, 0],
                LeftDown = AroundTileTypes[2, 0],
                RightUp = AroundTileTypes[0, 2],
                RightDown = AroundTileTypes[2, 2],
                HasLeftUp = centerTileType == AroundTileTypes[0, 0],
                HasLeftDown = centerTileType == AroundTileTypes[2, 0],
                HasRightUp = centerTileType == AroundTileTypes[0, 2],
                HasRightDown = centerTileType == AroundTileTypes[2, 2],
                UsedLeftUp = UsedTile == AroundTileTypes[0, 0],
                UsedLeftDown = UsedTile == AroundTileTypes[2, 0],
                UsedRightUp = UsedTile == AroundTileTypes[0, 2],
                UsedRightDown = UsedTile == AroundTileTypes[2, 2],

                IsDiffStyleLeftUp = DiffStyleTileTypes.Contains(AroundTileTypes[0, 0]),
                IsDiffStyleLeftDown = DiffStyleTileTypes.Contains(AroundTileTypes[2, 0]),
                IsDiffStyleRightUp = DiffStyleTileTypes.Contains(AroundTileTypes[0, 2]),
                IsDiffStyleRightDown = DiffStyleTileTypes.Contains(AroundTileTypes[2, 2])
            };
        }
    }
}
