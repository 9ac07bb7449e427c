/*
 * Abstract base for a pooled audio source object: derived classes supply playback state, volume,
 * pitch, distances and the clip. This class tracks the GameObject the sound follows, a reserving
 * channel name, and a volume cut for overlapping plays. HierarchyName combines a status mark with
 * the Id, so a source's state can be read from its name.
 */
using UnityEngine;
using NaughtyAttributes;

public abstract class AudioSystemSourceBase : MonoBehaviour
{
    /// <summary>
    /// Setting Object first hands the old target back to BufferSystem, then caches the new target's
    /// instance ID, or 0 when the new target is null.
    /// </summary>
    public class TargetObject
    {
        public GameObject Object
        {
            set
            {
                MonoSingleton<TELSALIA.BufferSystem>.Instance.Return( target );
                target = value;
                instanceId = this.target != null ? target.GetInstanceID() : 0;
            }
        }
        /// <summary>
        /// Comparing with an int tests the cached instance ID, so comparing with 0 finds a holder
        /// that has no target.
        /// </summary>
        public static bool operator ==( TargetObject a, int b ) { return a.instanceId == b; }
        public static bool operator !=( TargetObject a, int b ) { return a.instanceId != b; }
        public static bool operator ==( TargetObject a, GameObject b ) { return a.target == b; }
        public static bool operator !=( TargetObject a, GameObject b ) { return a.target != b; }

        public bool IsTargetting
        {
            get
            {
                return (target != null);
            }
        }

        public bool IsNull
        {
            get
            {
                return (target == null);
            }
        }

        public void Empty()
        {
            MonoSingleton<TELSALIA.BufferSystem>.Instance.Return( this.target );
            this.target = null;
            this.instanceId = 0;
        }

        public float ListenerDistance2 
        {
            get
            {
                if( target == null )
                {
                    // With no target the squared distance is 0, so an untargeted source counts as
                    // sitting right at the listener.
                    return 0f;
                }
                return ( target.transform.position - MonoSingleton<AudioSystem>.Instance.WorldPosition ).sqrMagnitude;
            }
        }

        public GameObject target { get; private set; } = null;
        public int instanceId { get; private set; } = 0;
    }

    [ReadOnly]
    public TargetObject targetObject_ = new TargetObject();
    protected int  id_;

    public abstract bool IsPlaying { get; }

    public abstract void SetVolume( float volume );
    public abstract float GetVolume();

    public abstract void SetPitch( float pitch );

    public abstract float MinDistance { get; }

    public abstract float MaxDistance { get; }

    public abstract string ClipName { get; }

    protected bool isPlayStandby_ = false;
    public int Id
    {
        set
        {
            id_ = value;
        }
    }

    public string HierarchyName
    {
        get
        {
            return string.Format( "{0}AudioSource_{1}", StatusText, id_ );
        }
    }

    string StatusText
    {
        get
        {
            // '*' marks playing, '-' reserved by a channel, and a full-width space otherwise; a
            // playing source with Id 3 is named *AudioSource_3.
            return IsPlaying ? "*" : ( IsReserve ? "-" : "　" );
        }
    }

    protected abstract bool IsSetClip { get; }

    protected abstract void ClearClip();

    public bool IsPlayStandby
    {
        get
        {
            return isPlayStandby_;
        }
    }

    protected void UpdateTransform()
    {
        // The source follows its target only while playing; an idle or untargeted source keeps its
        // last position.
        if( IsPlaying && targetObject_.IsTargetting )
        {
            this.transform.position = targetObject_.target.transform.position;
            this.transform.rotation = targetObject_.target.transform.rotation;
        }
    }
    string channelName_ = "";

    public string ChannelName
    {
        get
        {
            return channelName_;
        }
    }

    protected void SetChannelName( string channelName )
    {
        channelName_ = channelName;
    }

    protected void ClearChannelName()
    {
        SetChannelName( "" );
    }

    public bool IsReserve
    {
        get
        {
            // A non-empty channel name marks the source as reserved, and ClearChannelName releases
            // it by setting the name to empty.
            return channelName_ != "";
        }
    }

    public bool IsSameChannel( string channelName )
    {
        return ( channelName_ == channelName );
    }

    protected void ResetReduction()
    {
        duplicationCount = 1;
    }

    protected void ResetReduction( float defaultVolume )
    {
        duplicationCount = 1;
        this.defaultVolume = defaultVolume;
    }

    private int duplicationCount;
    private float defaultVolume;
    public void Reduction()
    {
        // Each call while playing divides the stored default volume by the play count: with a
        // default of 0.8, the first duplicate gives 0.4 and the second 0.8/3 ≈ 0.27.
        // ResetReduction(float) must run first, because both fields start at 0 and would give
        // volume 0.
        if( IsPlaying )
        {
            duplicationCount++;
            SetVolume( defaultVolume * ( 1.0f / duplicationCount ) );
        }
    }
}
