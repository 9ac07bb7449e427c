/*
 * A serializable group of settings for rendering planar reflections. Unity shows it in the
 * Inspector and saves it with its owner. It holds defaults only and has no logic.
 */
using System;

namespace PlanarReflections4 {
    using UnityEngine;

    [Serializable]
    public class PlanarReflectionSettings {
        public float nearClipPlane = 0.03f;
        public float farClipPlane = 1000f;
        /// <summary>
        /// The cast from 1 selects only layer 0 by default.
        /// </summary>
        public LayerMask reflectLayers = ((LayerMask)1);
        public int maxLODLevel;
        /// <summary>
        /// The Range attributes limit only the Inspector sliders; values set from code are not
        /// clamped here.
        /// </summary>
        [Range(0f, 1f)]
        public float customLODBias = 1f;

        public LayerMask postFXVolumeMask;
        public string camerasTag;
        public Boolean renderShadows = true;
        public Boolean renderFog;
        public Boolean usePostFX = true;
        public Boolean accurateMatrix = true;
        public Boolean screenBasedResolution = true;
        /// <summary>
        /// Defaults to 512 × 512.
        /// </summary>
        public Vector2 explicitResolution = new Vector2(512f, 512f);
        [Range(0.1f, 2f)]
        public Single outputResolutionMultiplier = 1f;
        [Range(0f, 60f)]
        public Int32 reflectionFramerate = 0;
        public Boolean useMipMaps = true;
        public Boolean useAntialiasing = false;
        public Boolean clearToColor = false;
        public Color backgroundColor = Color.blue;

        public Boolean renderDepth = false;
        public Int32 fogRendererIndex = 1;
        public Material customSkybox;
        public Boolean forceHDR = true;
        public Boolean updateOnCastOnly = true;

        public Boolean framerateByDistance = true;
        public Single framerateThreshold = 20;
    }
}
