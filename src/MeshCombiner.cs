/*
 * Merges the meshes under this object when it starts. Each active, non-static child MeshFilter
 * with a MeshRenderer goes either into a single-material group keyed by material name or into a
 * multi-material group. Its source object is then destroyed, after its lights and static children
 * are moved out. Afterwards one new GameObject per group is built under a Combine child, with a
 * 32-bit index mesh, shadow casting off, shadow receiving on, and the layer named by
 * SetToLayerName.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MeshCombiner : MonoBehaviour
{
    public string SetToLayerName = "Default";
    void Start()
    {
        meshCombine();
    }

    void meshCombine()
    {
        // Only active objects are returned, so inactive children are left untouched.
        MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>(); //子物件全都加進來

        Dictionary<string, Material> singleMaterial = new Dictionary<string, Material>();
        // The three int-keyed dictionaries share one key per multi-material group, holding its
        // object name, its material array and its per-material meshes.
        Dictionary<int, string> multipleMatKeyMappingKeyName = new Dictionary<int, string>();
        Dictionary<int, Material[]> multipleMaterials = new Dictionary<int, Material[]>();
        Dictionary<int, List<Mesh>> multipleMatKeyMappingMeshes = new Dictionary<int, List<Mesh>>();

        Dictionary<string, List<CombineInstance>> combineInstancesDic = new Dictionary<string, List<CombineInstance>>();
        for (int i = 0; i < meshFilters.Length; i++)
        {

            // Static objects are logged and left in place.
            if (meshFilters[i].gameObject.isStatic)
            {
                Logger.Log("Fail to combine mesh =>" + meshFilters[i].gameObject.name, "MeshCombiner");
                Logger.LogWarning(meshFilters[i].gameObject.name + " was \"Static\".You could set this object non-static and this mesh will be combine with other meshes", "MeshCombiner");
                continue;
            }
            if (!meshFilters[i].TryGetComponent<MeshRenderer>(out var renderer))
                continue;

            if (renderer.materials.Length > 1)//如果使用多個Material，分開比較，結合
            {
                Material[] mats = renderer.sharedMaterials;
                // The filter's own instance ID is part of the key, so each multi-material filter
                // normally forms its own group rather than sharing one with other filters that use
                // the same materials.
                int key = meshFilters[i].GetInstanceID() + mats.Select(i => i.GetInstanceID()).Sum();


                if (!multipleMaterials.ContainsKey(key))
                {
                    multipleMaterials.Add(key, mats);

                    multipleMatKeyMappingKeyName.Add(key, mats[0].name);
                }

                if (!multipleMatKeyMappingMeshes.ContainsKey(key))
                {
                    multipleMatKeyMappingMeshes.Add(key, new List<Mesh>());
                }

                advanceCombine(multipleMatKeyMappingMeshes[key], meshFilters[i], renderer);
            }
            else
            {
                //使用一個Material，直接比較合併
                CombineInstance instance = new CombineInstance();
                // The matrix carries each mesh into world space for the later CombineMeshes call.
                instance.mesh = meshFilters[i].mesh;
                instance.transform = meshFilters[i].transform.localToWorldMatrix;

                var singleMat = renderer.sharedMaterial;
                // Grouped by material name, not by instance, so different materials that share a
                // name end up in one mesh drawn with the first one seen.
                if (!singleMaterial.ContainsKey(singleMat.name))
                    singleMaterial.Add(singleMat.name, singleMat);

                //相同材質存在Dictionary內
                if (combineInstancesDic.ContainsKey(singleMat.name))
                {
                    combineInstancesDic[singleMat.name].Add(instance);
                }
                else
                {
                    var instances = new List<CombineInstance>();
                    instances.Add(instance);
                    combineInstancesDic[singleMat.name] = instances;
                }
            }

            var lights = meshFilters[i].gameObject.GetComponentsInChildren<Light>();
            if (lights != null)
            {
                foreach (var light in lights)
                {
                    // Lights are moved under this object before their source is destroyed, so they
                    // survive the combine.
                    light.transform.SetParent(this.transform);
                }
            }

            // On this object itself only the renderer and filter are removed, since destroying the
            // GameObject would also remove the combiner.
            if (meshFilters[i].gameObject == gameObject)
            {
                Destroy(renderer);
                Destroy(meshFilters[i]);
            }
            else
            {
                foreach (var child in meshFilters[i].GetComponentsInChildren<Transform>(true))
                {
                    // Static descendants whose parent is not static are moved out first, so the
                    // Destroy below does not take them with it.
                    if (child.gameObject.isStatic && !child.parent.gameObject.isStatic)
                        child.SetParent(this.transform);
                }
                // Destroy waits until the end of the frame, so filters deeper in this hierarchy
                // are still read in later iterations.
                Destroy(meshFilters[i].gameObject);
            }
        }



        //-- 如果使用單個Material---------------//

        var newObj = new GameObject("Combine");
        newObj.transform.parent = transform;
        //各自Material，組合在此
        foreach (var pair in singleMaterial)
        {
            var name = pair.Key;
            var mat = pair.Value;
            var go = new GameObject(name);
            go.layer = LayerMask.NameToLayer(SetToLayerName);   //設定LAYER
            go.transform.parent = newObj.transform;
            var mf = go.AddComponent<MeshFilter>();
            mf.mesh = new Mesh();
            // UInt32 indices allow more than 65,535 vertices in one combined mesh.
            mf.mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            // Merges into one submesh with the stored world matrices, which matches the single
            // material set on the renderer.
            mf.mesh.CombineMeshes(combineInstancesDic[name].ToArray(), true, true);

            var mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = mat;
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mr.receiveShadows = true;
        }


        //--------------------------------------//

        //-- 如果使用多個Material---------------//
        foreach (var pair in multipleMaterials)
        {
            var key = pair.Key;
            var mats = pair.Value;

            GameObject go = new GameObject(multipleMatKeyMappingKeyName[key]);

            go.transform.parent = newObj.transform;
            go.layer = LayerMask.NameToLayer(SetToLayerName);   //設定LAYER
            MeshFilter mf = go.AddComponent<MeshFilter>();

            List<CombineInstance> combineInstances = new List<CombineInstance>();

            foreach (var mesh in multipleMatKeyMappingMeshes[key])
            {
                CombineInstance combineInstance = new CombineInstance();
                combineInstance.mesh = mesh;
                combineInstance.subMeshIndex = 0;
                // Identity, because advanceCombine already baked each mesh into world space.
                combineInstance.transform = Matrix4x4.identity;

                combineInstances.Add(combineInstance);
            }

            mf.mesh = new Mesh();
            mf.mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            // Without merging, each per-material mesh becomes its own submesh, in the order its
            // material first appears in the renderer.
            mf.mesh.CombineMeshes(combineInstances.ToArray(), false);

            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterials = mats;
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = true;
        }
        //--------------------------------------//

    }

    /// <summary>
    /// Splits one renderer's mesh by material. For materials [A, B, A], A collects submeshes 0 and
    /// 2 into one mesh and B takes submesh 1, and both meshes are appended to source in that order.
    /// </summary>
    private void advanceCombine(List<Mesh> source, MeshFilter filter, MeshRenderer renderer)
    {
        KeyValuePair<MeshFilter, MeshRenderer> enable = new KeyValuePair<MeshFilter, MeshRenderer>(filter, renderer); ;
        List<Material> materialsInRenderer = new List<Material>();

        if (enable.Value == null) return;
        Material[] materials = enable.Value.sharedMaterials;
        foreach (Material materialInRenderer in materials)
        {
            // Each distinct material adds one mesh that holds its own submeshes, so a repeated
            // material gives no extra mesh.
            if (!materialsInRenderer.Contains(materialInRenderer))
                materialsInRenderer.Add(materialInRenderer);
        }

        for (int materialIndex = 0; materialIndex < materialsInRenderer.Count; materialIndex++)
        {
            List<CombineInstance> meshMaterialMatch = new List<CombineInstance>();
            for (int i = 0; i < materials.Length; i++)
            {
                if (materials[i] != materialsInRenderer[materialIndex])
                    continue;
                CombineInstance comInstance = new CombineInstance();
                comInstance.mesh = enable.Key.sharedMesh;
                comInstance.subMeshIndex = i;
                comInstance.transform = enable.Key.transform.localToWorldMatrix;

                meshMaterialMatch.Add(comInstance);

            }

            Mesh mesh = new Mesh();
            mesh.CombineMeshes(meshMaterialMatch.ToArray(), true);

            source.Add(mesh);
        }
    }
}
