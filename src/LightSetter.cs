/*
 * Reconfigures this object's Light from a list of per-dungeon entries and turns the object on or
 * off depending on ExistBoss and DungeonRun. Start looks up the scene's
 * CameraFogAndVolumeChangeSender and uses its GameObject name as the dungeon name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightSetter : MonoBehaviour
{
    [Header("特定のダンジョンでライトの設定を変更するリスト")]
    public List<LightData> dungeonNameList;

    public bool DungeonRun = false;

    [System.Serializable]
    public struct LightData
    {
        public string TargetDungeonNameName;
        public LightType LightType;
        public float Range;
        public float Intensity;
        public Color Color;
        public LightShadows LightShadowType;
    }

    Light light_;

    public void Awake()
    {
        light_ = GetComponent<Light>();

        if (light_ == null)
        {
            Destroy(this);
        }
    }

    public void Start()
    {
        var cameraSetter = FindObjectOfType<Quabetro.CameraSystem.CameraFogAndVolumeChangeSender>();

        // Without a sender, the light keeps its settings and the object stays active.
        if (cameraSetter == null)
        {
            return;
        }

        if (Quabetro.Middleware.GameMaster.ReadField.ExistBoss)
        {
            UpdateLight(cameraSetter.name);
            gameObject.SetActive( !DungeonRun );
        }
        else
        {
            //イベントのダンジョン
            gameObject.SetActive( DungeonRun );
        }
    }

    public void UpdateLight(string dungeonName)
    {
        // Matches by substring in list order, so for a name like Cave_02 an entry for Cave
        // applies; the first match wins.
        var targetLightData = dungeonNameList.Where(a => dungeonName.Contains(a.TargetDungeonNameName));

        if (targetLightData.Count() == 0)
            return;

        var lightData = targetLightData.First();

        light_.type = lightData.LightType;
        light_.intensity = lightData.Intensity;
        light_.color = lightData.Color;
        light_.range = lightData.Range;
        light_.shadows = lightData.LightShadowType;
    }

}
