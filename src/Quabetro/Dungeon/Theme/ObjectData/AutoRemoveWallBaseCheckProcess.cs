/*
 * Decides whether a wall object should lose its WallBase parts by looking at the eight tiles
 * around its position on a tile layer. AddOnProcess either forces the removal or asks
 * hasFloorAround. On removal it records the position in RemovedPoints and hides the object's
 * WallBase children. AutoRemoveCheckData carries the object, its tile position and its layer in,
 * and carries the results out.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// Shared input and output of the removal checks: callers set the object, position and layer,
    /// and the processes append to RemovedPoints.
    /// </summary>
    public class AutoRemoveCheckData
    {
        public GameObject CheckObject;
        public Vector2Int TmxPosition;
        public Layer LayerData;
        public List<Vector2Int> RemovedPoints = new List<Vector2Int>();
        public List<Vector2Int> ReplaceObjectTiles = new List<Vector2Int>();
        /// <summary>
        /// Processes that read this flag skip the neighbour check and remove unconditionally; the
        /// wrong-floor check does not read it.
        /// </summary>
        public bool ForceProcess = false;
    }


    [System.Serializable, CreateAssetMenu(fileName = "AutoRemoveWallBaseCheckProcess", menuName = "Theme/AddOnProcess/Auto Remove WallBase Check")]
    public class AutoRemoveWallBaseCheckProcess : ThemeAddOnProcessBase<AutoRemoveCheckData>
    {
        public override void AddOnProcess(AutoRemoveCheckData data)
        {
            // ForceProcess short-circuits the condition, so in that case the layer is not read at
            // all.
            if (data.ForceProcess || !hasFloorAround(data.LayerData,data.TmxPosition))
            {
                data.RemovedPoints.Add(data.TmxPosition);
                // Without the true argument only active objects are found, CheckObject included.
                // Any object whose name contains WallBase is hidden, not destroyed.
                foreach (var t in data.CheckObject.GetComponentsInChildren<Transform>())
                {
                    if (t.name.Contains("WallBase"))
                    {
                        t.gameObject.SetActive(false);
                    }
                }
            }
        }

        bool hasFloorAround(Layer layer,Vector2Int startPosition)
        {
            var right = layer.Get(startPosition.x + 1, startPosition.y);
            var left = layer.Get(startPosition.x - 1, startPosition.y);
            var up = layer.Get(startPosition.x, startPosition.y + 1);
            var down = layer.Get(startPosition.x, startPosition.y - 1);
            var leftUp = layer.Get(startPosition.x - 1, startPosition.y + 1);
            var leftDown = layer.Get(startPosition.x - 1, startPosition.y - 1);
            var rightUp = layer.Get(startPosition.x + 1, startPosition.y + 1);
            var rightDown = layer.Get(startPosition.x + 1, startPosition.y - 1);

            var hasFloorHorizontally = right.IsFloor() && left.IsFloor();
            var hasFloorVertically = up.IsFloor() && down.IsFloor();
            
            var maybeHasFloorHorizontally = right.IsFloor() || left.IsFloor();
            var maybeHasFloorVertically = up.IsFloor() || down.IsFloor();

            var maybeHasEdgeHorizontally = right.IsEdge() || left.IsEdge();
            var maybeHasEdgeVertically = up.IsEdge() || down.IsEdge();
            
            var maybeHasBalustradeHorizontally = right.IsBalustrade() || left.IsBalustrade();
            var maybeHasBalustradeVertically = up.IsBalustrade() || down.IsBalustrade();
            
            var hasWallHorizontally = right.IsWall() && left.IsWall();
            var hasWallVertically = up.IsWall() && down.IsWall();
            
            var maybeHasWallHorizontally = right.IsWall() || left.IsWall();
            var maybeHasWallVertically = up.IsWall() || down.IsWall();
            
            var maybeHasNotWalkableHorizontally = right.IsNotWalkAbleTile() || left.IsNotWalkAbleTile();
            var maybeHasNotWalkableVertically = up.IsNotWalkAbleTile() || down.IsNotWalkAbleTile();
            
            // A wall run with void or undefined above or below, and nothing wall, edge,
            // not-walkable or floor on either vertical side, keeps no base. Example: walls left
            // and right with void above and below returns false, so the base is removed.
            if (hasWallHorizontally && (up.IsVoidOrUndefined() || down.IsVoidOrUndefined()) && !maybeHasWallVertically && !maybeHasEdgeVertically && !maybeHasNotWalkableVertically && !maybeHasFloorVertically)
            {
                return false;
            }
            
            // The same test rotated: walls above and below, facing void on the left or right.
            if (hasWallVertically && (right.IsVoidOrUndefined() || left.IsVoidOrUndefined()) && !maybeHasWallHorizontally && !maybeHasEdgeHorizontally && !maybeHasNotWalkableHorizontally && !maybeHasFloorHorizontally)
            {
                return false;
            }
            
            // Walls on both sides plus floor on at least one perpendicular side keep the base.
            // These two tests run before the broad test below.
            if (hasWallHorizontally && maybeHasFloorVertically)
            {
                return true;
            }
            
            if (hasWallVertically && maybeHasFloorHorizontally)
            {
                return true;
            }

            // Any floor, edge, balustrade or not-walkable tile among the four orthogonal
            // neighbours keeps the base.
            if (
                maybeHasFloorHorizontally ||
                maybeHasFloorVertically ||
                maybeHasEdgeHorizontally ||
                maybeHasEdgeVertically ||
                maybeHasBalustradeHorizontally ||
                maybeHasBalustradeVertically ||
                maybeHasNotWalkableVertically ||
                maybeHasNotWalkableHorizontally)
            {
                return true;
            }

            // Only the diagonals remain to be checked. Floor or a not-walkable tile on any corner
            // keeps the base; otherwise the tile is treated as isolated and the base is removed.
            if (leftDown.IsFloor() || rightUp.IsFloor() || leftDown.IsNotWalkAbleTile() || rightUp.IsNotWalkAbleTile())
            {
                return true;
            }
            
            if (leftUp.IsFloor() || rightDown.IsFloor() || leftUp.IsNotWalkAbleTile() || rightDown.IsNotWalkAbleTile())
            {
                return true;
            }

            return false;
        }
    }
}
