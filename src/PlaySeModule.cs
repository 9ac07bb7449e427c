/// <summary>
/// 指定したオブジェクトが有効化された際に、指定したSEを再生する
/// オブジェクトの作成時にも音が発生するので注意
/// （一時停止中でもSEが再生されるので注意）
/// </summary>
using Cysharp.Threading.Tasks;
using UnityEngine;
using RenriRia;
using System;

public class PlaySeModule : MonoBehaviour
{
    /// <summary>
    /// These are flags, so both can be set. A value of 3 plays the sound once at Start and again on
    /// every collision entry.
    /// </summary>
    [Flags]
    public enum PlayOnState
    {
        None = 0,
        Start = 1 << 0,
        Collision = 1 << 1,
    }

    [Header("再生タイミング")]
    public PlayOnState PlayOn = PlayOnState.Start;

    [Header("オブジェクト有効時に再生するSE名")]
    public string Key;

    [Header("SEを再生するまでの待ちフレーム数")]
    public int DelayFrame;

    [Header("UIとして音を鳴らすか？")]
    public bool UseUiSound;

    void Start()
    {
        if (PlayOn.HasFlag(PlayOnState.Start))
        {
            play();
        }
    }

    void play()
    {
        // An empty Key plays nothing, for both triggers.
        if (string.IsNullOrEmpty(Key))
            return;

        // The call is fire-and-forget: play returns at once and the sound comes after any delay.
        doPlaySe().Forget();
    }

    async UniTaskVoid doPlaySe()
    {
        if (DelayFrame > 0)
        {
            // The delay is counted in FixedUpdate steps, not rendered frames.
            await UniTask.DelayFrame(DelayFrame, PlayerLoopTiming.FixedUpdate);
        }

        PlaySe(Key);
    }

    /// <summary>
    /// Calling this directly skips Key and DelayFrame and plays the given name at once.
    /// </summary>
    public void PlaySe(string name)
    {
        // A UI sound plays with no position. Otherwise the sound is tied to this GameObject, and a
        // red debug sphere is recorded at its position under "AudioPoint".
        if (UseUiSound)
        {
            MonoSingleton<AudioSystem>.Instance.PlaySe(name);
        }
        else
        {
            MonoSingleton<GameGizmos>.Instance.AddSetting("AudioPoint", GameGizmos.GizmosType.Sphere, Color.red, 5);
            MonoSingleton<GameGizmos>.Instance.Add("AudioPoint", gameObject.transform.position, 0.2f);
            MonoSingleton<AudioSystem>.Instance.PlaySe(name, gameObject);
        }
    }

    /// <summary>
    /// Every new contact plays the sound again.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (PlayOn.HasFlag(PlayOnState.Collision))
        {
            play();
        }
    }
}
