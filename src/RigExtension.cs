/*
 * Returns the RigProxy on a rig's game object, adding one only when none is there yet.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public static class RigExtension
{
    /// <summary>
    /// 代理リグの取得
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static RigProxy GetProxy(this Rig target)
    {
        if (target.TryGetComponent(out RigProxy rigProxy))
        {
            return rigProxy;
        }

        return target.gameObject.AddComponentSingle<RigProxy>();
    }
}
