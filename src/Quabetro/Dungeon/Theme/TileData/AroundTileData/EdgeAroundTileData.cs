/*
 * Supplies the shape tests for an edge tile: single grid, horizontal and vertical straight,
 * corner, T-road and cross, plus the one-way (SingleCheck) and dead-end (DoubleCheck) facing
 * checks, recording results as string flags in FlagData. The inherited InnerDirection and
 * OuterDirection say which neighbours block or lie outside, AroundTileTypes holds neighbour tile
 * types, and AroundHeightMapInfo holds a 3x3 height grid with the centre at [1,1], up at [0,1],
 * down at [2,1], left at [1,0] and right at [1,2], as the code pairs them with InnerDirection.
 * Most tests take a height-based path when HasHeightMap is set and a tile-type path otherwise.
 * SingleCheck and DoubleCheck read the ObjectType_*Straight_C flags, so the facing they add
 * depends on those flags already being in FlagData. IsCorner runs IsCornerSub first and only then
 * adds a corner-style flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData.Flag;

namespace Quabetro.Dungeon.Theme.TileData.AroundTileData
{
    /// <summary>
    /// 端回りタイルの情報を格納するクラス
    /// 下地がない状態でもタイルを定義してあげる必要があるため、定義していく
    /// また位置情報についても考慮する必要がある
    /// </summary>
    internal sealed class EdgeAroundTileData : WallRuleAroundTileData
    {
        /// <summary>
        /// 地面チェックを行うフラグ
        /// </summary>
        public override bool CheckGround => false;

        /// <summary>
        /// Passes the init data to the base class, then sets the two edge-specific values that the
        /// base class keeps.
        /// </summary>
        public EdgeAroundTileData(AroundTileInitData data) : base(data)
        {
            // Keeps every edge type from the catalog except the one that matches this tile's
            // centre type, so only edge types of another style remain; duplicates in EdgeTypes are
            // kept as they are.
            DiffStyleTileTypes = this.MapChipCatalogs.EdgeTypes.Where(i => i != (int)CenterTileType).ToList();
            // Every edge tile gets this same UsedTile value, whatever the init data holds.
            UsedTile = 405;
        }

        /// <summary>
        /// 1マス構造チェック
        /// </summary>
        /// <returns>true:判定成功</returns>
        protected override bool IsSingleGridSub()
        {
            if (InnerDirection.HasAnyDirection())
            {
                return false;
            }

            return false;
        }
        

        /// <summary>
        /// 横直線チェック
        /// </summary>
        /// <returns>true:判定成功</returns>
        protected override bool IsHorizontalStraightSub()
        {
            // With no height map, a blocker above or below rules out a horizontal straight at
            // once; otherwise the result comes only from the flag table below.
            if (!HasHeightMap)
            {
                if (this.InnerDirection.HasUp || this.InnerDirection.HasDown)
                {
                    return false;
                }
            }
            else
            {
                // どの方向にも障害物が無く、上方向がより深い場合は上向きの直線に！
                if (this.InnerDirection.HasAnyDirection() == false &&
                    (Tiled.Util.IsFloor(this.InnerDirection.Up) && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[0, 1] ||
                     Tiled.Util.IsFloor(this.InnerDirection.Down) && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[2, 1]))
                {
                    // Example: no inner blockers, Up is floor, centre height 3 and up height 2
                    // gives true. Because && binds tighter than ||, each side pairs its own floor
                    // test with its own height comparison.
                    return true;
                }

                // 左右が同じ高さなら横直線として成立とする
                if (this.InnerDirection.HasLeft && this.InnerDirection.HasRight
                                                && IsHeightSameWithCenter(AroundHeightMapInfo[1, 0])
                                                && IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]))
                {
                    return true;
                }

                // 周囲、すべての高さが同じのなら横直線または縦直線では成立しない
                if (this.InnerDirection.HasUp && this.InnerDirection.HasDown
                                              && AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[2, 1])
                {
                    // This is reached only when left and right do not both match the centre
                    // height. Blockers above and below at equal heights then rule out both
                    // straight shapes.
                    return false;
                }

                // 左右がない場合は横直線にはならない
                if (this.InnerDirection.HasLeft == false && this.InnerDirection.HasRight == false)
                {
                    return false;
                }

                // 上下に止められている場合は横直線にはならない
                if (this.InnerDirection.HasUp || this.InnerDirection.HasDown)
                {
                    return false;
                }

                // 左右が止められていて、自身の高さと左右の高さが同じでない場合は縦直線と扱う
                if (this.InnerDirection.HasLeft &&
                    this.InnerDirection.HasRight &&
                    !IsHeightSameWithCenter(AroundHeightMapInfo[1, 0]) &&
                    !IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]))
                {
                    // At this point neither up nor down is blocked, because those cases returned
                    // above. Flanking blockers whose heights both differ from the centre make the
                    // tile a vertical straight, not a horizontal one.
                    return false;
                }
            }
            
            // The result is true if any entry holds. Entries 0 and 1 need a blocker on one side
            // and any sign on the other: a used tile, an edge at a different height, a balustrade,
            // a blocker, or any positive tile value. Entries 2 to 5 accept balustrades on both
            // sides, or tile values above 249 on both sides or on one side with a blocker
            // opposite. Example: Left and Right both 300 makes entry 3 true even with no blockers.
            bool[] flags =
            {
                (this.InnerDirection.UsedLeft
                 || Tiled.Util.IsEdge(this.InnerDirection.Left) && !IsHeightSameWithCenter(AroundHeightMapInfo[1, 0])
                 || Tiled.Util.IsBalustrade(this.InnerDirection.Left)
                 || this.InnerDirection.HasLeft
                 || this.InnerDirection.Left > 0)
                && this.InnerDirection.HasRight,

                (this.InnerDirection.UsedRight
                 || Tiled.Util.IsEdge(this.InnerDirection.Right) && !IsHeightSameWithCenter(AroundHeightMapInfo[1, 2])
                 || Tiled.Util.IsBalustrade(this.InnerDirection.Right)
                 || this.InnerDirection.HasRight
                 || this.InnerDirection.Right > 0)
                && this.InnerDirection.HasLeft,

                Tiled.Util.IsBalustrade(this.InnerDirection.Left) && Tiled.Util.IsBalustrade(this.InnerDirection.Right),
                this.InnerDirection.Left > 249 && this.InnerDirection.Right > 249,
                this.InnerDirection.Right > 249 && this.InnerDirection.HasLeft,
                this.InnerDirection.Left > 249 && this.InnerDirection.HasRight,
            };
            return flags.Contains(true);
        }

        /// <summary>
        /// 縦直線チェック
        /// </summary>
        /// <returns>true:判定成功</returns>
        protected override bool IsVerticalStraightSub()
        {
            // This mirrors IsHorizontalStraightSub on the other axis. Left and right take the
            // place of up and down, and the [1,0]/[1,2] heights take the place of [0,1]/[2,1].
            if (!HasHeightMap)
            {
                if (this.InnerDirection.HasLeft || this.InnerDirection.HasRight)
                {
                    return false;
                }
            }
            else
            {
                // どの方向にも障害物が無く、左方向がより深い場合は左向きの直線に！
                if (this.InnerDirection.HasAnyDirection() == false &&
                    (Tiled.Util.IsFloor(this.InnerDirection.Left) && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[1, 0] ||
                     Tiled.Util.IsFloor(this.InnerDirection.Right) && AroundHeightMapInfo[1, 1] > AroundHeightMapInfo[1, 2]))
                {
                    // Example: no inner blockers, Right is floor, centre height 4 and right height
                    // 1 gives true at once. None of the blocker rules below are checked.
                    return true;
                }

                // 上下が同じ高さなら縦直線として成立とする
                if (this.InnerDirection.HasUp && this.InnerDirection.HasDown
                                              && IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])
                                              && IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]))
                {
                    return true;
                }

                // 周囲、すべての高さが同じのなら除外する
                if (this.InnerDirection.HasLeft && this.InnerDirection.HasRight
                                                && AroundHeightMapInfo[1, 0] == AroundHeightMapInfo[1, 2])
                {
                    return false;
                }

                // 上下がない場合は縦直線にはならない
                if (this.InnerDirection.HasUp == false && this.InnerDirection.HasDown == false)
                {
                    return false;
                }

                // 左右に止められている場合は縦直線にはならない
                if (this.InnerDirection.HasLeft || this.InnerDirection.HasRight)
                {
                    return false;
                }

                // 上下が止められていて、自身の高さと上下の高さが同じでない場合は横直線と扱う
                if (this.InnerDirection.HasUp &&
                    this.InnerDirection.HasDown &&
                    !IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) &&
                    !IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]))
                {
                    return false;
                }
            }
            
            // These are the same six entries as the horizontal table, built on Up and Down. Any
            // single true entry makes the tile a vertical straight.
            bool[] flags = new bool[6];

            // The HasDown condition applies to the whole bracketed group.
            flags[0] = (this.InnerDirection.UsedUp ||
                       Tiled.Util.IsEdge(this.InnerDirection.Up) &&
                       !IsHeightSameWithCenter(AroundHeightMapInfo[0, 1]) ||
                       Tiled.Util.IsBalustrade(this.InnerDirection.Up) ||
                       this.InnerDirection.HasUp ||
                       this.InnerDirection.Up > 0)
                       && this.InnerDirection.HasDown;

            // As above, HasUp applies to the whole bracketed group.
            flags[1] = (this.InnerDirection.UsedDown ||
                       Tiled.Util.IsEdge(this.InnerDirection.Down) &&
                       !IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]) ||
                       Tiled.Util.IsBalustrade(this.InnerDirection.Down) ||
                       this.InnerDirection.HasDown ||
                       this.InnerDirection.Down > 0)
                       && this.InnerDirection.HasUp;

            flags[2] = Tiled.Util.IsBalustrade(this.InnerDirection.Up) && Tiled.Util.IsBalustrade(this.InnerDirection.Down);
            // The 249 threshold compares raw tile values, in the same way as the horizontal table.
            flags[3] = this.InnerDirection.Up > 249 && this.InnerDirection.Down > 249;
            flags[4] = this.InnerDirection.Up > 249 && this.InnerDirection.HasDown;
            flags[5] = this.InnerDirection.Down > 249 && this.InnerDirection.HasUp;

            return flags.Contains(true);
        }

        /// <summary>
        /// 一本道チェック
        /// </summary>
        /// <returns></returns>
        public override bool SingleCheck()
        {
            // The height path returns in every case, so the tile-type checks further down run only
            // when there is no height map.
            if (HasHeightMap)
            {
                // A vertical straight is not a one-way when nothing is outside and neither side is
                // blocked or level with the centre. The same holds for a horizontal straight on
                // the up/down axis below.
                if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    if (!OuterDirection.HasAnyDirection()
                        && !InnerDirection.HasLeft && !IsHeightSameWithCenter(AroundHeightMapInfo[1, 0])
                        && !InnerDirection.HasRight && !IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]))
                    {
                        return false;
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    if (!OuterDirection.HasAnyDirection()
                        && !InnerDirection.HasUp && !IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])
                        && !InnerDirection.HasDown && !IsHeightSameWithCenter(AroundHeightMapInfo[2, 1]))
                    {
                        return false;
                    }
                }
                
                // The list order is left, up, right, down. The index that FindIndex returns
                // selects cases 0 to 3 in both switches below.
                var heightList = new List<int>()
                {
                    AroundHeightMapInfo[1, 0],
                    AroundHeightMapInfo[0, 1],
                    AroundHeightMapInfo[1, 2],
                    AroundHeightMapInfo[2, 1]
                };

                // The lowest neighbour height is kept for the last fallback switch. That switch is
                // reached only if neither earlier step returns.
                int minHeight = heightList.Min();
                int nearHeight = AroundHeightMapInfo[1, 1] - 1;

                // This counts the neighbours that are strictly lower than the centre but above
                // zero; heights of zero or less are ignored. Example: centre 5 and heights [3, 4,
                // 0, 5] give 2.
                int lowNumber = heightList.Count(i => i < AroundHeightMapInfo[1, 1] && i > 0);

                if (lowNumber > 0)
                {
                    // The loop walks down from one below the centre to find the highest lower
                    // neighbour. Since lowNumber > 0 guarantees a value between 1 and centre-1,
                    // some case always returns before nearHeight reaches 0.
                    while (nearHeight > 0)
                    {
                        // On equal heights FindIndex takes the first match, so ties resolve as
                        // left, up, right, down. Example: centre 5 and heights [3, 4, 0, 5] match
                        // 4 at index 1 (up). The method returns true even when the needed straight
                        // flag is absent, and then adds no facing flags.
                        switch (heightList.FindIndex(i => i == nearHeight))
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
                            default:
                            {
                                // No neighbour has this height, so the next lower one is tried.
                                nearHeight--;
                                break;
                            }
                        }
                    }
                }


                // 同じ高さの場合は専用の端タイルを使用
                int currentHeight = AroundHeightMapInfo[1, 1];

                // This is reached only when no neighbour lies between 0 and the centre height.
                // Example for a horizontal straight: centre 2, up 0, down 3 meets the first test
                // and faces up.
                if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    if (currentHeight <= AroundHeightMapInfo[2, 1] && currentHeight > AroundHeightMapInfo[0, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                        return true;
                    }

                    // This case is a centre above the down neighbour but not above the up
                    // neighbour, which faces down.
                    if (currentHeight > AroundHeightMapInfo[2, 1] && !(currentHeight > AroundHeightMapInfo[0, 1]))
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                        return true;
                    }

                    // The earlier tests failed here, so a centre above up is also above down. In
                    // that case up wins.
                    if (currentHeight > AroundHeightMapInfo[0, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                        return true;
                    }

                    if (currentHeight > AroundHeightMapInfo[2, 1])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                        return true;
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    // The vertical case tests right before left. Example: centre 3, right 2, left
                    // 4 faces right; centre 3, right 5, left 1 faces left.
                    if (currentHeight > AroundHeightMapInfo[1, 2] && !(currentHeight > AroundHeightMapInfo[1, 0]))
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                        return true;
                    }

                    if (currentHeight <= AroundHeightMapInfo[1, 2] && currentHeight > AroundHeightMapInfo[1, 0])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                        return true;
                    }

                    // This case is a centre above both sides, which faces right.
                    if (currentHeight > AroundHeightMapInfo[1, 2])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                        return true;
                    }

                    if (currentHeight > AroundHeightMapInfo[1, 0])
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                        return true;
                    }
                }


                // This last fallback points toward the first lowest neighbour. It adds facing only
                // when the matching straight flag is present, and still returns true for cases 0
                // to 3.
                switch (heightList.FindIndex(i => i == minHeight))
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
                    default: return false;
                }
            }
            
            
            // This path works without heights, from neighbour tile types alone. The names say
            // which grid cell each flag reads.
            bool isLeftFloor = Tiled.Util.IsFloor(AroundTileTypes[0, 1]);
            bool isRightFloor = Tiled.Util.IsFloor(AroundTileTypes[2, 1]);
            bool isUpFloor = Tiled.Util.IsFloor(AroundTileTypes[1, 0]);
            bool isDownFloor = Tiled.Util.IsFloor(AroundTileTypes[1, 2]);

            bool leftUpFloor = Tiled.Util.IsFloor(AroundTileTypes[0, 2]);
            bool rightUpFloor = Tiled.Util.IsFloor(AroundTileTypes[2, 2]);
            bool leftDownFloor = Tiled.Util.IsFloor(AroundTileTypes[0, 0]);
            bool rightDownFloor = Tiled.Util.IsFloor(AroundTileTypes[2, 0]);

            // どっち向きの一本道かを判定
            if (isLeftFloor && !isRightFloor && !isUpFloor && !isDownFloor)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                return true;
            }

            if (isRightFloor && !isLeftFloor && !isUpFloor && !isDownFloor)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                return true;
            }

            if (isUpFloor && !isRightFloor && !isLeftFloor && !isDownFloor)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                return true;
            }

            if (isDownFloor && !isRightFloor && !isUpFloor && !isLeftFloor)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                return true;
            }



            // そこで足が止める
            if (InnerDirection.Left == (int)TileTypes.Abyss || InnerDirection.Left == (int)TileTypes.WaterA)
            {
                // This is reached when zero, or two or more, orthogonal neighbours are floor. An
                // Abyss or WaterA neighbour then faces the tile toward it, tested in the order
                // left, right, up, down, and the first match wins.
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                return true;
            }

            if (InnerDirection.Right == (int)TileTypes.Abyss || InnerDirection.Right == (int)TileTypes.WaterA)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                return true;
            }

            if (InnerDirection.Up == (int)TileTypes.Abyss || InnerDirection.Up == (int)TileTypes.WaterA)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                return true;
            }

            if (InnerDirection.Down == (int)TileTypes.Abyss || InnerDirection.Down == (int)TileTypes.WaterA)
            {
                FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                return true;
            }




            // 対角線状に地面があるなら判定としてはそう
            if (isLeftFloor || isRightFloor)
            {
                // With a left or right floor, a lower diagonal floor faces right, else an upper
                // diagonal floor faces left. The method returns true even when no diagonal is
                // floor, and then adds no facing.
                if (rightDownFloor || leftDownFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                }
                else if (leftUpFloor || rightUpFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Left.ToString());
                }

                return true;
            }

            if (isUpFloor || isDownFloor)
            {
                // With an up or down floor, a left diagonal floor faces up, else a right diagonal
                // floor faces down. It also returns true with no facing when neither diagonal is
                // floor.
                if (leftUpFloor || leftDownFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                }
                else if (rightDownFloor || rightUpFloor)
                {
                    FlagData.AddFlag(CommonWallFlags.SideDirection_Single.ToString());
                    FlagData.AddFlag(CommonWallFlags.FaceTo_Down.ToString());
                }

                return true;
            }


            // No orthogonal floor and no Abyss or WaterA neighbour means this is not a one-way.
            return false;
        }

        /// <summary>
        /// 行き止まりチェック
        /// </summary>
        /// <returns></returns>
        public override bool DoubleCheck()
        {
            if (HasHeightMap)
            {
                // A vertical straight with nothing outside and both side heights exactly 0 is a
                // dead end facing right. A horizontal straight with up and down both 0 faces up.
                if (FlagData.HasFlag(CommonWallFlags.ObjectType_VerticalStraight_C.ToString()))
                {
                    if (!OuterDirection.HasAnyDirection()
                        && AroundHeightMapInfo[1, 0] == 0
                        && AroundHeightMapInfo[1, 2] == 0)
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Right.ToString());
                        return true;
                    }
                }
                else if (FlagData.HasFlag(CommonWallFlags.ObjectType_HorizontalStraight_C.ToString()))
                {
                    if (!OuterDirection.HasAnyDirection()
                        && AroundHeightMapInfo[0, 1] == 0
                        && AroundHeightMapInfo[2, 1] == 0)
                    {
                        FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                        FlagData.AddFlag(CommonWallFlags.FaceTo_Up.ToString());
                        return true;
                    }
                }
            }

            // In every other case, including every case without a height map, the base class
            // decides.
            return base.DoubleCheck();
        }


        /// <summary>
        /// 十字路チェック
        /// </summary>
        /// <returns>true:判定成功</returns>
        protected override bool IsCrossSub()
        {
            // Any neighbour outside the map rules out a cross on both paths.
            if (this.OuterDirection.HasAnyDirection())
            {
                return false;
            }

            // The single entry requires all four orthogonal neighbours to be blocked.
            bool[] flags =
            {
                this.InnerDirection.HasLeft
                && this.InnerDirection.HasRight
                && this.InnerDirection.HasUp
                && this.InnerDirection.HasDown,
            };


            bool result = flags.Contains(true);

            if (result && HasHeightMap)
            {
                // 上下左右すべて同じ高さなら成立
                if (this.InnerDirection.HasLeft
                    && this.InnerDirection.HasRight
                    && this.InnerDirection.HasUp
                    && this.InnerDirection.HasDown)
                {
                    var diffLevel = new[]
                    {
                        AroundHeightMapInfo[1, 0],
                        AroundHeightMapInfo[0, 1],
                        AroundHeightMapInfo[2, 1],
                        AroundHeightMapInfo[1, 2],
                    }.Distinct();

                    // Example: up, down, left and right all at 2 with the centre at 2 gives true.
                    // One neighbour at 1 gives two distinct values and false.
                    return diffLevel.Count() == 1 && diffLevel.First() == AroundHeightMapInfo[1, 1];
                }
            }

            return result;
        }

        /// <summary>
        /// T字路チェック
        /// </summary>
        /// <returns>true:判定成功</returns>
        protected override bool IsTRoadSub()
        {
            bool isTRoad = false;
            // The entries cover the four sets of three blockers. All four blocked also satisfies
            // them, so a cross shape passes this test too.
            bool[] flags =
            {
                this.InnerDirection.HasLeft
                && this.InnerDirection.HasUp
                && this.InnerDirection.HasDown,
                this.InnerDirection.HasRight
                && this.InnerDirection.HasUp
                && this.InnerDirection.HasDown,
                this.InnerDirection.HasUp
                && this.InnerDirection.HasLeft
                && this.InnerDirection.HasRight,
                this.InnerDirection.HasDown
                && this.InnerDirection.HasLeft
                && this.InnerDirection.HasRight,
            };
            isTRoad = flags.Contains(true);


            if (isTRoad && HasHeightMap)
            {
                // 範囲外がある場合はT字路にはならない
                if (OuterDirection.HasAnyDirection())
                {
                    return false;
                }

                // 上下左右すべて同じ高さなら成立
                if (this.InnerDirection.HasLeft
                    && this.InnerDirection.HasUp
                    && this.InnerDirection.HasDown)
                {
                    // When all four directions are set, this first triple alone decides the
                    // result.
                    var diffLevel = new[]
                    {
                        AroundHeightMapInfo[1, 0],
                        AroundHeightMapInfo[0, 1],
                        AroundHeightMapInfo[2, 1],
                    }.Distinct();

                    // Example: left, up and down all at 3 with the centre at 3 gives true. If up
                    // is at 4 there are two distinct values and false.
                    return diffLevel.Count() == 1 && IsHeightSameWithCenter(diffLevel.First());
                }

                if (this.InnerDirection.HasRight
                    && this.InnerDirection.HasUp
                    && this.InnerDirection.HasDown)
                {
                    var diffLevel = new[]
                    {
                        AroundHeightMapInfo[1, 2],
                        AroundHeightMapInfo[0, 1],
                        AroundHeightMapInfo[2, 1],
                    }.Distinct();

                    return diffLevel.Count() == 1 && IsHeightSameWithCenter(diffLevel.First());
                }

                if (this.InnerDirection.HasUp
                    && this.InnerDirection.HasLeft
                    && this.InnerDirection.HasRight)
                {
                    var diffLevel = new[]
                    {
                        AroundHeightMapInfo[1, 0],
                        AroundHeightMapInfo[0, 1],
                        AroundHeightMapInfo[1, 2],
                    }.Distinct();

                    return diffLevel.Count() == 1 && IsHeightSameWithCenter(diffLevel.First());
                }

                if (this.InnerDirection.HasDown
                    && this.InnerDirection.HasLeft
                    && this.InnerDirection.HasRight)
                {
                    var diffLevel = new[]
                    {
                        AroundHeightMapInfo[1, 0],
                        AroundHeightMapInfo[2, 1],
                        AroundHeightMapInfo[1, 2]
                    }.Distinct();

                    return diffLevel.Count() == 1 && IsHeightSameWithCenter(diffLevel.First());
                }
            }


            return isTRoad;
        }

        /// <summary>
        /// corner判定
        /// </summary>
        /// <returns></returns>
        protected override bool IsCornerSub()
        {
            // A corner needs at least one horizontal blocker together with at least one vertical
            // blocker.
            bool isCorner = false;
            // 入り組んだ状況なら直進以外なら角と見る
            if ((this.InnerDirection.HasLeft || this.InnerDirection.HasRight) && this.InnerDirection.HasUp
                || (this.InnerDirection.HasLeft || this.InnerDirection.HasRight) && this.InnerDirection.HasDown)
            {
                isCorner = true;
            }

            if (isCorner && HasHeightMap)
            {
                // 横方向が測られている場合は、角判定外とする
                if (this.InnerDirection.HasLeft && this.InnerDirection.HasRight
                    || this.InnerDirection.HasUp && this.InnerDirection.HasDown)
                {
                    // With a height map, blockers on opposite sides of either axis disqualify the
                    // tile. So a corner here has exactly one blocker per axis.
                    return false;
                }

                // height同じだが、周囲の又は角の比べて低い場合はそもそも角にならない
                if (IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])
                    && (AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[1, 0] ||
                        AroundHeightMapInfo[0, 1] == AroundHeightMapInfo[1, 2]))
                {
                    // Example: centre 2, up 2, left 2 gives true. Centre 2, up 2, left 3 and right
                    // 1 moves on to the down test.
                    return true;
                }
                
                // height同じだが、周囲の又は角の比べて低い場合はそもそも角にならない
                if (IsHeightSameWithCenter(AroundHeightMapInfo[2, 1])
                    && (AroundHeightMapInfo[2, 1] == AroundHeightMapInfo[1, 0] ||
                        AroundHeightMapInfo[2, 1] == AroundHeightMapInfo[1, 2]))
                {
                    return true;
                }

                return false;
            }

            return isCorner;
        }

        /// <summary>
        /// コーナーチェック
        /// </summary>
        /// <returns>true:判定成功</returns>
        public override bool IsCorner()
        {
            // Flags are added only when IsCornerSub succeeds, and the return value does not depend
            // on which flag is chosen. The first matching blocker pair picks the branch.
            bool isCorner = IsCornerSub();
            // 判定が取れた場合外部判定を行う
            if (isCorner)
            {
                // height同期
                if (HasHeightMap)
                {
                    // For up and right, the test uses the down-left diagonal, down and left, the
                    // cells opposite the blockers. Corner_A requires the up-right diagonal not to
                    // be outside and at least one of those cells to match the centre height.
                    // Otherwise the tile gets Corner_B.
                    if (this.InnerDirection.HasUp && this.InnerDirection.HasRight)
                    {
                        if (!this.OuterDirection.HasRightUp
                            && (IsHeightSameWithCenter(AroundHeightMapInfo[2, 0])
                                || IsHeightSameWithCenter(AroundHeightMapInfo[2, 1])
                                || IsHeightSameWithCenter(AroundHeightMapInfo[1, 0])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (this.InnerDirection.HasUp && this.InnerDirection.HasLeft)
                    {
                        if (!this.OuterDirection.HasLeftUp
                            && (IsHeightSameWithCenter(AroundHeightMapInfo[1, 2])
                                || IsHeightSameWithCenter(AroundHeightMapInfo[2, 1])
                                || IsHeightSameWithCenter(AroundHeightMapInfo[2, 2])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (this.InnerDirection.HasLeft && this.InnerDirection.HasDown)
                    {
                        if (!this.OuterDirection.HasLeftDown &&
                            (IsHeightSameWithCenter(AroundHeightMapInfo[1, 2]) ||
                             IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])
                             || IsHeightSameWithCenter(AroundHeightMapInfo[0, 2])))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (this.InnerDirection.HasRight && this.InnerDirection.HasDown)
                    {
                        if (!this.OuterDirection.HasRightDown &&
                            (
                                IsHeightSameWithCenter(AroundHeightMapInfo[1, 0])
                                || IsHeightSameWithCenter(AroundHeightMapInfo[0, 1])
                                || IsHeightSameWithCenter(AroundHeightMapInfo[0, 0])))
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
                    // Without a height map, the same Corner_A/Corner_B choice uses floor tiles on
                    // the side opposite the two blockers instead of matching heights.
                    if (this.InnerDirection.HasUp && this.InnerDirection.HasRight)
                    {
                        if (!this.OuterDirection.HasRightUp &&
                            (Tiled.Util.IsFloor(this.OuterDirection.LeftDown) ||
                             Tiled.Util.IsFloor(this.InnerDirection.Down) ||
                             Tiled.Util.IsFloor(this.InnerDirection.Left)))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (this.InnerDirection.HasUp && this.InnerDirection.HasLeft)
                    {
                        if (!this.OuterDirection.HasLeftUp &&
                            (Tiled.Util.IsFloor(this.InnerDirection.Right) ||
                             Tiled.Util.IsFloor(this.InnerDirection.Down) ||
                             Tiled.Util.IsFloor(this.OuterDirection.RightDown)))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (this.InnerDirection.HasLeft && this.InnerDirection.HasDown)
                    {
                        if (!this.OuterDirection.HasLeftDown &&
                            (Tiled.Util.IsFloor(this.InnerDirection.Right) ||
                             Tiled.Util.IsFloor(this.InnerDirection.Up) ||
                             Tiled.Util.IsFloor(this.OuterDirection.RightUp)))
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_A.ToString());
                        }
                        else
                        {
                            FlagData.AddFlag(CommonWallFlags.ObjectType_Corner_B.ToString());
                        }
                    }
                    else if (this.InnerDirection.HasRight && this.InnerDirection.HasDown)
                    {
                        // This is the same rule as the other branches with the operands in the
                        // other order: floor opposite the blockers and the right-down diagonal not
                        // outside.
                        if ((Tiled.Util.IsFloor(this.InnerDirection.Left) ||
                             Tiled.Util.IsFloor(this.InnerDirection.Up) ||
                             Tiled.Util.IsFloor(this.OuterDirection.LeftUp)) &&
                            !this.OuterDirection.HasRightDown)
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

            // The caller gets the IsCornerSub result whichever corner style was recorded.
            return isCorner;
        }

    }
}
