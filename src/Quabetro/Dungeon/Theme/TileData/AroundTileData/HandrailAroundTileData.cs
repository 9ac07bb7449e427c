/*
 * Classifies a handrail cell of the tiled map from its 3x3 neighbourhood and adds shape and facing
 * flags to FlagData. The protected Sub routines answer shape questions (straight, cross, T,
 * corner) from InnerDirection for the four sides and OuterDirection, read here through
 * corner-named members. When HasHeightMap is set they also use AroundHeightMapInfo, indexed [row,
 * column]: [1,1] is the centre, [0,1] up, [2,1] down, [1,0] left and [1,2] right. SingleCheck and
 * DoubleCheck act on the VerticalStraight_C or HorizontalStraight_C flags already in FlagData,
 * adding side-count and FaceTo flags. IsCorner adds Corner_A or Corner_B when IsCornerSub matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData.Flag;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    /// <summary>
    /// 手すりタイルのタイルデータ
    /// </summary>
    internal sealed class HandrailAroundTileData : WallRuleAroundTileData
    {
        // ======== const ========
        private const int HandrailTileGroup = 405;
        /// <summary>
        /// Exclusive bound used in the straight checks: a side's tile type must be 250 or more to
        /// match the patterns that use it.
        /// </summary>
        private const int DeepTileTypeBorder = 249;

        // ======== property ========
        public override bool CheckGround => false;
        // ======== function ========
        public HandrailAroundTileData(AroundTileInitData data) : base(data)
        {
            // Every handrail type except the centre's own counts as a different style, so a
            // neighbour of the same handrail type is not in this list.
            DiffStyleTileTypes = MapChipCatalogs.HandrailTypes.Where(i => i != (int)CenterTileType).ToList();
            UsedTile = HandrailTileGroup;
        }

        // 孤立サブルーチン
        protected override bool IsSingleGridSub()
        {
            // 方向に壁があれば
            if (InnerDirection.HasAnyDirection() == true) { return false; }

            // Both branches return false, so this class never reports the isolated shape from this
            // routine, whatever the neighbours are.
            return false;
        }

        // 水平方向直線サブルーチン
        protected override bool IsHorizontalStraightSub()
        {
            // Without heights, any upward or downward connection rules out a horizontal run;
            // otherwise the decision falls through to the pattern list at the end.
            if (HasHeightMap == false)
            {
                // 縦に床プロップがあれば
                if (InnerDirection.HasUp == true || InnerDirection.HasDown == true) { return false; }
            }
            else
            {
                // With no side connections at all, the cell still counts as horizontal when the
                // centre stands above a floor tile directly above or below it, e.g. centre 3, up
                // floor at height 1 gives true.
                if (InnerDirection.HasAnyDirection() == false)
                {
                    // 前後に床or低床壁があって、かつ高さマップが違えば
                    if ((InnerDirection.Up.IsFloor() == true && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[0, 1]) ||
                        (InnerDirection.Down.IsFloor() == true && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[2, 1]))
                    {
                        return true;
                    }
                }

                // 左右が高さマップ的に同じなら
                if (InnerDirection.HasLeft == true && InnerDirection.HasRight == true && IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) && IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]))
                {
                    // Both side connections at the centre's height make a plain horizontal run,
                    // e.g. left 2, centre 2, right 2 returns true before any vertical test.
                    return true;
                }

                // 上下が高さマップ的に同じなら
                if (InnerDirection.HasUp == true && InnerDirection.HasDown == true && AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[2, 1])
                {
                    // This compares the up and down heights with each other, not with the centre,
                    // so up 1 and down 1 rejects even when the centre is 3.
                    return false;
                }

                // 左右に床プロップ or 低床壁がなければ
                if (InnerDirection.HasLeft == false && InnerDirection.HasRight == false) { return false; }
                // 上下に床プロップorベースとなる壁があれば
                if (InnerDirection.HasUp == true || InnerDirection.HasDown == true) { return false; }

                // 左右の高さが違えば
                if (InnerDirection.HasLeft == true && InnerDirection.HasRight == true && IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) == false && IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) == false)
                {
                    // Reaching the pattern list with heights therefore means at least one side
                    // connection, no up or down connection, and not both sides at heights that
                    // differ from the centre.
                    return false;
                }
            }

            // 以下の構造なら貫通しない
            bool[] checkList = new[]
            {
                (InnerDirection.UsedLeft || (InnerDirection.Left.IsBalustrade() && IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) == false) || InnerDirection.Left.IsEdge() || InnerDirection.HasLeft || InnerDirection.Left > 0) && InnerDirection.HasRight,
                (InnerDirection.UsedRight || (InnerDirection.Right.IsBalustrade() && IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) == false) || InnerDirection.Right.IsEdge() || InnerDirection.HasRight || InnerDirection.Right > 0) && InnerDirection.HasLeft,
                InnerDirection.Left.IsEdge() && InnerDirection.Right.IsEdge(),
                InnerDirection.Left > DeepTileTypeBorder && InnerDirection.Right > DeepTileTypeBorder,
                InnerDirection.Right > DeepTileTypeBorder && InnerDirection.HasLeft,
                InnerDirection.Left > DeepTileTypeBorder && InnerDirection.HasRight,
            };

            // True if any pattern holds. Because HasLeft and HasRight each appear inside the other
            // side's condition, both connections alone match. One connection also matches when the
            // opposite side is used, a balustrade at another height, an edge, or a positive type.
            // Two sides both above 249 match even with no connections. Example: HasRight with Left
            // = 3 matches the first entry.
            return checkList.Contains(true);
        }

        // 垂直方向直線サブルーチン
        protected override bool IsVerticalStraightSub()
        {
            // Mirror of the horizontal routine with the axes swapped: up and down play the role of
            // left and right, and the final pattern list tests Up and Down in the same way.
            if (HasHeightMap == false)
            {
                // 横に床プロップがあれば
                if (InnerDirection.HasLeft == true || InnerDirection.HasRight == true) { return false; }
            }
            else
            {
                // With no connections, the centre standing above a floor tile on its left or right
                // makes a vertical run, e.g. left floor at height 0, centre 2 gives true.
                if (InnerDirection.HasAnyDirection() == false)
                {
                    // 前後に床or低床壁があって、かつ高さマップが違えば
                    if ((InnerDirection.Left.IsFloor() == true && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[1, 0]) ||
                        (InnerDirection.Right.IsFloor() == true && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[1, 2]))
                    {
                        return true;
                    }
                }

                // 上下が高さマップ的に同じなら
                if (InnerDirection.HasUp == true && InnerDirection.HasDown == true && IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) && IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]))
                {
                    // Up and down connections both at the centre's height form a plain vertical
                    // run and return true at once.
                    return true;
                }

                // 左右が高さマップ的に同じなら
                if (AroundHeightMapInfo[1, 0] == AroundHeightMapInfo[1, 2])
                {
                    return false;
                }

                // 上下に床プロップorベースとなる壁がなければ
                if (InnerDirection.HasUp == false && InnerDirection.HasDown == false) { return false; }
                // 左右に床プロップor低床壁があれば
                if (InnerDirection.HasLeft == true || InnerDirection.HasRight == true) { return false; }

                // 上下の高さが違えば
                if (InnerDirection.HasUp == true && InnerDirection.HasDown == true && IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) == false && IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]) == false)
                {
                    // Both vertical connections at heights that differ from the centre reject the
                    // run; one matching side is enough to reach the pattern list.
                    return false;
                }
            }

            // 以下の構造なら貫通しない
            bool[] checkList = new[]
            {
                (InnerDirection.UsedUp || (InnerDirection.Up.IsBalustrade() && IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) == false) || InnerDirection.Up.IsEdge() || InnerDirection.HasUp || InnerDirection.Up > 0) && InnerDirection.HasDown,
                (InnerDirection.UsedDown || (InnerDirection.Down.IsBalustrade() && IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]) == false) || InnerDirection.Down.IsEdge() || InnerDirection.HasDown || InnerDirection.Down > 0) && InnerDirection.HasUp,
                InnerDirection.Up.IsEdge() && InnerDirection.Down.IsEdge(),
                InnerDirection.Up > DeepTileTypeBorder && InnerDirection.Down > DeepTileTypeBorder,
                InnerDirection.Up > DeepTileTypeBorder && InnerDirection.HasDown,
                InnerDirection.Down > DeepTileTypeBorder && InnerDirection.HasUp
            };

            // In this list the HasDown and HasUp conditions qualify the whole first two patterns,
            // matching their horizontal counterparts.
            return checkList.Contains(true);
        }

        /// <summary>
        /// 単体タイルth処理
        /// </summary>
        /// <returns>なにか設定を変更したか</returns>
        public override bool SingleCheck()
        {
            // The height path runs in a fixed order: early rejections for straight pieces with no
            // neighbours at the centre's height, then the nearest lower neighbour, then a ranking
            // of the two sides on the piece's axis, then the lowest neighbour as a last resort.
            if (HasHeightMap == true)
            {
                if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    // A vertical piece with no diagonal connections whose left and right are
                    // neither connected nor level with the centre gets no facing, and SingleCheck
                    // reports no change.
                    if (OuterDirection.HasAnyDirection() == false && InnerDirection.HasLeft == false && IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) == false && InnerDirection.HasRight == false && IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) == false)
                    {
                        return false;
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    // Same rejection for a horizontal piece, using the up and down neighbours.
                    if (OuterDirection.HasAnyDirection() == false && InnerDirection.HasUp == false && IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) == false && InnerDirection.HasDown == false && IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]) == false)
                    {
                        return false;
                    }
                }

                // The list order left, up, right, down fixes the switch indices below. FindIndex
                // returns the first match, so ties go to left, then up, then right, then down.
                var heightList = new List<int> { AroundHeightMapInfo[1, 0], AroundHeightMapInfo[0, 1], AroundHeightMapInfo[1, 2], AroundHeightMapInfo[2, 1] };
                var min = heightList.Min();

                // The search starts one step below the centre and walks down toward 1.
                int nearHeight = AroundHeightMapInfo[1, 1] - 1;
                // Counts neighbours strictly between 0 and the centre. When this is non-zero, the
                // walk from centre-1 down to 1 must hit one of them, so the loop always leaves
                // through a return.
                var cnt = heightList.Count(i => i < AroundHeightMapInfo[1, 1] && i > 0);
                if (cnt > 0)
                {
                    while (nearHeight > 0)
                    {
                        // Example: centre 3 with left 0, up 2, right 3, down 1. nearHeight 2
                        // matches up at index 1, so a horizontal piece faces up. Down at 1 is
                        // never looked at.
                        switch (heightList.FindIndex(i => i == nearHeight))
                        {
                            case 0:
                                {
                                    if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                                    {
                                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                                    }
                                    // Each case returns true even when the piece's axis does not
                                    // match the side found and no flag is added, so the ranking
                                    // below is skipped.
                                    return true;
                                }
                            case 1:
                                {
                                    if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                                    {
                                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                                    }
                                    return true;
                                }
                            case 2:
                                {
                                    if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                                    {
                                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                                    }
                                    return true;
                                }
                            case 3:
                                {
                                    if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                                    {
                                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                        FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                                    }
                                    return true;
                                }
                            default:
                                // No neighbour at this height, so the search tries one step lower.
                                nearHeight--;
                                break;
                        }
                    }
                }

                // Reached only when no neighbour lies strictly between 0 and the centre, so any
                // lower neighbour is at 0 or below.
                int self = AroundHeightMapInfo[1, 1];


                if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    // A horizontal piece faces toward the side lower than itself. Example: self 2,
                    // up 0, down 3 faces up. When both are lower, the third test picks up before
                    // down.
                    if (self <= AroundHeightMapInfo[2, 1] && self > AroundHeightMapInfo[0, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                        return true;
                    }
                    else if (self > AroundHeightMapInfo[2, 1] && self <= AroundHeightMapInfo[0, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                        return true;
                    }
                    else if (self > AroundHeightMapInfo[0, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                        return true;
                    }
                    else if (self > AroundHeightMapInfo[2, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                        return true;
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    // A vertical piece follows the same rule. Example: self 2, right 0, left 2
                    // faces right. When both sides are lower, right wins through the third test.
                    if (self > AroundHeightMapInfo[1, 2] && self <= AroundHeightMapInfo[1, 0])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                        return true;
                    }
                    else if (self <= AroundHeightMapInfo[1, 2] && self > AroundHeightMapInfo[1, 0])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                        return true;
                    }
                    else if (self > AroundHeightMapInfo[1, 2])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                        return true;
                    }
                    else if (self > AroundHeightMapInfo[1, 0])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                        return true;
                    }
                }

                // Reached when neither side on the piece's axis is lower, or when neither straight
                // flag is set. The first lowest neighbour decides, e.g. left 3, up 4, right 3,
                // down 5 picks left. A vertical piece then faces left.
                switch (heightList.FindIndex(i => i == min))
                {
                    case 0:
                        {
                            if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                            {
                                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                            }
                            return true;
                        }
                    case 1:
                        {
                            if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                            {
                                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                            }
                            return true;
                        }
                    case 2:
                        {
                            if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                            {
                                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                            }
                            return true;
                        }
                    case 3:
                        {
                            if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                            {
                                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                                FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                            }
                            return true;
                        }
                }
                return false;
            }

            // flag設定
            bool upIsFloor   = AroundTileTypes[0, 1].IsFloor();
            bool downIsFloor = AroundTileTypes[2, 1].IsFloor();
            bool leftIsFloor = AroundTileTypes[1, 0].IsFloor();
            bool rightIsFloor = AroundTileTypes[1, 2].IsFloor();
            bool rightUpIsFloor = AroundTileTypes[0, 2].IsFloor();
            bool rightDownIsFloor = AroundTileTypes[2, 2].IsFloor();
            bool leftUpIsFloor = AroundTileTypes[0, 0].IsFloor();
            bool leftDownIsFloor = AroundTileTypes[2, 0].IsFloor();
            // 向いている方向に床タイルがある場合
            if (upIsFloor == true && downIsFloor == false && leftIsFloor == false && rightIsFloor == false)
            {
                // Exactly one orthogonal floor: the handrail faces away from it, so floor above
                // gives FaceTo_Down.
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());

            }
            else if (downIsFloor == true && upIsFloor == false && leftIsFloor == false && rightIsFloor == false)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());

            }
            else if (leftIsFloor == true && downIsFloor == false && upIsFloor == false && rightIsFloor == false)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());

            }
            else if (rightIsFloor == true && downIsFloor == false && leftIsFloor == false && upIsFloor == false)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());

            }
            // 四方向に壁がある場合、連続して端を突き抜けてしまうため、内部方向を確認する
            else if (InnerDirection.Left == (int)TileTypes.Abyss || InnerDirection.Left == (int)TileTypes.WaterA)
            {
                // When no single floor side exists, an Abyss or WaterA inner neighbour decides
                // instead, checked left, right, up, down, and the handrail faces toward it.
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
            }
            else if (InnerDirection.Right == (int)TileTypes.Abyss || InnerDirection.Right == (int)TileTypes.WaterA)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
            }
            else if (InnerDirection.Up == (int)TileTypes.Abyss || InnerDirection.Up == (int)TileTypes.WaterA)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
            }
            else if (InnerDirection.Down == (int)TileTypes.Abyss || InnerDirection.Down == (int)TileTypes.WaterA)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
            }
            else if (upIsFloor || downIsFloor)
            {
                // Exactly-one cases were taken above, so here at least two orthogonal sides are
                // floor, including up or down. A left diagonal floor wins over a right one. With
                // no diagonal floor nothing is added, yet the method still returns true.
                if (leftDownIsFloor || leftUpIsFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                }
                else if (rightUpIsFloor || rightDownIsFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                }
            }
            else if (rightIsFloor || leftIsFloor)
            {

                // Reached only when both left and right are floor and neither up nor down is.
                // Upper diagonals give FaceTo_Down and lower diagonals give FaceTo_Up.
                if (rightUpIsFloor || leftUpIsFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                }
                else if (leftDownIsFloor || rightDownIsFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                }
            }
            else
            {
                // No orthogonal floor and no Abyss or WaterA side: nothing was set.
                return false;
            }
            // Every branch above except the final else lands here, including those whose inner
            // tests added no flag.
            return true;
        }

        public override bool DoubleCheck()
        {
            // A straight piece with no diagonal connections whose two cross-axis neighbours are
            // both at height 0 becomes double-sided. Example: vertical with left 0 and right 0
            // gets SideDirection_Double and FaceTo_Right.
            if (HasHeightMap == true)
            {
                if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    if (OuterDirection.HasAnyDirection() == false && AroundHeightMapInfo[1, 0] == 0 && AroundHeightMapInfo[1, 2] == 0)
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                        return true;
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    if (OuterDirection.HasAnyDirection() == false && AroundHeightMapInfo[0, 1] == 0 && AroundHeightMapInfo[2, 1] == 0)
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                        return true;
                    }
                }
            }

            // Any other case, and every case without heights, uses the base rule.
            return base.DoubleCheck();
        }

        // 十字路サブルーチン
        protected override bool IsCrossSub()
        {
            // Any diagonal connection vetoes the cross shape, with or without heights.
            bool isOuterPath = OuterDirection.HasAnyDirection();

            // 外側にパスが存在していたら十字路ではない
            if (isOuterPath) { return false; }

            bool[] checkList = new[]
            {
                InnerDirection.HasLeft && InnerDirection.HasRight && InnerDirection.HasUp && InnerDirection.HasDown
            };

            bool isCross = checkList.Contains(true);

            // 床タイル以外に囲まれていたら

            if (isCross && HasHeightMap == true)
            {
                if (InnerDirection.HasLeft && InnerDirection.HasRight && InnerDirection.HasUp && InnerDirection.HasDown)
                {
                    var heightList = new[] { AroundHeightMapInfo[1, 0], AroundHeightMapInfo[0, 1], AroundHeightMapInfo[2, 1], AroundHeightMapInfo[1, 2] }.Distinct();
                    // With heights, all four neighbours must share one height equal to the centre.
                    // Example: 2,2,2,2 around a centre of 2 is a cross; a left of 1 makes two
                    // distinct values and rejects it.
                    return heightList.Count() == 1 && heightList.First() == AroundHeightMapInfo[1, 1];
                }
                else
                {
                    return false;
                }
            }

            return isCross;
        }

        // T字路サブルーチン
        protected override bool IsTRoadSub()
        {
            // Diagonal connections only veto the T shape when heights are used; without heights
            // any three connections suffice.
            bool isOuterPath = OuterDirection.HasAnyDirection();
            bool isTRoad = false;

            bool[] checkList = new[]
            {
                InnerDirection.HasLeft && InnerDirection.HasUp && InnerDirection.HasDown,
                InnerDirection.HasRight && InnerDirection.HasUp && InnerDirection.HasDown,
                InnerDirection.HasUp && InnerDirection.HasLeft && InnerDirection.HasRight,
                InnerDirection.HasDown && InnerDirection.HasLeft && InnerDirection.HasRight
            };

            isTRoad = checkList.Contains(true);

            if (isTRoad && HasHeightMap == true)
            {
                if (isOuterPath) { return false; }
                // 床タイル以外に囲まれていたら

                // 高さが違えばＴ字はとれない
                if (InnerDirection.HasLeft && InnerDirection.HasUp && InnerDirection.HasDown)
                {
                    // Branches are tried in this order, so with all four connections the
                    // left-up-down trio decides and the right height is ignored. Example: 2,2,2
                    // around a centre of 2 gives true.
                    var heightList = new[] { AroundHeightMapInfo[1, 0], AroundHeightMapInfo[0, 1], AroundHeightMapInfo[2, 1] }.Distinct();
                    return heightList.Count() == 1 && IsHeightSameWithCenter(heightList.First());
                }
                else if (InnerDirection.HasRight && InnerDirection.HasUp && InnerDirection.HasDown)
                {
                    var heightList = new[] { AroundHeightMapInfo[1, 2], AroundHeightMapInfo[0, 1], AroundHeightMapInfo[2, 1] }.Distinct();
                    return heightList.Count() == 1 && IsHeightSameWithCenter(heightList.First());
                }
                else if (InnerDirection.HasUp && InnerDirection.HasLeft && InnerDirection.HasRight)
                {
                    var heightList = new[] { AroundHeightMapInfo[1, 0], AroundHeightMapInfo[0, 1], AroundHeightMapInfo[1, 2] }.Distinct();
                    return heightList.Count() == 1 && IsHeightSameWithCenter(heightList.First());
                }
                else if (InnerDirection.HasDown && InnerDirection.HasLeft && InnerDirection.HasRight)
                {
                    var heightList = new[] { AroundHeightMapInfo[1, 0], AroundHeightMapInfo[2, 1], AroundHeightMapInfo[1, 2] }.Distinct();
                    return heightList.Count() == 1 && IsHeightSameWithCenter(heightList.First());
                }
                else
                {
                    return false;
                }
            }
            return isTRoad;
        }

        // 角サブルーチン
        protected override bool IsCornerSub()
        {
            bool isCorner = false;

            // && binds tighter than ||, so any connected pair of adjacent sides counts: left+up,
            // right+up, left+down or right+down.
            if (InnerDirection.HasLeft == true && InnerDirection.HasUp == true || InnerDirection.HasRight == true && InnerDirection.HasUp == true
                || (InnerDirection.HasLeft == true || InnerDirection.HasRight == true) && InnerDirection.HasDown == true)
            {
                isCorner = true;
            }

            // 床タイル以外に囲まれていたら
            if (isCorner == true && HasHeightMap == true)
            {
                // With heights, an opposite pair of connections means a straight, T or cross
                // layout, never a corner.
                if (InnerDirection.HasLeft == true && InnerDirection.HasRight == true || InnerDirection.HasUp == true && InnerDirection.HasDown == true)
                {
                    return false;
                }
                else if (IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) && (AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[1, 0] || AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[1, 2]))
                {
                    // The up neighbour must be level with the centre and with one side, e.g.
                    // centre 2, up 2, left 2 is a corner. Otherwise the down neighbour is tried
                    // the same way.
                    return true;
                }
                else if (IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]) && (AroundHeightMapInfo[2, 1] == AroundHeightMapInfo[1, 0] || AroundHeightMapInfo[2, 1] == AroundHeightMapInfo[1, 2]))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return isCorner;
        }

        // 角色分け
        public override bool IsCorner()
        {
            // Only when IsCornerSub reports a corner does this add Corner_A or Corner_B. The
            // result returned is IsCornerSub's own.
            bool isCorner = IsCornerSub();
            if (isCorner == true)
            {
                if (HasHeightMap == true)
                {
                    // 当たり判定の関係上、方向対応逆
                    // 中心と左が同じ and (右右かまたは右下の高さと中心が同じ）が十字型左上
                    if (InnerDirection.HasUp && InnerDirection.HasRight)
                    {
                        // Corner_A needs the diagonal between the two connected sides to be
                        // unconnected and one of the three cells on the far side to be level with
                        // the centre. Here those are lower-left, down and left; anything else
                        // gives Corner_B.
                        if (OuterDirection.HasRightUp == false && ((IsHeightSameWithCenter(AroundHeightMapInfo[2, 0]) || IsHeightSameWithCenter(AroundHeightMapInfo[2, 1])) || IsHeightSameWithCenter(AroundHeightMapInfo[1, 0])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    // 左下が自分と同じ and 右左かまたは上下の高さと中心が同じ is 十字型右上
                    else if (InnerDirection.HasUp && InnerDirection.HasLeft)
                    {
                        // Up and left connections: the far cells checked are right, down and
                        // lower-right.
                        if (OuterDirection.HasLeftUp == false && ((IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) || IsHeightSameWithCenter(AroundHeightMapInfo[2, 1])) || IsHeightSameWithCenter(AroundHeightMapInfo[2, 2])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    // 左上 brack and 左右の高さと中心が同じ
                    else if (InnerDirection.HasLeft && InnerDirection.HasDown)
                    {
                        // Left and down connections: the far cells checked are right, up and
                        // upper-right.
                        if (OuterDirection.HasLeftDown == false && ((IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) || IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])) || IsHeightSameWithCenter(AroundHeightMapInfo[0, 2])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (InnerDirection.HasRight && InnerDirection.HasDown)
                    {
                        // Right and down connections: the far cells checked are left, up and
                        // upper-left.
                        if (OuterDirection.HasRightDown == false && ((IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) || IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])) || IsHeightSameWithCenter(AroundHeightMapInfo[0, 0])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                }
                else
                {
                    //当たり判定の関係上、方向対応逆
                    // 左分かれ
                    if (InnerDirection.HasUp && InnerDirection.HasRight)
                    {
                        // Without heights, the same far-side cells are tested for floor instead of
                        // level height. With several connected pairs, e.g. all four sides, the
                        // first matching branch, up+right, decides.
                        if (OuterDirection.HasRightUp == false && ((OuterDirection.LeftDown.IsFloor() || InnerDirection.Down.IsFloor()) || InnerDirection.Left.IsFloor()))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    // 右分かれ
                    else if (InnerDirection.HasUp && InnerDirection.HasLeft)
                    {
                        // Up and left connections: floor on the right, below, or at the
                        // lower-right diagonal gives Corner_A.
                        if (OuterDirection.HasLeftUp == false && ((InnerDirection.Right.IsFloor() || InnerDirection.Down.IsFloor()) || OuterDirection.RightDown.IsFloor()))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    // LT
                    else if (InnerDirection.HasLeft && InnerDirection.HasDown)
                    {

                        // Left and down connections: floor on the right, above, or at the
                        // upper-right diagonal gives Corner_A.
                        if (OuterDirection.HasLeftDown == false && ((InnerDirection.Right.IsFloor() || InnerDirection.Up.IsFloor()) || OuterDirection.RightUp.IsFloor()))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    // RT
                    else if (InnerDirection.HasRight && InnerDirection.HasDown)
                    {

                        // The operands are reordered but the rule matches the other branches: a
                        // floor on the far side and no lower-right diagonal connection give
                        // Corner_A.
                        if ((InnerDirection.Left.IsFloor() || InnerDirection.Up.IsFloor() || OuterDirection.LeftUp.IsFloor()) && OuterDirection.HasRightDown == false)
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                }
            }
            // A corner the height checks could not sort into any branch still returns true with no
            // Corner flag added.
            return isCorner;
        }
    }
}
