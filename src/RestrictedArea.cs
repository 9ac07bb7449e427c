/*
 * Registers this object's GraphUpdateScene with the RestrictedAreaManager singleton on Start and
 * removes it again on destroy.
 */
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(GraphUpdateScene))]
public class RestrictedArea : MonoBehaviour
{
    public GraphUpdateScene GraphUpdateScene;

    private void Start()
    {
        MonoSingleton<RestrictedAreaManager>.Instance.Register(GraphUpdateScene);
    }
    private void OnDestroy()
    {
        // The manager may already be destroyed during teardown, so it is checked before
        // unregistering.
        if (MonoSingleton<RestrictedAreaManager>.Instance)
        {
            MonoSingleton<RestrictedAreaManager>.Instance.Unregister(GraphUpdateScene);
        }
    }
}
