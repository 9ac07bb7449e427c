/*
 * Drives the QuickOutline components under the painter from a material's outline colour and width,
 * instead of rendering the material, and resets them on removal. Materials whose names contain
 * "Effect" are ignored in both directions.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class SimpleOutlineShaderProcess : BaseMaterialPaintShaderProcess
{
    private static readonly List<string> SKIP_LIST = new List<string>()
    {
        "AngryBodyEffect",
    };
    /// <summary>
    /// True when any listed entry contains the given name. For example, "AngryBody" matches but
    /// "AngryBodyEffectX" does not.
    /// </summary>
    public static bool SkipList(string targetMaterialName) => SKIP_LIST.AnyFast(i => i.Contains(targetMaterialName));

    public override bool UseGeneralProcess => false;
    public override UniTask Remove(Renderer renderer, ShaderProcessData data)
    {
        // 共通ではなくマテリアル名かEffectの時に単なる色を変更する
        // Effect系は見えないUIすらない共通なので好きに
        if (data.materialName.Contains("Effect"))
        {
            return UniTask.CompletedTask;
        }

        var outlines = data.Painter.GetComponentsInChildren<QuickOutline>();
        foreach (var outline in outlines)
        {
            outline.SetDefault();
        }

        return UniTask.CompletedTask;

    }

    public override UniTask Add(Material material, Renderer renderer, ShaderProcessData data)
    {
        // 共通ではなくマテリアル名かEffectの時に単なる色を変更する
        // Effect系は見えないUIすらない共通なので好きに
        if (data.materialName.Contains("Effect"))
        {
            return UniTask.CompletedTask;
        }

        var color = material.GetColor("_OutlineColor");
        var width = material.GetFloat("_OutlineWidth");
        var outlines = data.Painter.GetComponentsInChildren<QuickOutline>();
        foreach (var outline in outlines)
        {
            outline.SetChangeInfo(new QuickOutline.ChangeInfo()
            {
                OutlineColor = color,
                OutlineWidth = width
            });

        }

        // The material only carried the values, so it is destroyed once they have been copied into
        // every outline.
        Object.Destroy(material);

        return UniTask.CompletedTask;
    }
}
