/*
 * Buff outline step built on SubmeshProcess. Before adding, it registers the material's outline
 * width, colour and alpha under the material name with a BuffOutlineColorController in the Swaping
 * staging. Adding then tries a combined sub-mesh and otherwise appends the material to the
 * renderer. Removal drops the registered outline, releases the sub-mesh and strips buff outline
 * materials.
 */
using BehaviorDesigner.Runtime.Tasks.Actions;
using Cysharp.Threading.Tasks;
using Quabetro.ShaderBase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuffProcess : SubmeshProcess
{
    // 復帰リキャストの時のみで使われる生成物
    public override string MeshName => "BuffSubMesh";
    public override bool UseGeneralProcess => false;

    // スワップ動作「する」
    public override UniTask BeforeAdd(Material material, ShaderProcessData data)
    {
        // The swapping process is reused when present. The controller gets a new staging for it
        // and binds this material once.
        var cont = data.Painter.gameObject.AddComponentSingle<BuffOutlineColorController>();
        var swapingProcess = data.Painter.gameObject.GetComponent<BuffOutlineColorSwapingProcess>();
        if (!swapingProcess)
        {
            swapingProcess = data.Painter.gameObject.AddComponentSingle<BuffOutlineColorSwapingProcess>();
        }

        cont.AddNewStaging(swapingProcess);
        cont.BindSwapingMaterialOnce(material);
        cont.AddOutlineData(new BuffOutlineData()
        {
            BuffName = data.materialName,
            OutlineWidth = material.GetFloat("_OutlineWidth"),
            Color = material.GetColor("_OutlineColor"),
            Alpha = material.GetFloat("_OutlineAlphaFade")
        }, BuffOutlineStagings.Swaping);

        return UniTask.CompletedTask;
    }

    public override GameObject AddProcess(Material material, Renderer renderer, ShaderProcessData data)
    {
        // Renderers that are themselves generated sub-meshes are skipped, so an outline is never
        // stacked on one.
        if (renderer.gameObject.name.Contains("SubMesh"))
        {
            return null;
        }

        GameObject subMesh = base.AddProcess(material, renderer, data);
        // The new or reused sub-mesh is wired to follow the skinned renderer. A null result is
        // ignored there.
        MakeUpdateWithSkinnedMesh(subMesh, material, renderer, data);

        // ほかのケースで使われていない場合は動的生成物として対応する
        // ここで追加できた場合は、Mat追加は出来てるので終了
        if (subMesh != null)
        {
            return subMesh;
        }

        // ShawdomBodyでなかったらMatの方でアタッチ
        // renderの情報を上書き
        if (!renderer.gameObject.name.Contains("ShadowBody"))
        {
            // At most one buff outline material is appended per renderer: appending is skipped
            // when any current shared material name contains "BuffOutline". Null is returned even
            // after appending.
            List<Material> currentMats = renderer.sharedMaterials.ToList();
            //ここでフィルターをかける
            bool isDuplicateNotBuffOutlineColor = !currentMats.AnyFast(mat => mat && mat.name.Contains("BuffOutline"));
            if (isDuplicateNotBuffOutlineColor)
            {
                renderer.materials = renderer.materials.Append(material).ToArray();
            }
        }

        // ここでSharedにアタッチしては実行結果が反映されない可能性があるので格納出来たかで返す
        // ここは、ローバー実行いらない
        return null;
    }

    // 取っているデータを削除
    public override UniTask BeforeRemove(ShaderProcessData data)
    {
        // Removes the outline entry keyed by the material name, if a controller exists.
        var cont = data.Painter.gameObject.GetComponent<BuffOutlineColorController>();
        if (cont)
        {
            cont.RemoveOutline(data.materialName);
        }
        return UniTask.CompletedTask;
    }


    public override void RemoveProcess(Renderer renderer, ShaderProcessData data)
    {
        base.RemoveProcess(renderer, data);
        List<Material> currentMats = renderer.sharedMaterials.ToList();
        // Names containing "BuffOutline" are removed unless they also contain "BuffOutlineWhite".
        // For example, "BuffOutlineRed" goes and "BuffOutlineWhite" stays. Null slots are kept.
        currentMats.RemoveAll(mat => mat && mat.name.Contains("BuffOutline") && !mat.name.Contains("BuffOutlineWhite"));
        renderer.materials = currentMats.ToArray();
    }
}
