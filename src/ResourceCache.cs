// Debug prefabs handed over at load time (ResourceCacheRegister, WindowTemplate) and cloned on request.
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class ResourceCache : MonoSingleton<ResourceCache>
{
    public class Preloader
    {
        internal readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Moves prefab under the cache (so off its old parent) and keeps it there, inactive, as the prefab for name.
        /// </summary>
        public void Register(string name, GameObject prefab)
        {
            prefab.SetActive(false);
            prefab.transform.SetParent(HasInstance ? Instance.transform : null, false);
            Prefabs[name] = prefab;
        }
    }

    public static Preloader PreloadResource { get; } = new Preloader();

    /// <summary>
    /// A clone of the registered prefab (inactive, as registered), else of Resources/name, else of the "Debug/" + name
    /// prefab through Toybox. For a component type, the clone's component is returned.
    /// </summary>
    public static UniTask<T> Create<T>(string name) where T : Object
    {
        Object source = PreloadResource.Prefabs.TryGetValue(name, out var prefab) && prefab != null ? prefab : Resources.Load<T>(name);
        if (source == null) source = Toybox.Instance.LoadAsset<GameObject>("Debug/" + name);
        if (source == null)
        {
            Logger.LogWarning($"no resource {name}", nameof(ResourceCache));
            return UniTask.FromResult<T>(null);
        }

        var clone = Instantiate(source);
        return UniTask.FromResult(clone as T ?? (clone as GameObject)?.GetComponent<T>());
    }
}
