/*
 * Builds a stairwell on a 3D stage that links two points at different heights, then joins the
 * well's bottom and top landings back to those points with flat corridors. The constructor orders
 * the ends low to high and chooses between a compact switchback well and a square spiral. Mapping
 * walks each height upward, writing stair, landing and well-floor cells into that height's layer
 * and recording each flight in AdditionalObjects. Only the lowest and highest landings go on to
 * CreateCorridor, which hands them to the vertical or horizontal corridor mapper; handrails are
 * laid last, once every layer is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Patterned;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Tiled.Enums;
using Direction = Quabetro.Dungeon.Tiled.Enums.Direction;
using Enums;
using Game;
using UnityEngine;
using Rect = Quabetro.Dungeon.Tiled.Rect;

namespace Quabetro.Dungeon.Cubic
{
    public class HeightCorridorMapper
    {
        private PatternDungeonGenerator.Path path_;
        private int startHeight;
        /// <summary>
        /// Floors climbed, the absolute height difference; fewer than 4 forces the compact form.
        /// </summary>
        private int generateCount;
        /// <summary>
        /// Horizontal midpoint of the two ends with y cleared; well bounds, flights and landings
        /// are all placed relative to it.
        /// </summary>
        private Vector3Int spiralCenter;
        private Stage target;
        private Vector3Int From;

        /// <summary>
        /// Gets one AreaStair per floor below the top, bottom to top, and is appended to on every
        /// successful pass.
        /// </summary>
        public List<AreaStair> AdditionalObjects = new();
        /// <summary>
        /// Footprint of one flight: 4 cells across, 8 along its run, swapped when it faces east or
        /// west.
        /// </summary>
        private readonly Vector2Int stairsScale = new Vector2Int(4, 8);
        private readonly int landingLength = 4;
        /// <summary>
        /// True selects the switchback, where flights turn 180 degrees per floor; false selects the
        /// spiral, which turns 90.
        /// </summary>
        private bool isMinimum = false;

        public HeightCorridorMapper(Stage stage3d, PatternDungeonGenerator.Path originPath)
        {
            target = stage3d;
            path_ = originPath;
            
            // From becomes the lower end and Dir is reversed to match, because Mapping's height
            // loop counts upward from From.y.
            if (path_.From.y > path_.To.y)
            {
                (path_.From, path_.To) = (path_.To, path_.From);
                path_.Dir = path_.Dir.Reverse();
            }

            startHeight = path_.From.y;
            generateCount = Mathf.Abs(originPath.To.y - originPath.From.y);
            spiralCenter = Vector3.Lerp(originPath.From, originPath.To, 0.5f).ToVector3Int();
            spiralCenter.y = 0;

            var distance = path_.To - path_.From;
            distance.y = 0;
            // With Width 3 the compact form is chosen when the horizontal gap is at most 4*2 + 3*2
            // + 8 = 22 cells.
            isMinimum = distance.magnitude <= landingLength * 2 + path_.Width * 2 + stairsScale.y;
            isMinimum |= generateCount < 4;
        }

        /// <summary>
        /// Returns false before writing anything when Dir is not cardinal, and false after the well
        /// is written if a corridor fails; cells and AdditionalObjects entries already written
        /// stay. isMin can force the compact form but never clears it.
        /// </summary>
        public bool Mapping(bool isMin = false)
        {
            if (!canMapping) return false;
            isMinimum |= isMin;

            // One turning sense is drawn per call and kept for every floor, so the whole well
            // winds one way.
            var type = randomType();

            var rotateDir = path_.Dir;
            // In the compact form the start direction is first turned 90 degrees (false asks for
            // the quarter turn), so the flights run across the corridor: the 8-wide side of the
            // well lies along it, and each landing's long side spans both flights.
            if (isMinimum)
                rotateDir = RotateDirection(rotateDir, type, !isMinimum);
            
            //基礎となる部分の部屋サイズを計算
            Vector2Int spiralSize = Vector2Int.zero;
            // Compact well is 8 by 16: two 4-wide flights side by side and an 8-cell run with a
            // 4-cell landing at each end. It becomes 16 by 8 when the first flight runs east or
            // west. The spiral well is 16 by 16.
            if (isMinimum){
                spiralSize.x = stairsScale.x * 2;
                spiralSize.y = stairsScale.y + landingLength * 2;
                if (rotateDir == Direction.East || rotateDir == Direction.West) {
                    spiralSize = new Vector2Int(spiralSize.y, spiralSize.x);
                }
            }else {
                spiralSize.x = stairsScale.y + landingLength * 2;
                spiralSize.y = stairsScale.y + landingLength * 2;
            }

            // Integer halves keep the bounds centered: a 16-cell side at center x 20 spans 12 to
            // 28, filled half-open as 16 cells.
            var left = spiralCenter.x - (spiralSize.x / 2);
            var right = spiralCenter.x + (spiralSize.x / 2);
            var top = spiralCenter.z - (spiralSize.y / 2);
            var bottom = spiralCenter.z + (spiralSize.y / 2);

            List<Rect> landingRect = new();
            //Mapping
            for(var height = path_.From.y; height <= path_.To.y; height++)
            {
                //生成する段差データの各値を作成
                var addStairslength = isMinimum ? stairsScale.x : (stairsScale.y + landingLength);
                // The flight center sits right or left of the well center by half a stride, 2
                // cells compact (4/2) or 6 in the spiral (12/2). Its z is negated to the grid's
                // row sign, as StairsMapping also uses -z for rows.
                var placeOffset = (type == CorridorType.RightSpiral) ? Vector3.right : Vector3.left;
                placeOffset = Quaternion.Euler(0, rotateDir.ToAngle(), 0) * placeOffset;
                placeOffset *= addStairslength / 2;
                placeOffset.z = -placeOffset.z;

                var layer = target.GetLayer(0,height);
                
                //最上階出ない場合は生成する、最上階は踊り場のみを生成
                if (height < path_.To.y)
                {
                    // Each flight is stamped on its own floor and on the one above.
                    var item = AddStairs(rotateDir, height, placeOffset);
                    StairsMapping(layer, item, rotateDir);
                    StairsMapping(target.GetLayer(0, height + 1), item, rotateDir);
                }

                // The landing is pushed back from the flight by half a stride, 6 cells in compact
                // form (8 + 4 over 2); for east and west the rotated offset is negated.
                Vector3 landingCenterOffset = new Vector3(0,0,-addStairslength) / 2;
                if(isMinimum) landingCenterOffset = new Vector3(0,0,-(stairsScale.y + landingLength)) / 2;
                landingCenterOffset = Quaternion.Euler(0, rotateDir.ToAngle(), 0) * landingCenterOffset;
                if(rotateDir == Direction.East || rotateDir == Direction.West)  landingCenterOffset = -landingCenterOffset;

                placeOffset += landingCenterOffset;

                //踊り場の情報を格納、計算
                var landingRect_ = new Rect();
                {
                    // Subtracting half a landing (2 cells) turns the center into the rect's
                    // corner.
                    placeOffset.x -= landingLength / 2;
                    placeOffset.z -= landingLength / 2;
                    landingRect_.Position = (spiralCenter + placeOffset + new Vector3(0, height, 0)).ToVector3Int();
                }

                if(isMinimum) 
                {
                    // Compact landings are 8 by 4 or 4 by 8, chosen by the original path direction
                    // rather than the current flight. A corner lying on the center's z, or else on
                    // its x, is moved back 4 cells along that axis.
                    switch(path_.Dir) 
                    {
                        case Direction.East:
                        case Direction.West:
                            landingRect_.Size = new Vector2Int(landingLength * 2, landingLength);
                            if(landingRect_.Position.z == spiralCenter.z) landingRect_.Position -= new Vector3Int(0,0,landingLength);
                            else if(landingRect_.Position.x == spiralCenter.x) landingRect_.Position -= new Vector3Int(landingLength,0,0);
                            break;

                        default:
                            landingRect_.Size = new Vector2Int(landingLength, landingLength * 2);
                            if(landingRect_.Position.z == spiralCenter.z) landingRect_.Position -= new Vector3Int(0,0,landingLength);
                            else if(landingRect_.Position.x == spiralCenter.x) landingRect_.Position -= new Vector3Int(landingLength,0,0);
                            break;
                    }
                }
                else landingRect_.Size = new Vector2Int(landingLength, landingLength);

                //踊り場生成
                LandingMapping(layer, landingRect_);
                // When both ends share a height, the single landing is recorded once.
                if(height == path_.From.y || height == path_.To.y) landingRect.Add(landingRect_);

                //通路情報を取得...
                SpiralZoneMapping(layer, left, right, top, bottom);

                // Turns for the next floor: 90 degrees in the spiral, 180 in compact form, so
                // compact flights run back and forth.
                rotateDir = RotateDirection(rotateDir, type, isMinimum);
            }
            
            // Corridors and handrails run only after every floor exists; handrails need both
            // landing and well-floor cells in place.
            if(!CreateCorridor(landingRect)) return false;
            //手すり情報
            for(var height = path_.From.y; height <= path_.To.y; height++) MappingHandrail(target.GetLayer(0,height));
            return true;
        }

        /// <summary>
        /// A fallback that only marks a PotalPoint at each end on its own layer, using the ends as
        /// ordered by the constructor.
        /// </summary>
        public void failedPathMapping()
        {
            var layer = target.GetLayer(0, path_.From.y);
            layer.Set(path_.From.x, path_.From.z, (int) StageObjectType.PotalPoint);
            layer = target.GetLayer(0, path_.To.y);
            layer.Set(path_.To.x, path_.To.z, (int) StageObjectType.PotalPoint);
        }


        /// <summary>手すり生成</summary>
        private void MappingHandrail(GridData<int> layer)
        {
            for(var j = 0; j < layer.Depth; j++) {
                for(var i = 0;i < layer.Width; i++) {
                    // A well-floor cell beside a landing becomes Void and the landing cell becomes
                    // Handrail. All four neighbors are still checked after the center is voided.
                    if(layer.Get(i,j) == (int)StageObjectType.CubeFloorPoint) {
                        SetHandrail(new Vector2Int(i + 1, j),new Vector2Int(i, j));
                        SetHandrail(new Vector2Int(i - 1, j),new Vector2Int(i, j));
                        SetHandrail(new Vector2Int(i, j + 1),new Vector2Int(i, j));
                        SetHandrail(new Vector2Int(i, j - 1),new Vector2Int(i, j));
                    }
                }
            }

            void SetHandrail(Vector2Int targetGrid, Vector2Int voidGrid) {
                if(layer.Get(targetGrid.x,targetGrid.y) == (int)StageObjectType.LandingPoint) {
                    layer.Set(targetGrid.x,targetGrid.y, (int)StageObjectType.Handrail, true);
                    layer.Set(voidGrid.x,voidGrid.y,(int)StageObjectType.Void, true);
                }
            }
        }

        /// <summary>回廊生成</summary>
        private bool CreateCorridor(IEnumerable<Rect> landingRect)
        {
            //踊り場の位置から回廊生成位置を計算
            foreach (var rect in landingRect.OrderBy(r => r.Position.magnitude))
            {
                // Landings are processed nearest the world origin first by 3D position, and the
                // first failing corridor stops the rest.
                var target = this.target.GetLayer(0, rect.Position.y);
                var landing = new PatternDungeonGenerator.Path
                {
                    From = rect.Position,
                    Width = path_.Width,
                    Dir = path_.Dir,
                };

                // A landing at the bottom height routes to From; any other routes to To.
                if (rect.Position.y == path_.From.y)
                    landing.To = path_.From;
                else
                    landing.To = path_.To;

                // When the target lies past the well center, the start moves to the landing's far
                // edge so the corridor leaves from the side facing it. For example, a landing at z
                // 10 with 8 rows starts at z 17. Otherwise the corridor starts at the landing's
                // corner.
                switch (landing.Dir)
                {
                    case Direction.North:
                    case Direction.South:
                        if (landing.To.z > spiralCenter.z) //Z+
                            landing.From = new Vector3Int(landing.From.x,0,rect.Position.z + (rect.Size.y - 1));
                        break;
                    default:
                        if (landing.To.x > spiralCenter.x) //X+
                            landing.From = new Vector3Int(rect.Position.x + (rect.Size.x - 1), 0, landing.From.z);
                        break;
                }

                var result = mappingCorridor(landing, target);
                if (result.IsEmpty) return false;
            }

            return true;
        }

        /// <summary>回廊生成</summary>
        private Route mappingCorridor(PatternDungeonGenerator.Path path, GridData<int> target)
        {
            var dir = path.Dir;
            // Any other direction throws here, but canMapping has already rejected those before
            // Mapping gets this far.
            CorridorMapper mapper = dir switch
            {
                Direction.North or Direction.South => new VerticalCorridorMapper(),
                Direction.East or Direction.West => new HorizontalCorridorMapper(),
                _ => throw new Exception(Marker.D($"未実装の型: {dir}").Text),
            };

            var route = mapper.Mapping(target,path.From,path.To, path.Width);
            return new Route(route, dir);
        }

        /// <summary>階段の作成</summary>
        private void StairsMapping(GridData<int> target, AreaStair stair, Direction dir)
        {
            // Half of 4 by 8 is 2 by 4, or 4 by 2 for east and west. This fills a half-open block
            // around the stair center, with z negated to a grid row and the int casts truncating
            // toward zero.
            var halfScale = stair.Scale / 2;
            if (dir == Direction.East || dir == Direction.West) {
                halfScale = new Vector2Int(halfScale.y, halfScale.x);
            }

            var left = (int)stair.UnityPosition().x - halfScale.x;
            var right = (int)stair.UnityPosition().x + halfScale.x;
            var bottom = (int)(-stair.UnityPosition().z) - halfScale.y;
            var top = (int)(-stair.UnityPosition().z) + halfScale.y;
            for(var i = left; i < right; i++) {
                for(var j = bottom; j < top; j++) {
                    target.Set(i, j, (int)StageObjectType.StairsPoint, false);
                }
            }
        }

        /// <summary>踊り場の作成</summary>
        private void LandingMapping(GridData<int> target, Rect rect)
        {
            for(var i = 0; i < rect.Size.x; i++)
            {
                for(var j = 0; j < rect.Size.y; j++)
                {
                    target.Set(rect.Position.x + i, rect.Position.z + j, (int)StageObjectType.LandingPoint);
                }
            }
        }

        /// <summary>通路の作成</summary>
        public void SpiralZoneMapping(GridData<int> target, int left, int right, int top, int bottom)
        {
            // Bounds may come in either order; Mapping passes top below bottom, so the second swap
            // always runs there. Only None cells become well floor, so stairs and landings already
            // stamped stay.
            if(right < left) {
                var temp = right;
                temp = left;
                left = right;
                right = temp;
            }
            if(top < bottom)
            {
                var temp = top;
                temp = bottom;
                bottom = top;
                top = temp;
            }
            for(var i = left; i < right; i++) {
                for(var j = bottom; j < top; j++) {
                    if(target.Get(i, j) == (int)StageObjectType.None) target.Set(i, j, (int)StageObjectType.CubeFloorPoint, false);
                }
            }
        }

        /// <summary> 回転角度計算 </summary>
        private Direction RotateDirection(Direction dir, CorridorType type, bool isMinimum)
        {
            // Worked turns: 270 + 90 = 360, which Repeat wraps to 0, giving South; 0 − 90 wraps to
            // 270, giving East. Any angle that is not a multiple of 90 throws.
            var angle = dir.ToAngle();
            var rot = isMinimum ? 180 : 90;
            
            switch (type)
            {
                case CorridorType.RightSpiral:
                    angle += rot;
                    break;
                case CorridorType.LeftSpiral:
                    angle -= rot;
                    break;
            }

            angle = Mathf.Repeat(angle, 360).ToInt();

            switch (angle)
            {
                case 0:
                case 360:
                    return Direction.South;
                case 90:
                    return Direction.West;
                case 180:
                    return Direction.North;
                case 270:
                    return Direction.East;
            }

            throw new Exception($"想定されていないDirectionTypeが引数で渡された可能性：{dir}");
        }

        /// <summary> 旋回する向き取得  </summary>
        private CorridorType randomType()
        {
            var values = Enum.GetValues(typeof(CorridorType)).Cast<CorridorType>();
            return values.RandomAt();
        }

        /// <summary>階段の追加</summary>
        private AreaStair AddStairs(Direction dir, int height, Vector3 offset)
        {
            
            // The rotated 4 by 8 extent is halved and subtracted to move from the center to a
            // corner, and a further 8 cells come off z whatever the facing.
            Vector3 stairExtend =  Quaternion.Euler(0, dir.ToAngle(), 0) * new Vector3(stairsScale.x, 0, stairsScale.y);
            stairExtend.z = -stairExtend.z;
            Vector3 potalExtend = new Vector3(0,0,stairsScale.y);

            var stairs = new AreaStair()
            {
                Position = spiralCenter + offset - stairExtend / 2 - potalExtend,
                Scale = stairsScale,
                Rotate = dir.ToAngle(),
                Hierarchy = height,
            };
            AdditionalObjects.Add(stairs);
            return stairs;
        }
        private bool canMapping => path_.Dir switch
        {
            Direction.North or Direction.South or Direction.East or Direction.West => true,
            _ => false
        } ;

        private enum CorridorType
        {
            RightSpiral,
            LeftSpiral,
        }
    }
}
