using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 環境設定情報
/// </summary>
[Serializable]
public class AudioSystemEnvironmentVolume
{
    /// <summary>
    /// 部屋の名前
    /// </summary>
    [SerializeField]
    public string roomTypeName;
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
    /// SEが対象とするリスナーのタイプ
    /// </summary>
    [SerializeField]
    public AudioSystem.ListenerType listenerType;
}

/// <summary>
/// 環境設定情報セット
/// </summary>
[CreateAssetMenu]
public class AudioSystemEnvironmentVolumeSet : ScriptableObject
{
    /// <summary>
    /// リスナーの情報
    /// </summary>
    [SerializeField]
    public List<AudioSystemEnvironmentVolume> data;
}
