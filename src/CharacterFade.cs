/*
 * Fades a character's materials by tweening the _AlphaFade float with DOTween toward the
 * configured end value, writing the current value into every material of every listed renderer on
 * each tween update. The fade starts from the first renderer's current _AlphaFade, or from the
 * configured start value when that property is missing. Before the tween starts, every
 * shadows-only renderer under the model, inactive ones included, is disabled. The caller resumes
 * when the sequence completes, and cancellation is checked both in the update callback and by the
 * wait.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マテリアルのフェードを操作するマテリアル操作
/// </summary>
public class CharacterFade : BaseMaterialProcess
{
    private float fadeDuration_ = 0.01f;
    private float startValue_ = 0f;
    private float endValue_ = 0f;

    public CharacterFade(string processName, float fadeDuration, float startValue, float endValue, string[] cancelProcessName)
    {
        ProcessName = processName; CancelProcessName = cancelProcessName;
        fadeDuration_ = fadeDuration;
        // A zero duration is replaced by one second, so the tween never has zero length; any other
        // value, negative ones included, is kept as given.
        if( fadeDuration_ == 0f ) { fadeDuration_ = 1f; }
        startValue_ = startValue;
        endValue_ = endValue;
    }

    public override async UniTask DoProcess(List<Renderer> rendererList, GameObject model, System.Threading.CancellationToken cancellationToken)
    {
        float fadeOut = startValue_;
        int setShaderKey = Shader.PropertyToID("_AlphaFade");
        // Reading rendererList[0] means the list must hold at least one element; starting from its
        // current value lets a repeated fade continue from where the last one stopped rather than
        // jumping to startValue_.
        if (rendererList[0].material.HasFloat(setShaderKey))
        {
            fadeOut = rendererList[0].material.GetFloat(setShaderKey);
        }

        foreach (var r in model.GetComponentsInChildren<Renderer>(includeInactive: true))
        {
            if (r.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly)
            {
                r.enabled = false;
             }
        }

        var isDone = false;



        Sequence tweenSequence = DOTween.Sequence();
        tweenSequence.Append(DOTween.To(() => fadeOut, x => fadeOut = x, endValue_, fadeDuration_)
            .OnUpdate(() =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    tweenSequence.Kill(true);
                } 
                else
                {
                    for (int i = 0; i < rendererList.Count; i++)
                    {
                        if (rendererList[i] == null) continue;
                        
                        for (int j = 0; j < rendererList[i].materials.Length; j++)
                        { 
                            if (rendererList[i].materials[j] == null) continue;
                            rendererList[i].materials[j].SetFloat(setShaderKey, fadeOut);
                        }
                    }
                }
            })
        );

        tweenSequence.OnComplete(() => { isDone = true;  });
        tweenSequence.Play();
        await UniTask.WaitUntil(() => isDone, cancellationToken: cancellationToken);
    }

}
