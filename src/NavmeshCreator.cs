/*
 * Rebuilds the A* Pathfinding graphs for the current map. CreateNavmesh hides the NavmeshCut
 * objects, awaits ScanNavmesh, and shows the cuts again. ScanNavmesh sets each graph's bounds and
 * tile size from the map template, drives the scan across frames, and starts the restricted-area
 * update without awaiting it. GetNavmeshValidPosition snaps a position to the nearest walkable
 * point when it has drifted.
 */
using Pathfinding;
using Master;
using Game;
using Quabetro.Middleware;
using System;
using System.Linq;
using UnityEngine;
using Cysharp.Threading.Tasks;

/// <summary>
/// マップ移動後、NavMesh再構築
/// </summary>
public static class NavmeshCreator
{
    public static async UniTask CreateNavmesh()
    {
        // FindObjectsOfType returns only active objects, so cuts that are already inactive are
        // neither hidden nor reactivated here.
        var navmeshCutList = UnityEngine.Object.FindObjectsOfType<NavmeshCut>().ToList();
        navmeshCutList.ForEach(x => x.gameObject.SetActive(false));

        await ScanNavmesh();

        navmeshCutList.ForEach(x => x.gameObject.SetActive(true));
    }

    // NavmeshのScan結果が反映されるまでawaitする
    public static async UniTask ScanNavmesh()
    {
        var template = G.MapTemplates.FirstOrDefault(x => x.Id == GameMaster.ReadField.Map.TemplateId);
        var graphs = AstarPath.active.data.graphs;
        foreach (var graph in graphs)
        {
            // Every graph must be a RecastGraph, because any other type fails this cast.
            var recastGraph = (RecastGraph)graph;

            recastGraph.SnapForceBoundsToScene();

            var bounds = new Bounds(recastGraph.forcedBoundsCenter, recastGraph.forcedBoundsSize);
            // The center stays fixed, so a size of (100, 20, 100) becomes (100, 21, 100), with
            // half a unit added above and half below.
            var newSize = new Vector3(bounds.size.x, bounds.size.y + 1, bounds.size.z);
            recastGraph.forcedBoundsSize = newSize;

            // Branches are tested in order. The first two apply only to graphs whose names contain
            // Player, the third applies to every graph of its map, and all other cases get tile
            // size 96.
            if (graph.name.Contains("Player") && template.Prefab.Contains("TavernTest"))
            {
                recastGraph.cellSize = 0.05f;
                recastGraph.editorTileSize = 9;
            }
            else if (graph.name.Contains("Player") && template.Prefab.Contains("RedDragon"))
            {
                recastGraph.cellSize = 0.05f;
                recastGraph.editorTileSize = 30;
                recastGraph.maxEdgeLength = 1f;
            }
            else if (template.Prefab.Contains("EldenRing"))
            {
                recastGraph.editorTileSize = 27;
            }
            else
            {
                recastGraph.editorTileSize = 96;
            }
        }

        // Iterating ScanAsync advances the scan, and waiting for the end of the frame between
        // steps spreads the scan over several frames.
        foreach (var _ in AstarPath.active.ScanAsync())
        {
            await UniTask.WaitForEndOfFrame();
        }

        await UniTask.WaitUntil(() => !AstarPath.active.isScanning);

        RestrictedAreaManager.Instance?.Apply().Forget();
    }

    /// <summary>
    /// 坂の微小な位置ズレを抑制する
    /// </summary>
    /// <param name="oriPosition"></param>
    /// <returns></returns>
    public static Vector3 GetNavmeshValidPosition(Vector3 oriPosition, Seeker seeker)
    {
        var targetPosition = oriPosition;

        if (seeker == null)
        {
            return targetPosition;
        }

        var nearest = NavmeshUtility.GetNearest(oriPosition, seeker.graphMask);
        if (nearest.node == null)
        {
            return targetPosition;
        }

        // (x,z)で距離チェック
        var oriPosVec2 = new Vector2(oriPosition.x, oriPosition.z);
        var nearestPointVec2 = new Vector2(nearest.position.x, nearest.position.z);
        // A drift of 0.02 on x gives 0.0004, which is under 0.001, so x and z stay. A drift of
        // 0.05 gives 0.0025, and both snap to the nearest point.
        if ((nearestPointVec2 - oriPosVec2).sqrMagnitude > 0.001f)
        {
            targetPosition.x = nearest.position.x;
            targetPosition.z = nearest.position.z;
        }

        // Y座標を強制
        var yPosDiffVal = 0.01f;
        if (Mathf.Abs(oriPosition.y - nearest.position.y) > yPosDiffVal)
        {
            targetPosition.y = nearest.position.y;
        }

        return targetPosition;
    }
}
