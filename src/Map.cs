/*
 * An abstract scene map base. In Init it indexes patrol routes by name, collects shelter points by
 * tag and builds the A* navmesh, then serves those lookups. GetPatrolPoints and GetShelterPoints
 * read only what Init stored, so Init has to finish first.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class Map : MonoBehaviour, IReadOnlyMap
{
    /// <summary>
    /// This forwards the ceiling height of the Tiled layer.
    /// </summary>
    public static float CeilingHeight => Quabetro.Dungeon.Tiled.Layer.CeilingHeight;

    [HideInInspector]
    public Dictionary<string, PatrolWay> PartalWaysDic = new Dictionary<string, PatrolWay>();
    public List<Transform> ShelterPointList = new List<Transform>();
    
    /// <summary>
    /// 初期化処理。
    /// 各種オブジェクトのフィールド取っておくとか、ナビメッシュ作るとか
    /// </summary>
    public async UniTask Init()
    {
        PartalWaysDic.Clear();
        // FindObjectsOfTypeAll also returns inactive loaded objects. When two routes share a name,
        // the first one found is kept.
        var allWays = Resources.FindObjectsOfTypeAll(typeof(PatrolWay));
        if (allWays.Valid())
        {
            foreach (PatrolWay way in allWays)
            {
                if (!PartalWaysDic.ContainsKey(way.Name))
                {
                    PartalWaysDic.Add(way.Name, way);
                }
            }
        }

        ShelterPointList.Clear();
        // FindGameObjectsWithTag returns only active objects, so inactive shelter points are left
        // out.
        var shelterPointObjects = GameObject.FindGameObjectsWithTag("ShelterPoint").ToList();
        if (shelterPointObjects.Valid())
        {
            foreach (var shelterPoint in shelterPointObjects)
            {
                ShelterPointList.Add(shelterPoint.transform);
            }
        }

        // AstarPath.active must exist here. The navmesh is built only when its data has graphs.
        var astarData = AstarPath.active.data;
        if (astarData.graphs.Valid())
        {
            await NavmeshCreator.CreateNavmesh();
        }
    }

    /// <summary>
    /// このマップから指定パトロールルート名が持つパトロールポイントを返す。
    /// 大抵 NPC 移動用と認識
    /// </summary>
    public Transform[] GetPatrolPoints(string patrolWayName)
    {
        // Callers get an empty array, not null, both for an unknown name and for a route without
        // points.
        if (!PartalWaysDic.TryGetValue(patrolWayName, out var patrolWay))
        {
            Logger.LogWarning($"[{name}] 探してる「{patrolWayName}」は Map にありません。もう一つ確認お願い致します。", "Patrol");
            return new Transform[0];
        }

        if (patrolWay == null || patrolWay.PatrolPoints.IsZero())
        {
            Logger.LogError("パトロールポイントがない");
            return new Transform[0];
        }

        return patrolWay.PatrolPoints;
    }
    
    public List<Transform> GetShelterPoints()
    {
        // This drops entries whose objects were destroyed. The returned list is the stored list
        // itself, not a copy.
        ShelterPointList = ShelterPointList.Where(x => x != null && x.gameObject).ToList();
        return ShelterPointList;
    }
}
