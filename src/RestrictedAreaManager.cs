/*
 * Collects the registered GraphUpdateScene components and, once the field map reports completion,
 * applies each one to the pathfinding graphs.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Pathfinding;
using System;
using System.Collections.Generic;

public class RestrictedAreaManager : MonoSingleton<RestrictedAreaManager>
{
    private List<GraphUpdateScene> List = new List<GraphUpdateScene>();

    public void Register(GraphUpdateScene item)
    {
        List.Add(item);
    }
    public void Unregister(GraphUpdateScene item)
    {
        List.Remove(item);
    }

    /// <summary>
    /// 侵入禁止範囲を適用
    /// </summary>
    public async UniTaskVoid Apply()
    {
        // Polls until the map is completed, so areas registered up to that point are applied to a
        // finished map.
        await UniTask.WaitUntil(() => GameMaster.ReadField.Map.Completed.Value);

        foreach (var item in List)
        {
            item.Apply();
        }
    }
}
