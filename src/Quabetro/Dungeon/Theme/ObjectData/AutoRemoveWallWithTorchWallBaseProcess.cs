/*
 * Variant of the wall-base removal for walls that carry torches. Ground objects are left alone.
 * Torchless walls, and walls with no floor nearby, lose their WallBase parts, while their
 * WallBase_Mid part is kept and renamed. The neighbour rules read only the four orthogonal tiles;
 * the diagonals are fetched just for the debug log.
 */
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// IsGround makes AddOnProcess return before any check, even ForceProcess. The shown code uses
    /// Torchs only to test whether it is null or empty.
    /// </summary>
    public sealed class RemoveWallWithTorchWallBaseData : AutoRemoveCheckData
    {
        public bool IsGround;
        public string Torchs;
    }

    [System.Serializable,
     CreateAssetMenu(fileName = "AutoRemoveWallWithTorchWallBaseProcess",
         menuName = "Theme/AddOnProcess/Auto Remove WallWithTorch WallBase Check")]
    public class AutoRemoveWallWithTorchWallBaseProcess : ThemeAddOnProcessBase<RemoveWallWithTorchWallBaseData>
    {
        public override void AddOnProcess(RemoveWallWithTorchWallBaseData data)
        {
            if (data.IsGround)
            {
                return;
            }

            if (DumpDebugMap)
            {
                // With DumpDebugMap on, CheckObject needs a parent and a grandparent, because the
                // grandparent's position is logged.
                Debug.Log($"{data.CheckObject.name} | UnityPosition:{data.CheckObject.transform.parent.parent.position} | tmxPos:{data.TmxPosition} ");
            }
            
            if (data.ForceProcess || !hasFloorAround(data))
            {
                data.RemovedPoints.Add(data.TmxPosition);
                // The true argument includes inactive children, so inactive mid pieces are found
                // and reactivated.
                foreach (var t in data.CheckObject.GetComponentsInChildren<Transform>(true))
                {
                    if (t.name.Contains("WallBase"))
                    {
                        t.gameObject.SetActive(false);
                    }
                    
                    // This runs after the WallBase test on the same transform, so a WallBase_Mid
                    // piece is first hidden and then shown again. Renaming it to Base_Mid removes
                    // the WallBase substring, so any later pass leaves it alone.
                    if (t.name.Contains("WallBase_Mid"))
                    {
                        t.gameObject.SetActive(true);
                        t.name = "Base_Mid";
                    }
                }
            }
        }

        bool hasFloorAround(RemoveWallWithTorchWallBaseData data)
        {
            var layer = data.LayerData;
            var startPosition = data.TmxPosition;
            
            //とりあえず周囲 (空白かどうかは上下左右のみ対応)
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
            
            // Despite the maybe prefix, these two require walls on both sides.
            var maybeHasWallHorizontally = right.IsWall() && left.IsWall();
            var maybeHasWallVertically = up.IsWall() && down.IsWall();
            
            var maybeHasNotWalkableHorizontally = right.IsNotWalkAbleTile() || left.IsNotWalkAbleTile();
            var maybeHasNotWalkableVertically = up.IsNotWalkAbleTile() || down.IsNotWalkAbleTile();
            
            if (DumpDebugMap)
            {
                Debug.Log($"left:{left} | right:{right} | up:{up} | down:{down} | leftUp:{leftUp} | leftDown:{leftDown} | rightUp:{rightUp} | rightDown:{rightDown}");
            }
            
//Torch置いてないのは除外
            if (data.Torchs.IsNullOrEmpty())
            {
                // A false result here makes AddOnProcess remove the base.
                return false;

            }
            
            if (maybeHasWallHorizontally && maybeHasFloorVertically)
            {
                return true;
            }
            
            if (maybeHasWallVertically && maybeHasFloorHorizontally)
            {
                return true;
            }
            
            if (
                maybeHasFloorHorizontally ||
                maybeHasFloorVertically  ||
                maybeHasNotWalkableVertically ||
                maybeHasNotWalkableHorizontally)
            {
                return true;
            }


            // A tile whose four orthogonal neighbours are all void or undefined keeps its base.
            if (up.IsVoidOrUndefined() && down.IsVoidOrUndefined() &&
                right.IsVoidOrUndefined() && left.IsVoidOrUndefined())
            {
                return true;
            }
            
            // Reached when the orthogonal neighbours hold neither floor nor a not-walkable tile,
            // for example walls on only one side and void on the others.
            return false;
        }
    }
}
