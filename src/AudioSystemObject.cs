/*
 * Plays a configured cue through the audio system whenever this component is idle and its trigger
 * condition holds, checking once per frame while the system runs. playing_ blocks a second start
 * until the awaited playback finishes, so START and ONACTIVE replay as soon as the previous play
 * completes, and NONE never plays.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using NaughtyAttributes;

public class AudioSystemObject : MonoBehaviour
{
    private enum PlayTiming
    {
        NONE,
        START,
        ONACTIVE,
        DISTANCE,
    }
    [SerializeField] private string cueSheet;
    [SerializeField] private string cueName;
    [SerializeField] private bool isObject;
    [SerializeField] private PlayTiming playTiming = PlayTiming.START;
    [SerializeField] private float distance = 0.0f;
    [ReadOnly]
    public bool playing_ = false;

    bool IsPlayTarget
    {
        get
        {
            switch( playTiming )
            {
                case PlayTiming.START:
                    return true;
                case PlayTiming.ONACTIVE:
                    return true;
                case PlayTiming.DISTANCE:
                    if( MonoSingleton<AudioSystem>.Instance )
                    {
                        // Squared lengths avoid a square root: with distance 5, any point within
                        // 25 squared units of the listener position triggers.
                        if( ( transform.position - MonoSingleton<AudioSystem>.Instance.WorldPosition ).sqrMagnitude <= ( distance * distance ) )
                        {
                            return true;
                        }
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
    }

    void Update()
    {
        if( !MonoSingleton<AudioSystem>.Instance.IsRunning )
        {
            return;
        }

        if( playing_ == false && IsPlayTarget == true )
        {
            this.AsyncPlay();
        }
    }

    async UniTaskVoid AsyncPlay()
    {
        playing_ = true;
        // With isObject set the sound is tied to this GameObject; otherwise null is passed.
        await MonoSingleton<AudioSystem>.Instance.PlaySeEx( cueSheet, cueName, isObject == true ? gameObject : null );
        playing_ = false;
    }
}
