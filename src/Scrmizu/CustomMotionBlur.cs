/*
 * Runs the camera image through a material built from MotionBlurShader and pushes the sample
 * count, strength and mask settings into it on every rendered frame before the blit. The material
 * is made in Start and is rebuilt on demand in OnRenderImage if it is missing. When there is no
 * shader, when SampleCount is 1 or when Strength is 0, the image is copied unchanged.
 */
using UnityEngine;

namespace Scrmizu
{

    public class CustomMotionBlur : MonoBehaviour
    {
        [Range(1, 16)] public int SampleCount = 4;
        [Range(0f, 1f)] public float Strength = 0.5f;
        public bool AllowUseMask = true;
        [Range(0f, 1f)] public float MaskPower = 1f;
        public Vector2 MaskPosition = Vector2.zero;
        public bool DebugShowMaskArea = false;
        public Color DebugMaskAreaColor = Color.yellow;
        public Shader MotionBlurShader;
        public Texture2D Mask;
        /// <summary>
        /// Created from MotionBlurShader. It stays null until Start or the first blurred frame
        /// creates it.
        /// </summary>
        Material material_;

        private void Start()
        {
            material_ = new Material(MotionBlurShader);

            UpdataMask();
        }

        /// <summary>
        /// Needs both the material and Mask, and does nothing otherwise, so a mask assigned before
        /// Start only takes effect once the material exists.
        /// </summary>
        public void UpdataMask()
        {
            if (material_ != null && Mask != null)
            {
                material_.SetTexture("_Mask", Mask);
            }
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (SampleCount == 1 || Strength == 0)
            {
                Graphics.Blit(source, destination);
            }
            else
            {
                if (material_ == null)
                {
                    if (MotionBlurShader == null)
                    {
                        Graphics.Blit(source, destination);
                        return;
                    }

                    material_ = new Material(MotionBlurShader);
                }
                UpdateMotionBlur();
                UpdateMask();
                Graphics.Blit(source, destination, material_);
            }
        }

        private void UpdateMotionBlur()
        {
            material_.SetFloat("_SampleCount", SampleCount);
            material_.SetFloat("_Strength", Strength);
        }

        private void UpdateMask()
        {
            if (AllowUseMask)
            {
                material_.SetFloat("_MaskPower", MaskPower);
                material_.SetVector("_MaskPosition", MaskPosition);
                UpdataMask();
            }
        }

    }
}
