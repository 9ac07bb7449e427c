/*
 * Sorts a wall tile into a shape class from the 3x3 grid of tile types around it, and records the
 * result as string flags for a later rotation pass. FlagCheck runs the optional ground checks,
 * then the end-point test, then one shape from a fixed priority chain (cross, T, corner, single
 * grid, horizontal, vertical, else replace). The Is* wrappers add their ObjectType flag as a side
 * effect and return the test result. SingleCheck and DoubleCheck then add SideDirection and FaceTo
 * flags. RotationCheck reads these flags back, so it must run after FlagCheck on the same
 * FlagData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData.Flag;
using UnityEngine;
using Util = Quabetro.Dungeon.Tiled.Util;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    /// <summary>
    /// Shape tests read AroundTileTypes as [x, y], where [0,1] is left, [2,1] is right, [1,0] is
    /// top and [1,2] is down. The Sub methods are virtual, so subclasses can change a shape's test
    /// without changing the flag it adds.
    /// </summary>
    internal abstract class WallRuleAroundTileData : AroundTileDataBase
    {
        /// <summary>
        /// When true, FlagCheck runs the ground checks before any shape test. Subclasses can
        /// override it to false to skip both calls.
        /// </summary>
        public virtual bool CheckGround => true;
        public WallRuleAroundTileData(AroundTileInitData data) : base(data)
        {
        }

        /// <summary>
        /// Flags build up in FlagData and are never cleared here. A tile can pass IsEndPoint and
        /// also get a second ObjectType flag from the chain below, because the end-point block and
        /// the chain are separate if-statements. The branch bodies are empty because each Is*,
        /// SingleCheck and DoubleCheck call already adds its flags. The chain exists only to pick
        /// which tests run next.
        /// </summary>
        public override void FlagCheck(MapChipCatalogs catalogs)
        {
            // 壁用の当たり判定
            // 地面かのチェック
            if (CheckGround)
            {
                // The floor type list comes from the catalogs passed in. GroundCheck is called
                // before HasGroundCheck here.
                GroundCheck(catalogs.FloorTypes);
                HasGroundCheck();
            }

            // 突端か
            if (IsEndPoint())
            {
                // 単体か
                if (SingleCheck())
                {
                }
                // 2個か
                else if (DoubleCheck())
                {
                }
                // 何も合致しなかった
                else
                {
                }
            }
            // 優先順の事情で統合できない
            // 十字か
            if (IsCross())
            {
            }
            // 単体か
            else
            {
                // T字路か
                if (IsTRoad())
                {
                }
                // L字か
                else if (IsCorner())
                {
                }
                // 孤立グリッドか
                else if (IsSingleGrid())
                {
                }
                // 横棒か
                else if (IsHorizontalStraight())
                {
                    // 単体か
                    if (SingleCheck())
                    {
                    }
                    // 2個か
                    else if (DoubleCheck())
                    {
                    }
                    // 何も合致しなかった
                    else
                    {
                    }
                }
                // 縦棒か
                else if (IsVerticalStraight())
                {
                    // 単体か
                    if (SingleCheck())
                    {
                    }
                    // 2個か
                    else if (DoubleCheck())
                    {
                    }
                    // 何も合致しなかった
                    else
                    {
                    }
                }
                // まだ見つかってない場合はReplaceとする。
                else
                {
                    // Logs the centre type, position and raw neighbour types before the tile is
                    // marked for replacement, so tiles that no shape matched can be found in the
                    // dump layer.
                    Debug.Log($"{CenterTileType} | DumpLayer.tmx Tile Position:{CenterPosition} | {string.Join(',', RawAroundTileTypes)}");

                    // Reached only when no shape in the chain matched, so IsTileForReplace marks a
                    // tile with no ObjectType flag from this chain.
                    TileForReplace();
                }
            }
        }

        /// <summary>
        /// Works out which single side of the wall is open and adds SideDirection_Single plus a
        /// FaceTo flag. The first matching case wins, in the order Down, Up, Right, Left. Returns
        /// false when no case matches or when a straight run is connected on both ends.
        /// </summary>
        public virtual bool SingleCheck()
        {
            TileTypes leftTileType = (TileTypes) AroundTileTypes[0, 1];
            // A type value of 0 or Abyss counts as nothing connected on that side. The same rule
            // is repeated for all four sides.
            var hasNothingLeft = (int) leftTileType == 0 || leftTileType == TileTypes.Abyss;

            TileTypes rightTileType = (TileTypes) AroundTileTypes[2, 1];
            var hasNothingRight = (int) rightTileType == 0 || rightTileType == TileTypes.Abyss;

            TileTypes topTileType = (TileTypes) AroundTileTypes[1, 0];
            var hasNothingTop = (int) topTileType == 0 || topTileType == TileTypes.Abyss;

            TileTypes downTileType = (TileTypes) AroundTileTypes[1, 2];
            var hasNothingDown = (int) downTileType == 0 || downTileType == TileTypes.Abyss;

            // The four diagonals are only checked for floor. They break ties when both sides on
            // one axis are empty.
            var hasGroundLeftDown = AroundTileTypes[0, 2].IsFloor();
            var hasGroundRightDown = AroundTileTypes[2, 2].IsFloor();
            var hasGroundLeftUp = AroundTileTypes[0, 0].IsFloor();
            var hasGroundRightUp = AroundTileTypes[2, 0].IsFloor();

            // If both horizontal neighbours are wall types and both are connected, the tile sits
            // in the middle of a run and has no single open side.
            if (Tiled.Util.IsWallTypes(InnerDirection.Left) && Tiled.Util.IsWallTypes(InnerDirection.Right))
            {
                if (!hasNothingLeft && !hasNothingRight) // 左右両方が接続している
                {
                    return false;
                }
            }

            if (Tiled.Util.IsWallTypes(InnerDirection.Up) && Tiled.Util.IsWallTypes(InnerDirection.Down))
            {
                if (!hasNothingTop && !hasNothingDown) // 上下両方が接続している
                {
                    return false;
                }
            }

            // Because && binds tighter than ||, this matches either "only the left is empty" or
            // "left and right are both empty and a right diagonal is floor". Example: left = 0 and
            // right, top and down are walls, so the result is Single plus FaceTo_Down.
            if (hasNothingLeft && !hasNothingRight && !hasNothingTop && !hasNothingDown || (hasNothingLeft && hasNothingRight &&
                    (hasGroundRightDown || hasGroundRightUp)))
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                return true;
            }
            else if (hasNothingRight && !hasNothingLeft && !hasNothingTop && !hasNothingDown || (hasNothingLeft && hasNothingRight &&
                    (hasGroundLeftUp || hasGroundLeftDown)))
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                return true;
            }
            else if (hasNothingTop && !hasNothingLeft && !hasNothingRight && !hasNothingDown || (hasNothingTop && hasNothingDown &&
                    (hasGroundLeftDown || hasGroundRightDown)))
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                return true;
            }
            else if (hasNothingDown && !hasNothingLeft && !hasNothingRight && !hasNothingTop || (hasNothingTop && hasNothingDown &&
                    (hasGroundLeftUp || hasGroundRightUp)))
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                return true;
            }

            return false;
        }
        
        
        /// <summary>
        /// Walks from startPosition one step at a time along checkDirection. It returns true at the
        /// first cell whose tile id is not 0, and false once the walk leaves the layer. The start
        /// cell itself is never tested. Recursion depth is at most the layer's Width or Depth.
        /// </summary>
        private bool hasAnyTileInDirection(Vector2Int startPosition, Vector2Int checkDirection)
        {
            var checkPosition = startPosition + checkDirection;

            // 選択位置がマップ外ならfalse
            if (checkPosition.x < 0 || !(checkPosition.x < Layer.Width))
            {
                return false;
            }

            if (checkPosition.y < 0 || !(checkPosition.y < Layer.Depth))
            {
                return false;
            }

            var findTileId = Layer.Get(checkPosition.x, checkPosition.y);

            // Tileがないなら次の位置を探す
            if (findTileId == 0)
            {
                // An empty cell (id 0) does not end the search. The walk goes on one more step in
                // the same direction.
                return hasAnyTileInDirection(checkPosition, checkDirection);
            }

            return true;
        }
        
        
        /// <summary>
        /// Returns true only for a floor on both opposite sides with none on the other axis. In
        /// that case it adds SideDirection_Double. Otherwise it may still add Single plus a FaceTo
        /// flag for straight walls, but it returns false either way.
        /// </summary>
        public virtual bool DoubleCheck()
        {
            var hasGroundLeft = AroundTileTypes[0, 1].IsFloor();
            var hasGroundRight = AroundTileTypes[2, 1].IsFloor();
            var hasGroundTop = AroundTileTypes[1, 0].IsFloor();
            var hasGroundDown = AroundTileTypes[1, 2].IsFloor();

            // && binds tighter than ||. This means (floor left and right, none up or down) or
            // (floor up and down, none left or right).
            if (hasGroundLeft && hasGroundRight && !hasGroundTop && !hasGroundDown || hasGroundTop && hasGroundDown && !hasGroundLeft && !hasGroundRight)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                return true;
            }
            else
            {
                // 途中に切り替えが入る可能性があるのでここも処理が必要
                if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());

                    // The scan looks past empty cells for any tile further along the column. The
                    // side that has tiles decides which way the wall faces.
                    var hasUpTile = hasAnyTileInDirection(CenterPosition, Vector2Int.up);
                    var hasDownTile = hasAnyTileInDirection(CenterPosition, Vector2Int.down);

                    // Tiles only below give FaceTo_Down, and tiles only above give FaceTo_Up.
                    // Tiles on both sides or on neither fall through to FaceTo_Up as well.
                    if (!hasUpTile && hasDownTile)
                    {
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                    }
                    else if (hasUpTile && !hasDownTile)
                    {
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                    }
                    else
                    {
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());

                    // This is the vertical version of the scan. Tiles only on the right give
                    // FaceTo_Right, and every other mix gives FaceTo_Left.
                    var hasLeftTile = hasAnyTileInDirection(CenterPosition, Vector2Int.left);
                    var hasRightTile = hasAnyTileInDirection(CenterPosition, Vector2Int.right);

                    if (!hasLeftTile && hasRightTile)
                    {
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                    }
                    else if (hasLeftTile && !hasRightTile)
                    {
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                    }
                    else
                    {
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Marks the tile to be swapped out. FlagCheck calls it when no shape matched.
        /// </summary>
        public void TileForReplace()
        {
            FlagData.AddFlag(CommonWallFlags.IsTileForReplace.ToString());
        }

        /// <summary>
        /// The cross test comes first in FlagCheck's chain. It has to, because a four-arm tile
        /// would also pass the T-road and corner tests.
        /// </summary>
        public bool IsCross()
        {
            var isCross = IsCrossSub();
            if (isCross)
            {
                FlagData.AddFlag(CommonWallFlags.ObjectType_Cross_E.ToString());
            }

            return isCross;
        }

        public bool IsTRoad()
        {
            var isTRoad = IsTRoadSub();
            if (isTRoad)
            {
                FlagData.AddFlag(CommonWallFlags.ObjectType_TRoad_D.ToString());
            }

            return isTRoad;
        }

        /// <summary>
        /// Reached in FlagCheck only after the cross and T-road tests fail. The pairs below are
        /// checked in order, and only the first matching pair of arms picks Corner_A or Corner_B.
        /// </summary>
        public virtual bool IsCorner()
        {
            var isCorner = IsCornerSub();
            if (isCorner)
            {
                // Up and right arms give Corner_B when the outer diagonal between the arms is
                // absent and floor lies on the opposite side (left, down or the left-down
                // diagonal). Otherwise the result is Corner_A. Example: no right-up outer tile and
                // a floor on the left gives B.
                if (InnerDirection.HasUp && InnerDirection.HasRight)
                {
                    if (!OuterDirection.HasRightUp && (OuterDirection.LeftDown.IsFloor() || InnerDirection.Down.IsFloor() || InnerDirection.Left.IsFloor()))
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                    }
                    else
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                    }
                }
                else if (InnerDirection.HasUp && InnerDirection.HasLeft)
                {
                    // This is the same rule for up and left arms. It requires no left-up outer
                    // tile and floor on the right, down or the right-down diagonal.
                    if (!OuterDirection.HasLeftUp && (InnerDirection.Right.IsFloor() || InnerDirection.Down.IsFloor() || OuterDirection.RightDown.IsFloor()))
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                    }
                    else
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                    }
                }
                else if (InnerDirection.HasLeft && InnerDirection.HasDown)
                {
                    // This is the same rule for left and down arms. It requires no left-down outer
                    // tile and floor on the right, up or the right-up diagonal.
                    if (!OuterDirection.HasLeftDown && (InnerDirection.Right.IsFloor() || InnerDirection.Up.IsFloor() || OuterDirection.RightUp.IsFloor()))
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                    }
                    else
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                    }
                }
                else if (InnerDirection.HasRight && InnerDirection.HasDown)
                {
                    // This is the same rule for right and down arms, with its two operands written
                    // in the other order. It requires no right-down outer tile and floor on the
                    // left, up or the left-up diagonal.
                    if ((InnerDirection.Left.IsFloor() || InnerDirection.Up.IsFloor() || OuterDirection.LeftUp.IsFloor()) && !OuterDirection.HasRightDown)
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                    }
                    else
                    {
                        FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                    }
                }
            }

            return isCorner;
        }

        public bool IsSingleGrid()
        {
            var isSingleGrid = IsSingleGridSub();
            if (isSingleGrid)
            {
                FlagData.AddFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString());
            }

            return isSingleGrid;
        }

        /// <summary>
        /// Runs before and apart from the shape chain in FlagCheck, so an end point can also carry
        /// a second ObjectType flag.
        /// </summary>
        public bool IsEndPoint()
        {
            var isEndPoint = IsEndPointSub();
            if (isEndPoint)
            {
                FlagData.AddFlag(CommonWallFlags.ObjectType_EndPoint_C.ToString());
            }

            return isEndPoint;
        }

        /// <summary>
        /// The ObjectType_HorizontalStraight_C flag it adds is what DoubleCheck later reads to
        /// choose a facing direction.
        /// </summary>
        public bool IsHorizontalStraight()
        {
            var isHorizontalStraight = IsHorizontalStraightSub();
            if (isHorizontalStraight)
            {
                FlagData.AddFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString());
            }

            return isHorizontalStraight;
        }

        public bool IsVerticalStraight()
        {
            var isVerticalStraight = IsVerticalStraightSub();
            if (isVerticalStraight)
            {
                FlagData.AddFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString());
            }

            return isVerticalStraight;
        }

        /// <summary>
        /// Picks one Rotation flag from the ObjectType flags, in this fixed order. A tile that
        /// carries both EndPoint and a straight flag gets its rotation from the end-point rules. A
        /// tile with none of these flags, such as a cross or a replaced tile, gets no rotation.
        /// </summary>
        public override void RotationCheck()
        {
            // 孤立グリッド
            if (FlagData.HasFlag(CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString()))
            {
                // The list has four equal entries. The switch maps results 0 to 3 onto the four
                // rotations.
                List<int> itemList = new List<int>
                {
                    1,
                    1,
                    1,
                    1
                };

                switch (Randomizer.RandomChoice(itemList))
                {
                    case 0:
                        FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
                        break;
                    case 1:
                        FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
                        break;
                    case 2:
                        FlagData.AddFlag(CommonWallFlags.Rotation_180.ToString());
                        break;
                    case 3:
                        FlagData.AddFlag(CommonWallFlags.Rotation_270.ToString());
                        break;
                }
            }
            // T字路
            else if (FlagData.HasFlag(CommonWallFlags.ObjectType_TRoad_D.ToString()))
            {
                // A T-road's rotation comes from its one missing arm, checked in the order down,
                // left, up, right.
                if (!InnerDirection.HasDown)
                    FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
                else if (!InnerDirection.HasLeft)
                    FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
                else if (!InnerDirection.HasUp)
                    FlagData.AddFlag(CommonWallFlags.Rotation_180.ToString());
                else if (!InnerDirection.HasRight)
                    FlagData.AddFlag(CommonWallFlags.Rotation_270.ToString());
            }
            // L字 タイプ１
            else if (FlagData.HasFlag(CommonWallFlags.ObjectType_Corner_A.ToString()))
            {
                // A corner's rotation comes from its two missing arms. For example, a corner with
                // no left and no down arm gets 0°. Corner_B below uses exactly the same mapping.
                if (!InnerDirection.HasLeft && !InnerDirection.HasDown)
                    FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
                else if (!InnerDirection.HasLeft && !InnerDirection.HasUp)
                    FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
                else if (!InnerDirection.HasRight && !InnerDirection.HasUp)
                    FlagData.AddFlag(CommonWallFlags.Rotation_180.ToString());
                else if (!InnerDirection.HasRight && !InnerDirection.HasDown)
                    FlagData.AddFlag(CommonWallFlags.Rotation_270.ToString());
            }
            // L字 タイプ２
            else if (FlagData.HasFlag(CommonWallFlags.ObjectType_Corner_B.ToString()))
            {
                if (!InnerDirection.HasLeft && !InnerDirection.HasDown)
                    FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
                else if (!InnerDirection.HasLeft && !InnerDirection.HasUp)
                    FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
                else if (!InnerDirection.HasRight && !InnerDirection.HasUp)
                    FlagData.AddFlag(CommonWallFlags.Rotation_180.ToString());
                else if (!InnerDirection.HasRight && !InnerDirection.HasDown)
                    FlagData.AddFlag(CommonWallFlags.Rotation_270.ToString());
            }
            // 突端
            else if (FlagData.HasFlag(CommonWallFlags.ObjectType_EndPoint_C.ToString()))
            {
                // Rotation follows FaceTo: Up gives 0°, Right gives 90°, Down gives 180° and Left
                // gives 270°. If none of these flags is present, no rotation is added.
                if (FlagData.HasFlag(CommonWallFlags.FaceTo_Up.ToString()))
                    FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
                else if (FlagData.HasFlag(CommonWallFlags.FaceTo_Right.ToString()))
                    FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
                else if (FlagData.HasFlag(CommonWallFlags.FaceTo_Down.ToString()))
                    FlagData.AddFlag(CommonWallFlags.Rotation_180.ToString());
                else if (FlagData.HasFlag(CommonWallFlags.FaceTo_Left.ToString()))
                    FlagData.AddFlag(CommonWallFlags.Rotation_270.ToString());
            }
            // 横棒
            else if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
            {
                // A single-sided horizontal wall turns only to 0° or 180°. Any other FaceTo flag
                // leaves it without a rotation. A double-sided horizontal wall always gets 0°.
                if (FlagData.HasFlag(CommonWallFlags.SideDirection_Single.ToString()))
                {
                    if (FlagData.HasFlag(CommonWallFlags.FaceTo_Up.ToString()))
                        FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
                    else if (FlagData.HasFlag(CommonWallFlags.FaceTo_Down.ToString()))
                        FlagData.AddFlag(CommonWallFlags.Rotation_180.ToString());
                }
                else if (FlagData.HasFlag(CommonWallFlags.SideDirection_Double.ToString()))
                    FlagData.AddFlag(CommonWallFlags.Rotation_0.ToString());
            }
            // 縦棒
            else if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
            {
                // A single-sided vertical wall turns to 90° for FaceTo_Right or 270° for
                // FaceTo_Left. A double-sided vertical wall always gets 90°.
                if (FlagData.HasFlag(CommonWallFlags.SideDirection_Single.ToString()))
                {
                    if (FlagData.HasFlag(CommonWallFlags.FaceTo_Right.ToString()))
                        FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
                    else if (FlagData.HasFlag(CommonWallFlags.FaceTo_Left.ToString()))
                        FlagData.AddFlag(CommonWallFlags.Rotation_270.ToString());
                }
                else if (FlagData.HasFlag(CommonWallFlags.SideDirection_Double.ToString()))
                    FlagData.AddFlag(CommonWallFlags.Rotation_90.ToString());
            }
        }

        /// <summary>
        /// True only when all four side arms are present and no outer direction is set. The
        /// one-element array keeps the same pattern as the other Sub tests.
        /// </summary>
        protected virtual bool IsCrossSub()
        {
            if (OuterDirection.HasAnyDirection()) return false;

            bool[] conditions =
            {
                InnerDirection.HasLeft &&
                InnerDirection.HasRight &&
                InnerDirection.HasUp &&
                InnerDirection.HasDown
            };

            return conditions.Contains(true);
        }

        /// <summary>
        /// Any three arms make a T. Four arms also satisfy these terms, which is why FlagCheck
        /// tests the cross first.
        /// </summary>
        protected virtual bool IsTRoadSub()
        {
            bool[] conditions =
            {
                InnerDirection.HasLeft &&
                InnerDirection.HasUp &&
                InnerDirection.HasDown,

                InnerDirection.HasRight &&
                InnerDirection.HasUp &&
                InnerDirection.HasDown,

                InnerDirection.HasUp &&
                InnerDirection.HasLeft &&
                InnerDirection.HasRight,

                InnerDirection.HasDown &&
                InnerDirection.HasLeft &&
                InnerDirection.HasRight
            };

            return conditions.Contains(true);
        }

        /// <summary>
        /// One horizontal arm plus one vertical arm is enough. T and cross tiles pass too, so this
        /// test depends on running after them.
        /// </summary>
        protected virtual bool IsCornerSub()
        {
            if (((InnerDirection.HasLeft || InnerDirection.HasRight) && InnerDirection.HasUp) ||
                ((InnerDirection.HasLeft || InnerDirection.HasRight) && InnerDirection.HasDown))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when a side value is above 249 and is not CorridorGrid, and an arm exists on the
        /// perpendicular axis. In every other case it returns false.
        /// </summary>
        protected virtual bool IsSingleGridSub()
        {
            if (InnerDirection.Left > 249 && InnerDirection.Left != (int) TileTypes.CorridorGrid && (InnerDirection.HasUp || InnerDirection.HasDown) ||
                InnerDirection.Right > 249 && InnerDirection.Right != (int) TileTypes.CorridorGrid && (InnerDirection.HasUp || InnerDirection.HasDown) ||
                InnerDirection.Up > 249 && InnerDirection.Up != (int) TileTypes.CorridorGrid && (InnerDirection.HasLeft || InnerDirection.HasRight) ||
                InnerDirection.Down > 249 && InnerDirection.Down != (int) TileTypes.CorridorGrid && (InnerDirection.HasLeft || InnerDirection.HasRight))
            {
                return true;
            }

            if (InnerDirection.HasAnyDirection()) return false;

            return false;
        }

        /// <summary>
        /// Excludes the tile if any side neighbour is floor, edge, balustrade or abyss, or if three
        /// or more arms meet. It also excludes tiles with an outer direction set and tiles with a
        /// diagonal equal to 401. A straight run on either axis then counts as an end point when,
        /// in the top or bottom diagonal row, one corner is unusable and the other is floor, edge
        /// or balustrade.
        /// </summary>
        protected virtual bool IsEndPointSub()
        {
            // 特殊状態を除外
            if (!InnerDirection.Left.IsFloor() && !InnerDirection.Right.IsFloor() &&
                !InnerDirection.Up.IsFloor() && !InnerDirection.Down.IsFloor() &&
                !InnerDirection.Left.IsEdge() && !InnerDirection.Right.IsEdge() &&
                !InnerDirection.Up.IsEdge() && !InnerDirection.Down.IsEdge() &&
                !InnerDirection.Left.IsBalustrade() && !InnerDirection.Right.IsBalustrade() &&
                !InnerDirection.Up.IsBalustrade() && !InnerDirection.Down.IsBalustrade() &&
                !InnerDirection.Left.IsAbyss() && !InnerDirection.Right.IsAbyss() &&
                !InnerDirection.Up.IsAbyss() && !InnerDirection.Down.IsAbyss() &&
                // 突端部分が1になっているのは仕様。
                !(InnerDirection.HasUp && InnerDirection.HasDown && InnerDirection.HasLeft) &&
                !(InnerDirection.HasUp && InnerDirection.HasDown && InnerDirection.HasRight) &&
                !(InnerDirection.HasUp && InnerDirection.HasRight && InnerDirection.HasLeft) &&
                !(InnerDirection.HasRight && InnerDirection.HasDown && InnerDirection.HasLeft))
            {
                if (OuterDirection.HasAnyDirection()) return false;

                if (OuterDirection.LeftUp == 401 ||
                    OuterDirection.RightUp == 401 ||
                    OuterDirection.LeftDown == 401 ||
                    OuterDirection.RightDown == 401)
                {
                    return false;
                }

                // The horizontal branch and the vertical branch below build the same four
                // conditions from the same diagonals. Only the arm test that selects each branch
                // differs.
                if (InnerDirection.HasLeft && InnerDirection.HasRight)
                {
                    // Example: LeftUp is unusable and RightUp is floor, so the first entry is true
                    // and the tile is an end point.
                    bool[] conditions =
                    {
                        OuterDirection.LeftUp.IsUnusableTile() && (OuterDirection.RightUp.IsFloor() || OuterDirection.RightUp.IsEdge() || OuterDirection.RightUp.IsBalustrade()),
                        OuterDirection.LeftDown.IsUnusableTile() && (OuterDirection.RightDown.IsFloor() || OuterDirection.RightDown.IsEdge() || OuterDirection.RightDown.IsBalustrade()),

                        (OuterDirection.LeftUp.IsFloor() || OuterDirection.LeftUp.IsEdge() || OuterDirection.LeftUp.IsBalustrade()) && OuterDirection.RightUp.IsUnusableTile(),
                        (OuterDirection.LeftDown.IsFloor() || OuterDirection.LeftDown.IsEdge() || OuterDirection.LeftDown.IsBalustrade()) && OuterDirection.RightDown.IsUnusableTile(),
                    };

                    if (conditions.Contains(true))
                    {
                        return true;
                    }
                }
                else if (InnerDirection.HasUp && InnerDirection.HasDown)
                {
                    bool[] conditions =
                    {
                        OuterDirection.LeftUp.IsUnusableTile() && (OuterDirection.RightUp.IsFloor() || OuterDirection.RightUp.IsEdge() || OuterDirection.RightUp.IsBalustrade()),
                        OuterDirection.LeftDown.IsUnusableTile() && (OuterDirection.RightDown.IsFloor() || OuterDirection.RightDown.IsEdge() || OuterDirection.RightDown.IsBalustrade()),

                        (OuterDirection.LeftUp.IsFloor() || OuterDirection.LeftUp.IsEdge() || OuterDirection.LeftUp.IsBalustrade()) && OuterDirection.RightUp.IsUnusableTile(),
                        (OuterDirection.LeftDown.IsFloor() || OuterDirection.LeftDown.IsEdge() || OuterDirection.LeftDown.IsBalustrade()) && OuterDirection.RightDown.IsUnusableTile(),
                    };

                    if (conditions.Contains(true))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Without a height map, any vertical arm rules out a horizontal straight. With a height
        /// map, the tile is rejected when the left and right heights are equal, or when neither the
        /// top nor the bottom height matches the centre.
        /// </summary>
        protected virtual bool IsHorizontalStraightSub()
        {
            if (!HasHeightMap)
            {
                if (InnerDirection.HasUp || InnerDirection.HasDown) return false;
            }
            else
            {
                if (AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[2, 1]) return false;
                if (!IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) && !IsHeightSameWithCenter(AroundHeightMapInfo[1, 2])) return false;
            }

            // The first two entries need an arm on one side and any sign of a tile on the other
            // (used, an arm, or a value above 0). The last three accept values above 249 as one or
            // both ends. Example: HasLeft and HasRight make the first entry true.
            bool[] conditions =
            {
                // 横棒
                // 元は左右を塞いでいるか確認し、距離を保つためにその内側を変えている
                (InnerDirection.UsedLeft || InnerDirection.HasLeft || InnerDirection.Left > 0) && InnerDirection.HasRight,
                (InnerDirection.UsedRight || InnerDirection.HasRight || InnerDirection.Right > 0) && InnerDirection.HasLeft,

                // 棒が片方モグラの穴状の開口部のパターンを追加
                
                InnerDirection.Left > 249 && InnerDirection.Right > 249,
                InnerDirection.Right > 249 && InnerDirection.HasLeft,
                InnerDirection.Left > 249 && InnerDirection.HasRight
            };

            return conditions.Contains(true);
        }

        /// <summary>
        /// Mirrors the horizontal test on the other axis. Without a height map, any horizontal arm
        /// rules the tile out. With one, the tile is rejected when the up and down heights are
        /// equal, or when neither the left nor the right height matches the centre.
        /// </summary>
        protected virtual bool IsVerticalStraightSub()
        {
            if (!HasHeightMap)
            {
                if (InnerDirection.HasLeft || InnerDirection.HasRight) return false;
            }
            else
            {
                if (AroundHeightMapInfo[1, 0] == AroundHeightMapInfo[1, 2]) return false;
                if (!IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) && !IsHeightSameWithCenter(AroundHeightMapInfo[2, 1])) return false;
            }

            // An arm on one end plus any sign of a tile on the other end counts, and so do values
            // above 249 at either or both ends. Example: Up > 249 together with HasDown makes the
            // fourth entry true.
            bool[] conditions =
            {
                // 縦棒
                // 元は上下を塞いでいるか確認し、距離を保つためにその内側を変えている
                (InnerDirection.UsedUp || InnerDirection.HasUp || InnerDirection.Up > 0) && InnerDirection.HasDown,
                (InnerDirection.UsedDown || InnerDirection.HasDown || InnerDirection.Down > 0) && InnerDirection.HasUp,
                
                // 棒が片方モグラの穴状の開口部のパターンを追加
                
                InnerDirection.Up > 249 && InnerDirection.Down > 249,
                InnerDirection.Up > 249 && InnerDirection.HasDown,
                InnerDirection.Down > 249 && InnerDirection.HasUp
            };

            return conditions.Contains(true);
        }
    }
}
