using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クリップ指定の音量制御データテーブル
/// </summary>
[Serializable]
public class AudioSystemClipVolume
{
    /// <summary>
    /// クリップ名
    /// </summary>
    [SerializeField]
    public string clipName;
    /// <summary>
    /// カーブが有効か
    /// </summary>
    [SerializeField]
    public bool isEnableAnimationCurve;
    /// <summary>
    /// カーブ
    /// </summary>
    [SerializeField]
    public AnimationCurve animationCurve;
    /// <summary>
    /// 最小距離・最大距離が有効か
    /// </summary>
    [SerializeField]
    public bool isEnableDistance;
    /// <summary>
    /// 最小距離
    /// </summary>
    [SerializeField]
    public float minDistance;
    /// <summary>
    /// 最大距離
    /// </summary>
    [SerializeField]
    public float maxDistance;
    /// <summary>
    /// 音量が有効か
    /// </summary>
    [SerializeField]
    public bool isEnableVolume;
    /// <summary>
    /// 最小音量
    /// </summary>
    [Range(0.0f, 1.0f)]
    [SerializeField]
    public float minVolume;
    /// <summary>
    /// 最大音量
    /// </summary>
    [Range(0.0f, 1.0f)]
    [SerializeField]
    public float maxVolume;
    /// <summary>
    /// ピッチが有効か
    /// </summary>
    [SerializeField]
    public bool isEnablePitch;
    /// <summary>
    /// 低音側ピッチ
    /// </summary>
    [Range(0.5f, 2.0f)]
    [SerializeField]
    public float lowPitch;
    /// <summary>
    /// 高音側ピッチ
    /// </summary>
    [Range(0.5f, 2.0f)]
    [SerializeField]
    public float highPitch;
}

/// <summary>
/// クリップ指定の音量制御データセット
/// </summary>
[CreateAssetMenu]
public class AudioSystemClipVolumeSet : ScriptableObject
{
    /// <summary>
    /// データ
    /// </summary>
    [SerializeField]
    public List<AudioSystemClipVolume> data;
}
