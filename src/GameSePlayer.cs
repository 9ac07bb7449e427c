/*
 * Wraps one sound effect for a source object. Looped sounds play on their own channel, so Stop can
 * end exactly that channel; one-shots play directly and are stopped by their source object.
 */
using UnityEngine;

public class GameSePlayer
{
    string clip_ { get; }
    bool isLoop_ { get; }
    string channel_ { get; }

    GameObject source_ { get; }

    public GameSePlayer( string clip,GameObject source, bool isLoop = false )
    {
        clip_ = clip;
        source_ = source;
        isLoop_ = isLoop;
        // The channel name comes from this instance's hash code, giving each looping player its
        // own channel.
        channel_ = this.GetHashCode().ToString();
    }

    public void Play()
    {
        if( isLoop_ )
        {
            MonoSingleton<AudioSystem>.Instance.PlaySeLoop( channel_, clip_,source_);
        }
        else
        {
            MonoSingleton<AudioSystem>.Instance.PlaySe( clip_, source_ );
        }
    }

    public void Stop()
    {
        if( isLoop_ )
        {
            MonoSingleton<AudioSystem>.Instance.StopChannel( channel_ );
        }
        else
        {
            MonoSingleton<AudioSystem>.Instance.Stop( source_ );
        }
    }
}
