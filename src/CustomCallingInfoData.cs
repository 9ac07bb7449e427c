/*
 * Holds one asset's settings for a calling-off effect: a key string, min, max, fade and default
 * values, DOTween durations and eases for the in and out transitions, shadow modes for the default
 * and end states, and an above-object flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

[CreateAssetMenu(fileName = "CustomCallingInfoData", menuName = "Object Calling Off Data/Custom Calling Info Data")]
[System.Serializable]
public class CustomCallingInfoData : ScriptableObject
{
    public string CallingOffKeyString;
    public float MinValue;
    public float MaxValue;
    public float FadeAmount;
    public float DefaultValue;

    public float InDuration = 0.15f;
    public Ease InEase = Ease.InSine;
    public float OutDuration = 0.15f;
    public Ease OutEase = Ease.OutSine;


    public ShadowCastingMode ShadowModeWhenDefault = ShadowCastingMode.On;
    public ShadowCastingMode ShadowModeWhenReachEnd = ShadowCastingMode.ShadowsOnly;

    public bool OnlyAboveObject = false;
}
