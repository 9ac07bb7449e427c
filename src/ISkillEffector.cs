/*
 * A default interface method that spawns the named effect prefab under the parent and puts it at
 * the parent's origin. It then unparents the effect so the effect stays at that world spot. An
 * empty name returns null and loads nothing.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;

public interface ISkillEffector
{
    string PrefabName { get; set; }
    async UniTask<SimpleAutoDestroyEffect> Play(CancellationToken token, Transform parent)
    {
        if (PrefabName.IsNullOrEmpty())
        {
            return null;
        }

        var effect = await Singleton<Toybox>.Instance.CreateEffect(PrefabName, token, parent);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.SetParent(null);
        return effect.GetComponent<SimpleAutoDestroyEffect>();
    }
}
