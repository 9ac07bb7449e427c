/*
 * Chooses fog settings for the current scene and hands them to the CameraFogControlAction on the
 * same GameObject. Awake has to run first, because it publishes the static Instance and fetches
 * that component. After that, UpdateCurrentFogData scans FogDatas in list order, binds the first
 * match and otherwise binds defaultFogData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.CameraSystem
{
    public class CameraFogController : MonoBehaviour
    {
        public static CameraFogController Instance;
        public List<FogData> FogDatas = new List<FogData>();

        public CameraFogControlAction.FogControlData defaultFogData;

        private CameraFogControlAction cameraFogControlAction_;

        public void Awake()
        {
            Instance = this;
            cameraFogControlAction_ = GetComponent<CameraFogControlAction>();
        }
        
        public void UpdateCurrentFogData(string currentSceneName)
        {
            // If Awake found no CameraFogControlAction, nothing is bound at all, not even the
            // default.
            if (cameraFogControlAction_ == null)
            {
                Logger.LogWarning($"{nameof(CameraFogController)} Not Setup!", nameof(CameraFogController));
                return;
            }

            var sceneName = currentSceneName;

            foreach (var f in FogDatas)
            {
                // This is a substring test and the first hit wins. For a scene "Dungeon01", an
                // entry "Dungeon" matches, so more specific entries must come earlier in the list.
                if (sceneName.Contains(f.SceneName))
                {
                    cameraFogControlAction_.BindNewFogData(f.Fog);
                    return;
                }
            }

            cameraFogControlAction_.BindNewFogData(defaultFogData);
        }

        [Serializable]
        public class FogData
        {
            public string SceneName;
            public CameraFogControlAction.FogControlData Fog;
        }
    }

}
