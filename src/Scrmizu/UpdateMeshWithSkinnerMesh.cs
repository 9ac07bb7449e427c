/*
 * Copies the skinned mesh's current pose into the MeshFilter's mesh at Start and in every
 * LateUpdate, which runs after animation has posed the skin that frame. Without a renderer, the
 * component disables itself.
 */
using UnityEngine;

namespace Scrmizu
{

    public class UpdateMeshWithSkinnerMesh : MonoBehaviour
    {
        public Transform skinnedMeshRoot;
        public SkinnedMeshRenderer skinnedMeshRenderer;
        public MeshFilter meshFilter;

        public void Start()
        {
            if (skinnedMeshRenderer == null)
            {
                enabled = false;
                return;
            }
            else
                skinnedMeshRenderer.BakeMesh(meshFilter.mesh);
        }

        private void LateUpdate()
        {
            if (skinnedMeshRenderer == null)
            {
                return;
            }

            skinnedMeshRenderer.BakeMesh(meshFilter.mesh);
        }
    }
}
