/*
 * Marks floor tiles for removal when their surroundings suggest they do not belong, by testing the
 * tile itself and its eight neighbours. Unlike the wall-base checks, it only records the position
 * in RemovedPoints, changes no objects and ignores ForceProcess.
 */
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable, CreateAssetMenu(fileName = "AutoRemoveWrongFloorCheckProcess", menuName = "Theme/AddOnProcess/Auto Remove Wrong Floor Check")]
    public class AutoRemoveWrongFloorCheckProcess : ThemeAddOnProcessBase<AutoRemoveCheckData>
    {
        public override void AddOnProcess(AutoRemoveCheckData data)
        {
            // A false result means the tile is not kept, so its position is recorded.
            if (!isVoidOrUndefinedAround(data.LayerData,data.TmxPosition))
            {
                data.RemovedPoints.Add(data.TmxPosition);
            }
        }
        bool isVoidOrUndefinedAround(Layer layer,Vector2Int startPosition)
        {
            var center = layer.Get(startPosition.x, startPosition.y);
            var right = layer.Get(startPosition.x+1, startPosition.y);
            var left = layer.Get(startPosition.x-1, startPosition.y );
            var up = layer.Get(startPosition.x, startPosition.y+1);
            var down = layer.Get(startPosition.x , startPosition.y-1);
            var leftUp = layer.Get(startPosition.x-1, startPosition.y+ 1);
            var leftDown = layer.Get(startPosition.x-1, startPosition.y -1);
            var rightUp = layer.Get(startPosition.x +1, startPosition.y+ 1);
            var rightDown = layer.Get(startPosition.x +1, startPosition.y- 1);
            
 
            bool hasWalkableHorizontally = right.IsWalkAbleTile() && left.IsWalkAbleTile();
            bool hasWalkableVertically = up.IsWalkAbleTile() && down.IsWalkAbleTile();
            
            bool maybeHasWalkableHorizontally = right.IsWalkAbleTile() || left.IsWalkAbleTile();
            bool maybeHasWalkableVertically = up.IsWalkAbleTile() || down.IsWalkAbleTile();
            
            bool maybeHasNotWalkableHorizontally = right.IsNotWalkAbleTile() || left.IsNotWalkAbleTile();
            bool maybeHasNotWalkableVertically = up.IsNotWalkAbleTile() || down.IsNotWalkAbleTile();
            
            
            // An edge tile in the centre is always kept, before any neighbour is considered.
            if (center.IsEdge())
            {
                return true;
            }

            // Walkable tiles on both left and right, a tile value of 1 above or below, and nothing
            // walkable or not-walkable vertically gives false. The next test is the same check
            // rotated.
            if (hasWalkableHorizontally && (up == 1 || down == 1) && !maybeHasWalkableVertically && ! maybeHasNotWalkableVertically)
            {
                return false;
            }
            
            if (hasWalkableVertically && (right == 1 || left == 1) && !maybeHasWalkableHorizontally && ! maybeHasNotWalkableHorizontally)
            {
                return false;
            }
            
            // Walkable tiles on both sides plus any walkable or not-walkable tile on the
            // perpendicular axis keep the tile.
            if (hasWalkableHorizontally && (maybeHasWalkableVertically || maybeHasNotWalkableVertically))
            {
                return true;
            }
            
            if (hasWalkableVertically && (maybeHasWalkableHorizontally || maybeHasNotWalkableHorizontally))
            {
                return true;
            }
            // The diagonals are the last chance. A tile whose only walkable orthogonal neighbour
            // is, say, the right one, with nothing on any corner, reaches return false and is
            // recorded.
            if (leftDown.IsWalkAbleTile() ||  rightUp.IsWalkAbleTile() || leftDown.IsNotWalkAbleTile() || rightUp.IsNotWalkAbleTile() )
            {
                return true;
            }
            
            if (leftUp.IsWalkAbleTile() ||  rightDown.IsWalkAbleTile() || leftUp.IsNotWalkAbleTile() || rightDown.IsNotWalkAbleTile() )
            {
                return true;
            }
            
            return false;
        }
    }
}
