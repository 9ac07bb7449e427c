/*
 * Makes particles emit from the current pose of each SkinnedMeshs entry. Each entry gets its own
 * clone of Particle, and the clone's shape mesh is rebaked every frame. mesh_, particle_ and
 * SkinnedMeshs are parallel lists that share index i and are filled in Start. An async loop
 * started in Start runs until forceStop is set by ForceStop, which OnDestroy and OnApplicationQuit
 * also call.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Scrmizu
{
    public class SkinnerMashToMesh : MonoBehaviour
    {
        public List<SkinnedMeshRenderer> SkinnedMeshs = new List<SkinnedMeshRenderer>();
        public ParticleSystem Particle;
        private List<Mesh> mesh_ = new List<Mesh>();
        private List<ParticleSystem> particle_ = new List<ParticleSystem>();

        bool forceStop = false;

        public void Start()
        {
            if (!(SkinnedMeshs.Count > 0))
            {
                enabled = false;
                return;
            }

            // Clones copy this inactive state, so none emits until the loop has given it a mesh
            // and switched it on. The template itself stays off.
            Particle.gameObject.SetActive(false);

            for (int i = 0; i < SkinnedMeshs.Count; i++)
            {
                mesh_.Add(new Mesh());
                particle_.Add(Instantiate(Particle.gameObject, transform).GetComponent<ParticleSystem>());
            }

            mashUpadte().Forget();
        }

        private void OnApplicationQuit()
        {
            ForceStop();
        }

        private void OnDestroy()
        {
            ForceStop();
        }

        public void ForceStop()
        {
            forceStop = true;
        }

        async UniTask mashUpadte()
        {
            while (true)
            {
                if (forceStop)
                {
                    break;
                }

                for (int i = 0; i < SkinnedMeshs.Count; i++)
                {
                    if (forceStop)
                    {
                        break;
                    }

                    if (SkinnedMeshs[i] != null)
                    {
                        var tempMesh = new Mesh();
                        SkinnedMeshs[i].BakeMesh(tempMesh);
                        // Reading vertices returns a copy, so the temporary baked mesh can be
                        // destroyed at the end of this pass.
                        var vertexs = tempMesh.vertices;
                        // Only the vertices are copied into a new mesh, as the shape module needs
                        // positions alone; the previous mesh is destroyed here.
                        Destroy(mesh_[i]);
                        mesh_[i] = new Mesh();
                        mesh_[i].vertices = vertexs;
                        var shape = particle_[i].shape;
                        shape.mesh = mesh_[i];
                        if (!particle_[i].gameObject.activeInHierarchy)
                        {
                            particle_[i].gameObject.SetActive(true);
                        }
                        if (!particle_[i].emission.enabled)
                        {
                            var em = particle_[i].emission;
                            em.enabled = true;
                        }
                        DestroyImmediate(tempMesh);
                    }
                    else
                    {
                        // A renderer that is destroyed, or set to null in the list, stops its
                        // clone's emission while its index is kept.
                        var em = particle_[i].emission;
                        em.enabled = false;
                    }

                }

                // Yields once per frame, so each renderer is baked at most once a frame.
                await UniTask.WaitForEndOfFrame();
            }
        }

    }
}
