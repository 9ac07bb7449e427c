/*
 * Fades a flow material in or out, but only on a renderer named "Minotaur"; every other renderer
 * is ignored. Adding appends the material unless a matching one is already present, randomises its
 * _DisappearMap mapping, then raises _FlowFade. Removing finds the matching material and lowers
 * _FlowFade in 0.1 steps every 50 ms, without detaching it.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlowShaderProcess : BaseMaterialPaintShaderProcess
{
    // 移動補助エフェクトはMinotaurにのみ使われる（固定で問題ない）
    public override async UniTask Remove(Renderer renderer, ShaderProcessData data)
    {
        if (renderer.gameObject.name == "Minotaur")
        {
            await removeOilEffect(renderer, data.materialName);
        }
    }

    public override async UniTask Add(Material material, Renderer renderer, ShaderProcessData data)
    {
        if (renderer.gameObject.name == "Minotaur")
        {
            await checkOilEffect(renderer, data.materialName, material);
        }
    }

    private async UniTask checkOilEffect(Renderer renderer, string effectName, Material material)
    {
        foreach (var mat in renderer.sharedMaterials)
        {
            // A material whose name already contains the effect name means the effect is present,
            // so the incoming duplicate is destroyed instead of added.
            if (mat.name.Contains(effectName))
            {
                Object.Destroy(material);
                return;
            }
        }

        List<Material> currentMats = renderer.sharedMaterials.ToList();
        currentMats.Add(material);
        renderer.materials = (currentMats).ToArray();

        int alpha = Shader.PropertyToID("_FlowFade");
        float startAlpha = 0.5f;

        // Oil 呪われた部位から吹き出す油
        // stickyOil 床に置ける接着性の高い油
        // -- UVで参照している 直線と 少し流れがゆるいEffect
        if (effectName == "StickyOilEffect")
        {
            // The int overload of Random.Range excludes its maximum, so each offset component is
            // an integer from -2 to 1.
            material.SetTextureOffset("_DisappearMap", new Vector2(UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(-2, 2)));
            material.SetFloat("_Smoothness", UnityEngine.Random.Range(1.9f, 4f));
        }
        else
        {
            material.SetTextureScale("_DisappearMap", new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-2f, 2f)));
            material.SetTextureOffset("_DisappearMap", Vector2.zero);
        }

        // Writes 0.5, 0.6 and so on while the value is below 1, one step every 50 ms.
        while (startAlpha < 1f)
        {
            material.SetFloat(alpha, startAlpha);
            startAlpha += 0.1f;
            await UniTask.Delay(50);
        }
    }

    private async UniTask removeOilEffect(Renderer renderer, string effectName)
    {
        Material currentMat = null;
        foreach (var mat in renderer.sharedMaterials)
        {
            if (mat.name.Contains(effectName))
            {
                currentMat = mat;
                break;
            }
        }

        if (currentMat == null)
        {
            return;
        }

        int alpha = Shader.PropertyToID("_FlowFade");
        // Materials without a _FlowFade property are left untouched.
        if (currentMat.HasFloat(alpha) == false)
        {
            return;
        }

        float startAlpha = currentMat.GetFloat(alpha);
        // Starts from the current value and steps down by 0.1 while it is positive. The material
        // stays on the renderer afterwards.
        while (startAlpha > 0)
        {
            currentMat.SetFloat(alpha, startAlpha);
            startAlpha -= 0.1f;
            await UniTask.Delay(50);
        }
    }
}
