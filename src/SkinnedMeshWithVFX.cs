/*
 * Feeds the current pose of skinned meshes into VFX Graph effects. Awake hides the VFXGraph
 * template and makes one clone for each entry of ControlSkinnedMeshs, matched by index. OnEnable
 * shows the clones and starts AutoUpdate. At each refresh, AutoUpdate bakes every skinned mesh,
 * copies its vertices into a new Mesh and sets that mesh as the clone's TargetMesh property. The
 * newest mesh for each index is kept in bakedMeshes and is destroyed when it is replaced or in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.VFX;

public class SkinnedMeshWithVFX : MonoBehaviour
{
    public float RefreshRate = 0.02f;

    public SkinnedMeshRenderer[] ControlSkinnedMeshs;
    public VisualEffect VFXGraph;

    List<VisualEffect> vfxs = new List<VisualEffect>();
    int skinnedMeshUid;
    Dictionary<int, Mesh> bakedMeshes = new Dictionary<int, Mesh>();
    public void Awake()
    {
        skinnedMeshUid = Shader.PropertyToID("TargetMesh");
        // Deactivating the template first means the clones are created inactive until OnEnable
        // shows them.
        VFXGraph.gameObject.SetActive(false);

        foreach (var skinned in ControlSkinnedMeshs)
        {
            vfxs.Add(GameObject.Instantiate(VFXGraph, transform));
        }
    }

    public void OnEnable()
    {
        if(ControlSkinnedMeshs.Length > 0)
        {
            foreach(var vfx in vfxs)
            {
                vfx.gameObject.SetActive(true);
            }

            StartCoroutine(AutoUpdate());
        }

    }

    public void OnDisable()
    {
        StopAllCoroutines();
    }
    public void OnDestroy()
    {
        StopAllCoroutines();
        foreach (var mesh in bakedMeshes.Values)
        {
            if (mesh != null)
            {
                Destroy(mesh);
            }
        }
        bakedMeshes.Clear();
    }
    public IEnumerator AutoUpdate()
    {
        while (gameObject.activeInHierarchy)
        {
            // A RefreshRate of zero refreshes once per frame instead of waiting.
            if (RefreshRate == 0)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                yield return new WaitForSeconds(RefreshRate);
            }
            foreach (var skinned in ControlSkinnedMeshs.Select((value, index) => new { value , index}))
            {
               
                Mesh temporary = new Mesh();
                skinned.value.BakeMesh(temporary);    

                var verices = temporary.vertices;
                Mesh meshTemp = new Mesh();
                // Only vertex positions are copied, so the mesh given to the effect has no
                // triangles, normals or UVs.
                meshTemp.vertices = verices;

                vfxs[skinned.index].SetMesh(skinnedMeshUid, meshTemp);
                Mesh previous;
                if (bakedMeshes.TryGetValue(skinned.index, out previous) && previous != null)
                {
                    Destroy(previous);
                }
                bakedMeshes[skinned.index] = meshTemp;

                Destroy(temporary);
                temporary = null;
                verices = null;
                meshTemp = null;
            }



        }
    }
}
