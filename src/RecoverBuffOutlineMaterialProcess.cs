/*
 * Recovery outline step built on SubmeshProcess. Before adding, it binds the material as the
 * animation material of a BuffOutlineColorController. Adding then builds a combined sub-mesh, or
 * otherwise appends the material once per renderer. Removal clears the animation outline entry,
 * releases the sub-mesh and strips every material carrying the effect's name.
 */
using Cysharp.Threading.Tasks;
using Quabetro.ShaderBase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecoverBuffOutlineMaterialProcess : SubmeshProcess
{
    // 復帰リキャストの時のみで使われる生成物
    public override string MeshName => "RecoverBuffOutlineSubMesh";
    public override bool UseGeneralProcess => false;

    // スワップ動作「する」
    public override UniTask BeforeAdd(Material material, ShaderProcessData data)
    {
        // The controller is created only when missing, so repeated adds share one.
        var colorController = data.Painter.gameObject.GetComponent<BuffOutlineColorController>();
        if (colorController == null)
        {
            colorController = data.Painter.gameObject.AddComponentSingle<BuffOutlineColorController>();
        }

        colorController.BindAnimationMaterialOnce(material);

        return UniTask.CompletedTask;
    }

    public override GameObject AddProcess(Material material, Renderer renderer, ShaderProcessData data)
    {
        if (renderer.gameObject.name.Contains("SubMesh"))
        {
            return null;
        }

        GameObject subMesh = base.AddProcess(material, renderer, data);
        MakeUpdateWithSkinnedMesh(subMesh, material, renderer, data);

        // ほかのケースで使われていない場合は動的生成物として対応する
        if (subMesh != null)
        {
            // ここで追加できた場合は、Mat追加は出来てるので終了
            return subMesh;
        }

        // ShawdomBodyでなかったらMatの方でアタッチ
        // renderの情報を上書き
        if (!renderer.gameObject.name.Contains("ShadowBody"))
        {
            List<Material> currentMats = renderer.sharedMaterials.ToList();
            //ここでフィルターをかける
            bool notYetAdded = !currentMats.AnyFast(mat => mat && mat.name.Contains(data.materialName));
            if (notYetAdded)
            {
                renderer.materials = renderer.materials.Append(material).ToArray();
            }
        }

        // ここでSharedにアタッチしては実行結果が反映されない可能性があるので格納出来たかで返す
        return null;
    }


    // 取っているデータを削除
    public override UniTask BeforeRemove(ShaderProcessData data)
    {
        var colorController = data.Painter.gameObject.GetComponent<BuffOutlineColorController>();
        if (colorController)
        {
            // The outline entry is keyed by the name BuffOutlineColorAnimationProcess, not by the
            // material name.
            colorController.RemoveOutline(nameof(BuffOutlineColorAnimationProcess));
        }
        return UniTask.CompletedTask;
    }


    public override void RemoveProcess(Renderer renderer, ShaderProcessData data)
    {
        base.RemoveProcess(renderer, data);
        List<Material> currentMats = renderer.sharedMaterials.ToList();
        // Every shared material whose name contains the effect's material name is dropped; null
        // slots stay.
        currentMats.RemoveAll(mat => mat && mat.name.Contains(data.materialName));
        renderer.materials = currentMats.ToArray();
    }
}
