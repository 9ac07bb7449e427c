/*
 * Shows or hides every particle system under the model's child named Mesh, inactive ones included,
 * by passing IsVisible to SetActiveEx on each particle's GameObject. A model without that child is
 * left unchanged, and the method completes at once without awaiting anything.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 体に付いたエフェクトの表示を切り替えるマテリアル操作
/// </summary>
public class ControlBodyEffect : BaseMaterialProcess
{
    protected bool IsVisible = true;
    public ControlBodyEffect(bool isVisible,string processName, string[] cancelProcessName)
    { 
        IsVisible = isVisible;
        ProcessName = processName; CancelProcessName = cancelProcessName; 
    }
    public override async UniTask DoProcess(List<Renderer> rendererList, GameObject model, System.Threading.CancellationToken cancellationToken)
    {
        var mesh = model.transform.Find("Mesh");
        if (mesh != null)
        {
            foreach (var particle in mesh.GetComponentsInChildren<ParticleSystem>(true))
            { particle.gameObject.SetActiveEx(IsVisible); }
        }
        await UniTask.CompletedTask;
    }
}
