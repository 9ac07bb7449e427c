/*
 * Reuses effect objects keyed by name. Get takes a pooled EasyDecalShaderController's GameObject
 * or creates a new one through Toybox. Release returns the object to the pool for its name and
 * parks it under a per-name "Cache" root object. Both dictionaries key on the GameObject name, so
 * Get and Release must see the same name.
 */
using Cysharp.Threading.Tasks;
using Game;
using System.Collections.Generic;
using System.Threading;
using RenriRia;
using UnityEngine;

public static class EffectPool
{
    private static readonly Dictionary<string, ObjectPool<EasyDecalShaderController>> pool_ = new();
    private static readonly Dictionary<string, Transform> folder_ = new();

    private static ObjectPool<EasyDecalShaderController> getPool(string fileName)
    {
        if (!pool_.ContainsKey(fileName))
        {
            pool_[fileName] = new ObjectPool<EasyDecalShaderController>();
        }
        return pool_[fileName];
    }

    public static async UniTask<GameObject> Get(CancellationToken token, string name)
    {
        var g = getPool(name).GetOrDefault()?.gameObject; 

        if(g == null)
        {
            var instance = await Toybox.Instance.CreateEffect(name, token, null);
            // Renaming the instance to the requested name makes Release's e.name lookup find this
            // same pool and folder.
            instance.name = name;
            g = instance;
        }
        else
        {
            // Detaches the reused object from its Cache folder.
            g.transform.SetParent(null);
        }

        return g?.gameObject;
    }

    public static void Release(EasyDecalShaderController e)
    {
        getPool(e.name).Release(e);

        folder_.TryGetValue(e.name, out var f);
        if (f.IsNull())
        {
            folder_[e.name] = new GameObject(e.name + "Cache").transform;
        }
        e.transform.SetParent(folder_[e.name]);
    }

    public static void Clear()
    {
        foreach(var pool in pool_)
        {
            pool.Value.Clear();
        }
    }
}
