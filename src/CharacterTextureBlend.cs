/*
 * Moves the _MainMapLerp float of QuabetroToon materials that have a _SubMainMap texture from a
 * start step toward a target step in BlendData.BlendStep. It writes the value to every matching
 * shared material and waits DelayPerChange milliseconds between writes. This repeats until the
 * target is reached or cancellation is requested.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

public class CharacterTextureBlend : BaseMaterialProcess
{
    int shaderMainMapLerp_;
    BlendData blendData;
    /// <summary>
    /// A BlendStartIndex of -1 means starting from the first material's current value.
    /// BlendEndIndex is clamped into BlendStep.
    /// </summary>
    public class BlendData
    {
        public int BlendStartIndex = -1;
        public int BlendEndIndex;
        public float[] BlendStep;
        public int DelayPerChange;
    }
    public CharacterTextureBlend(object inData, string processName, string[] cancelProcessName)
    {
        // An inData that is not a BlendData leaves blendData null.
        blendData = inData as BlendData;
        ProcessName = processName;
        CancelProcessName = cancelProcessName;
    }

    public override async UniTask DoProcess(List<Renderer> rendererList, GameObject model, CancellationToken cancellationToken)
    {
        shaderMainMapLerp_ = Shader.PropertyToID("_MainMapLerp");

        if (blendData.BlendStartIndex >= blendData.BlendStep.Length)
        {
            return;
        }

        List<Material> quabetroToonMats = getQuabetroToonMats(rendererList);

        float currentStep = blendData.BlendStartIndex > -1 ? blendData.BlendStep[blendData.BlendStartIndex] : quabetroToonMats.FirstOrDefault().GetFloat(shaderMainMapLerp_);
        // For example, five steps and an end index of 7 clamp to index 4.
        blendData.BlendEndIndex = Mathf.Clamp(blendData.BlendEndIndex, 0, blendData.BlendStep.Length - 1);
        float nextStep = blendData.BlendStep[blendData.BlendEndIndex];
        float rate = 0f;

        while (currentStep != nextStep)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }
            // rate grows by 0.01 each pass and Mathf.Lerp clamps it to 1. After about a hundred
            // passes, currentStep equals nextStep exactly and the loop ends.
            rate += 0.01f;
            currentStep = Mathf.Lerp(currentStep, nextStep, rate);
            foreach (var mat in quabetroToonMats)
            {
                mat.SetFloat(shaderMainMapLerp_, currentStep);
            }
            await UniTask.Delay(blendData.DelayPerChange);
        }
    }

    private List<Material> getQuabetroToonMats(List<Renderer> rendererCache)
    {
        List<Material> targetMats = new List<Material>();
        foreach (var r in rendererCache)
        {
            foreach (var mat in r.sharedMaterials)
            {
                if (mat == null) { continue; }

                if (mat.shader.name.Contains("QuabetroToon"))
                {
                    // Mapが入ってない物も飛ばす
                    if (mat.GetTexture("_SubMainMap") == null)
                    {
                        continue;
                    }

                    targetMats.Add(mat);
                }
            }
        }
        return targetMats;
    }
}
