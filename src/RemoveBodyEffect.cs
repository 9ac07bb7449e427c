/*
 * Hands the GameObject of every particle system under the model's Mesh child, inactive ones
 * included, to Toybox.Release. Models without a Mesh child are skipped, and the method finishes
 * synchronously, ignoring the renderer list and the cancellation token.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 体に付いたエフェクトを削除するマテリアル操作
/// </summary>
public class RemoveBodyEffect : BaseMaterialProcess
{
    public RemoveBodyEffect(string processName, params string[] cancelProcessName)
    { ProcessName = processName; CancelProcessName = cancelProcessName; }
    public override async UniTask DoProcess(List<Renderer> rendererList, GameObject model, System.Threading.CancellationToken cancellationToken)
    {
        var mesh = model.transform.Find("Mesh");
        if (mesh != null)
        {
            foreach (var particle in mesh.GetComponentsInChildren<ParticleSystem>(true))
            {Toybox.Release(particle.gameObject); }
        }
        await UniTask.CompletedTask;
    }
}
