/*
 * Keeps a per-FigureType on/off map behind a lazily found or created singleton component; Check
 * flips an entry and ClearSearchSetting turns every entry off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;

public class SummonDebugSetting : MonoBehaviour
{
    private static SummonDebugSetting instance_;
    public static SummonDebugSetting Instance
    {
        get
        {
            if (!instance_)
            {
                // Reuses a component already in the scene; otherwise a new GameObject is made, and
                // AddComponent runs Awake at once so checkBox_ exists before Instance returns.
                instance_ = FindObjectOfType<SummonDebugSetting>();
                if (!instance_)
                {
                    var settingObject = new GameObject("SummonDebugSettingObj");
                    instance_ = settingObject.AddComponent<SummonDebugSetting>();
                }
            }
            return instance_;
        }
    }
    private Dictionary<FigureType, bool> checkBox_;
    public Dictionary<FigureType, bool> CheckBox => checkBox_;

    private void Awake()
    {
        checkBox_ = new Dictionary<FigureType, bool>();
    }

    public void Check(FigureType figureType)
    {
        if (checkBox_.ContainsKey(figureType))
        {
            checkBox_[figureType] = !checkBox_[figureType];
            return;
        }

        checkBox_.Add(figureType, true);
    }

    public void ClearSearchSetting()
    {
        // Keys are copied first so the loop does not write into the dictionary it is enumerating;
        // every key stays present with false.
        foreach (var key in checkBox_.Keys.ToArray())
        {
            checkBox_[key] = false;
        }
    }

    private void OnDestroy()
    {
        instance_ = null;
    }
}
