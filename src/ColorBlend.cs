/*
 * Moves the _BaseColor of the renderers' shared materials toward a target color in exponential
 * steps: one Color.Lerp by lerpSpeed_ about every 4 ms, until the color equals the target or
 * cancellation is requested. Shadows-only renderers under the model are disabled first, and
 * materials whose name contains BuffOutlineWhite are left untouched.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// マテリアルの色をブレンドするマテリアル操作
/// </summary>
public class ColorBlend : BaseMaterialProcess
{
    private float lerpSpeed_ = 0.01f;
    private Color endColor_ = Color.black;

    public ColorBlend(string processName, float lerpSpeed, Color endColor, params string[] cancelProcessName)
    {
        ProcessName = processName; CancelProcessName = cancelProcessName;
        lerpSpeed_ = lerpSpeed;
        endColor_ = endColor;
    }

    public override async UniTask DoProcess(List<Renderer> rendererList, GameObject model, System.Threading.CancellationToken cancellationToken)
    {
        int setShaderKey = Shader.PropertyToID("_BaseColor");

        // With no _BaseColor on the first renderer, the start color is black for a white target
        // and white for any other target, so the loop has a distance to cover.
        var currentColor = endColor_ == Color.white ? Color.black : Color.white;
        if (rendererList[0].material.HasColor(setShaderKey))
        {
            currentColor = rendererList[0].material.GetColor(setShaderKey);
        }

        foreach (var r in model.GetComponentsInChildren<Renderer>(includeInactive: true))
        {
            if (r.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly)
            {
                r.enabled = false;
            }
        }

        while (currentColor != endColor_)
        {
            // Cancellation leaves the loop by break, so this method returns normally instead of
            // throwing.
            if (cancellationToken.IsCancellationRequested)
            { break; }

            // Each step closes a fixed fraction of the remaining gap: with lerpSpeed_ 0.1, a
            // channel going from 1 to 0 reads 0.9, 0.81, 0.729, and the loop ends once Color
            // equality treats the two values as approximately equal.
            currentColor = Color.Lerp(currentColor, endColor_, lerpSpeed_);

            IEnumerable<Material> processList = from i in rendererList
                      from a in i.sharedMaterials
                      where a != null && !(a.name.Contains("BuffOutlineWhite"))
                      select a;

            foreach (var mat in processList)
            {
                mat.SetColor(setShaderKey, currentColor);
            }
            await UniTask.Delay(4);
        }
    }
} 
