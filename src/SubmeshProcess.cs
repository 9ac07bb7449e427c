/*
 * Builds a child object named MeshName that renders a renderer's mesh with one material merged
 * across its sub-meshes, and releases that child on removal. AddProcess bakes a skinned mesh or
 * takes the MeshFilter mesh and reuses an existing child of that name. Otherwise it clones the
 * renderer object, but only for meshes with more than one sub-mesh. MakeUpdateWithSkinnedMesh then
 * makes the child follow the skinned renderer.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Scrmizu;

public class SubmeshProcess : BaseMaterialPaintShaderProcess
{
    public virtual string MeshName => "CombineSubMesh";
    public virtual GameObject AddProcess(Material material, Renderer renderer, ShaderProcessData data)
    {
        // Shadow bodies and generated sub-mesh objects never get a child of their own.
        if (renderer.gameObject.name.Contains("ShadowBody") || renderer.gameObject.name.Contains("SubMesh"))
        {
            return null;
        }

        // 基本的にMeshFilter -が使われるが、
        // SkinneMeshがそのまま、AnimationMeshを取得できていない
        // バーストエフェクトが自立移動になるため、SkinneMeshで取得
        Mesh targetMesh;
        // Skinned
        SkinnedMeshRenderer sm = renderer.GetComponent<SkinnedMeshRenderer>();
        MeshFilter mf = renderer.GetComponent<MeshFilter>();

        targetMesh = null;
        bool isOneShot = false;
        // SkinnedMesh
        if (targetMesh == null)
        {
            // A SkinnedMeshRenderer takes precedence over a MeshFilter: its current pose is baked
            // into a new Mesh, and the result is marked one-shot.
            if (sm != null)
            {
                isOneShot = true; // 使い終わったら消去
                targetMesh = new Mesh();
                sm.BakeMesh(targetMesh);
            }
        }

        if (targetMesh == null)
        {
            if (mf != null)
            {
                targetMesh = mf.sharedMesh;
            }
        }

        if (targetMesh != null)
        {
            // 取得済みのSubMeshがあったら継続して
            // CombineMeshに追加していく

            Transform subMeshCache = renderer.transform.Find(MeshName);

            // A child already named MeshName is returned as is, so repeated adds reuse one object.
            if (subMeshCache != null)
            {
                // 取得済みのsubmeshが追加されるので追記用に
                return subMeshCache.gameObject;
            }

            // 存在しなかったら追加する
            if (targetMesh.subMeshCount > 1)
            {
                // rendererオブジェクトのまま複製
                GameObject combineMeshObj = GameObject.Instantiate(renderer.gameObject, renderer.transform);
                combineMeshObj.name = MeshName;

                // 物理参照しない
                Renderer combineMR = combineMeshObj.GetComponent<Renderer>();

                List<CombineInstance> combineInstances = new List<CombineInstance>();

                // 動いているObjなので、元のオブジェクトにあったModelMesh等を削除しておく
                MeshFilter combineMF;
                foreach (Transform t in combineMeshObj.transform)
                {
                    // The clone's children are copies of the renderer's children. Object.Destroy
                    // removes them at the end of the frame.
                    Object.Destroy(t.gameObject);
                }

                // そのうえで、取得して置いたsubMeshを追加していく
                // submeshはあるだけ
                // QUABETRO＋Unity使用の場合は 2以上にはならない
                for (int i = 0; i < targetMesh.subMeshCount; i++)
                {
                    // There is one entry per sub-mesh, all sharing one matrix built from the
                    // clone's local position, world rotation and local scale.
                    CombineInstance ci = new CombineInstance
                    {
                        mesh = targetMesh,
                        subMeshIndex = i,
                        transform = Matrix4x4.TRS(combineMR.transform.localPosition, combineMR.transform.rotation, combineMR.transform.localScale),
                    };
                    combineInstances.Add(ci);
                }
                // Combine
                combineMF = combineMeshObj.AddComponentSingle<MeshFilter>();
                combineMF.sharedMesh = new Mesh();
                // Passing true for mergeSubMeshes collapses the entries into a single sub-mesh, so
                // one material covers the whole mesh.
                combineMF.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);
                combineMF.sharedMesh.name = "Combine Mesh";
                combineMF.mesh = combineMF.sharedMesh;

                //フィルタの設定
                combineMeshObj.SetLayer(LayerMask.NameToLayer("Default"), false);

                // 取ってきたMaterialを生成したSubPartsに割り当てて
                for (int i = 0; i < combineMR.sharedMaterials.Length; i++)
                {
                    combineMR.sharedMaterials[i] = material;
                }
                for (int i = 0; i < combineMR.materials.Length; i++)
                {
                    combineMR.SetMaterial(material, i);
                }

                // 取得したMeshで付随物を再生成して終了
                // いじっているオブジェクトの直下で取得（計算が面倒なので回転だけ逆にして）
                combineMeshObj.transform.localScale = new Vector3(1f / data.Painter.transform.localScale.x
                    , 1f / data.Painter.transform.localScale.y
                    , 1f / data.Painter.transform.localScale.z);
                // The scale set just above inverts the painter's local scale, so 2 becomes 0.5.
                // Here each Euler angle of the painter's local rotation is negated, so (0, 30, 0)
                // becomes (0, -30, 0).
                combineMeshObj.transform.localRotation = Quaternion.Euler(x: data.Painter.transform.localRotation.eulerAngles.x * -1f, y: data.Painter.transform.localRotation.eulerAngles.y * -1f, z: data.Painter.transform.localRotation.eulerAngles.z * -1f);

                // A clone made from a baked skinned mesh stays in the hierarchy, but null is
                // returned. A later call finds it by name and returns it.
                if(isOneShot)
                {
                    // 生成or破棄前提のもの
                    return null;
                }

                // 処理後消さないので、そのまま返してOK
                return combineMeshObj;
            }
        }

        return null;
    }

    public virtual void RemoveProcess(Renderer renderer, ShaderProcessData data)
    {
        foreach (Transform t in renderer.transform)
        {
            if (t.name == MeshName)
            {
                // Every direct child named MeshName is handed to Toybox.Release.
                Toybox.Release(t.gameObject);
            }
        }
    }

    public void MakeUpdateWithSkinnedMesh(GameObject subMesh, Material material, Renderer renderer, ShaderProcessData data)
    {
        if (subMesh == null)
        {
            return;
        }

        // If the sub-mesh's parent already has the updater, the sub-mesh is destroyed and nothing
        // else is done.
        if (subMesh.transform.parent.GetComponent<UpdateMeshWithSkinnerMesh>())
        {
            // もう処理済み。
            // ケープ等のアニメーションと連動する一時公用パーツI/Fを無視して
            GameObject.Destroy(subMesh);
            return;
        }

        // 標準位置にリセットとSMRと追従する
        subMesh.transform.localRotation = Quaternion.identity;
        // The identity rotation set just above replaces the negated rotation from AddProcess. The
        // updater is then wired to the painter root, the renderer's SkinnedMeshRenderer and the
        // sub-mesh's MeshFilter.
        var updateCombat = subMesh.AddComponentSingle<UpdateMeshWithSkinnerMesh>();

        // subMesh追加時コンポーネント追加
        // ローカル回転をリセット
        updateCombat.skinnedMeshRoot = data.Painter.transform;
        updateCombat.skinnedMeshRenderer = renderer.gameObject.GetComponent<SkinnedMeshRenderer>();
        updateCombat.meshFilter = subMesh.GetComponent<MeshFilter>();
    }

    /// <summary>
    /// Add and Remove run the synchronous steps and complete at once, so overriding AddProcess or
    /// RemoveProcess changes both paths.
    /// </summary>
    public override UniTask Add(Material material, Renderer renderer, ShaderProcessData data)
    {
        // 引数データを渡して、使われているShaderのプロパティ名を指定して実行する
        AddProcess(material, renderer, data);
        return UniTask.CompletedTask;
    }

    public override UniTask Remove(Renderer renderer, ShaderProcessData data)
    {
        // 引数データを渡して、使われているShaderのプロパティ名を指定して実行する
        RemoveProcess(renderer, data);
        return UniTask.CompletedTask;
    }
}
