/*
 * Base for audio backends: each IAudioSystem member in the interface region is a virtual stub that
 * throws NotImplementedException, so a backend must override every member its callers reach. The
 * protected helpers loop over slot indexes 0..length-1, testing each slot with a FuncBool
 * predicate and optionally running a FuncVoid or FuncBool action, so backends can scan their
 * managed sources without repeating loops. The class also converts linear volume to decibels,
 * wraps a source with a generated control id, and formats a two-channel level meter whose peak
 * count persists across calls.
 */
using UnityEngine;
using System.Text;
using Cysharp.Threading.Tasks;

public class AudioSystemLibBase : MonoBehaviour, IAudioSystem
{
    /// <summary>
    /// Both delegates receive a slot index; a FuncBool is either the test for a slot or, in
    /// CheckSource, an action whose result is returned.
    /// </summary>
    protected delegate bool FuncBool( int idx );
    protected delegate void FuncVoid( int idx );

    /// <summary>
    /// 音量からデシベルへの変換
    /// </summary>
    protected float GenVolume( float volume )
    {
        // Input is clamped to 0..1, then 20·log10 gives decibels clamped to -80..0: 1 gives 0 dB,
        // 0.5 about -6 dB, 0.1 gives -20 dB, and 0 gives Log10(0) = negative infinity, which
        // clamps to -80.
        return Mathf.Clamp( Mathf.Log10( Mathf.Clamp( volume, 0.0f, 1.0f ) ) * 20.0f, -80.0f, 0.0f );
    }

    //管理しているソースの繰り返し
    protected int CountSource( int length, FuncBool funcbool )
    {
        // Counts the indexes whose predicate returns true; a length of 0 or less skips the loop
        // and returns 0.
        int counter = 0;
        for( int i = 0; i < length; i++ )
        {
            if( funcbool( i ) )
            {
                counter++;
            }
        }
        return counter;
    }

    protected void ExecSource( int length, FuncVoid action )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            // Every index gets the action, in ascending order, with no test.
            action.Invoke( i );
        }
    }

    protected void ExecSource( int length, FuncBool funcbool, FuncVoid action )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            if( funcbool.Invoke( i ) )
            {
                // Unlike the ExecSourceOne overloads, this keeps going after a match, so every
                // matching index is acted on.
                action.Invoke( i );
            }
        }
    }

    protected void ExecSourceOne( int length, FuncBool funcbool )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            if( funcbool.Invoke( i ) )
            {
                // Stops at the first index whose predicate returns true, so the predicate itself
                // must do the work; later indexes are never tested.
                return;
            }
        }
        return;
    }

    protected void ExecSourceOne( int length, FuncBool funcbool, FuncVoid action )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            if( funcbool.Invoke( i ) )
            {
                // Only the lowest matching index is acted on; returning right away leaves later
                // matches untouched.
                action.Invoke( i );
                return;
            }
        }
        return;
    }

    protected int ExecSourceOne( int length, FuncBool funcbool, FuncVoid action,int errorValue )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            if( funcbool.Invoke( i ) )
            {
                action.Invoke( i );
                // Returns the index acted on, or errorValue when nothing matched; found indexes
                // are never negative, so a negative errorValue such as an AUDIO_PLAYED_STATUS code
                // stays distinguishable.
                return i;
            }
        }
        return errorValue;
    }

    protected bool CheckSource( int length, FuncBool funcbool )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            if( funcbool.Invoke( i ) )
            {
                // True as soon as any index matches; false when none does or the length is 0 or
                // less.
                return true;
            }
        }
        return false;
    }

    protected bool CheckSource( int length, FuncBool funcbool, FuncBool action )
    {
        //管理しているソースの繰り返し
        for( int i = 0; i < length; i++ )
        {
            if( funcbool.Invoke( i ) )
            {
                // Only the first matching index is passed to action, and its result becomes the
                // answer; a false from action is returned without trying later matches.
                return action.Invoke( i );
            }
        }
        return false;
    }

    /// <summary>
    /// Pairs the GameObject that hosts a source with the source itself and gives the pair a ulong
    /// ControlId, the same type that Played and FadeStop take.
    /// </summary>
    protected class AudioSourceGameObject<T>
    {
        private GameObject gameObject_;
        private T audioSystemSource_;

        public GameObject obj
        {
            get
            {
                return gameObject_;
            }
        }

        public T source
        {
            get
            {
                return audioSystemSource_;
            }
        }

        public ulong ControlId
        {
            get;
            private set;
        }

        public AudioSourceGameObject( int id, GameObject gameobject, T source )
        {
            gameObject_ = gameobject;
            audioSystemSource_ = source;
            // The hashed text mixes the tick count, the slot id and a random number, so wrappers
            // built for the same slot at different moments hash different input.
            this.ControlId =  AudioSystem.HashUtility.CalculateHash( string.Format( "{0}:{1}:{2}", System.Environment.TickCount, id, AudioSystem.RandomUtility.Rand() ) );
        }
    }

    /// <summary>
    /// All codes are negative, so they cannot be mistaken for a slot index or a count.
    /// </summary>
    public enum AUDIO_PLAYED_STATUS
    {
        UNPROCESSED = -1,
        ERROR_BUFFER = -2,
        ERROR_CLIP = -3,
        ERROR_GAMEOBJECT = -4,
    };

    /// <summary>
    /// Builds one bar line per channel, then a summary like [use:5 peek:12 reserve:2 max:32]. The
    /// peak is the highest playingCount seen by any call and turns red once it exceeds 90% of
    /// maxCount: with max 32 the limit is 28.8, so a peak of 29 is red and 28 is not.
    /// </summary>
    protected string GenerateSoundBar( float ch0Db, float ch1Db, float minDb, float maxDb, int playingCount, int reserveCount, int maxCount )
    {
        StringBuilder sb = new StringBuilder();
        sb.Append( string.Format( "{0}{1}[use:{2}", GenerateSoundBar( ch0Db, minDb, maxDb ), GenerateSoundBar( ch1Db, minDb, maxDb ), playingCount ) );
        if ( this.maxPlayingCount < playingCount )
        {
            maxPlayingCount = playingCount;
        }
        if ( maxCount * 0.9f < this.maxPlayingCount )
        {
            sb.Append( string.Format( " peek:<color=red>{0}</color>", maxPlayingCount ) );
        }
        else
        {
            sb.Append( string.Format( " peek:{0}", maxPlayingCount ) );
        }
        sb.Append( string.Format( " reserve:{0} max:{1}]", reserveCount, maxCount ) );
        return sb.ToString();
    }

    string GenerateSoundBar( float value, float minDb, float maxDb, float warningDb = -6f, int length = 10 )
    {
        StringBuilder sb = new StringBuilder();
        // The whole bar turns red at or above warningDb, which defaults to -6 dB.
        sb.AppendFormat( "<color={0}>", value >= warningDb ? "red" : "white" );
        // The bar shows the distance above minDb in steps of length dB. With minDb -80, maxDb 0
        // and value -20, |-20 - -80| = 60, which stays under the cap of 80 and divided by 10
        // floors to 6 squares; -80 gives 0 squares and 0 gives 8.
        int count = Mathf.FloorToInt( Mathf.Clamp( Mathf.Abs( value - minDb ), minDb, Mathf.Abs( minDb - maxDb ) ) / length );
        for( int i = 0; i < count; i++ )
        {
            sb.Append( "■" );
        }
        // The floored value follows, right-aligned in four characters, and the trailing newline
        // puts each channel on its own line before the summary.
        sb.Append( string.Format( "</color> {0,4}db {1}", Mathf.Floor( value ), System.Environment.NewLine ) );
        return sb.ToString();
    }

    /// <summary>
    /// This is only ever raised, by GenerateSoundBar, so the displayed peak is the highest count
    /// since this component was created.
    /// </summary>
    private int maxPlayingCount = 0;

    #region interface
#region base
    public virtual void Init()
    {
        throw new System.NotImplementedException();
    }
    public virtual void UpdateFrame()
    {
        throw new System.NotImplementedException();
    }
    public virtual void LatePlay( int[] indexes )
    {
        throw new System.NotImplementedException();
    }

    public virtual string SpectrumInformation()
    {
        throw new System.NotImplementedException();
    }

    public virtual void UpdateParam()
    {
        throw new System.NotImplementedException();
    }

    public virtual void SendCommand( string command )
    {
        throw new System.NotImplementedException();
    }

#endregion

#region general

    public virtual void Pause( bool pauseFlag )
    {
        throw new System.NotImplementedException();
    }

    public virtual void FadeOut()
    {
        throw new System.NotImplementedException();
    }

    public virtual void FadeIn()
    {
        throw new System.NotImplementedException();
    }

    public virtual void Stop()
    {
        throw new System.NotImplementedException();
    }

    public virtual void Stop( int instanceId )
    {
        throw new System.NotImplementedException();
    }

    public virtual void SetVolume( AudioSystem.MixerGroupType mixerGroupType, float volume, bool registed )
    {
        throw new System.NotImplementedException();
    }

    public virtual void TurnVolume( bool upFlag )
    {
        throw new System.NotImplementedException();
    }

    public virtual void ResetVolume()
    {
        throw new System.NotImplementedException();
    }

    public virtual void SetMute( bool muteFlag )
    {
        throw new System.NotImplementedException();
    }

    public virtual void Reverb( bool reverbFlag )
    {
        throw new System.NotImplementedException();
    }

#endregion

#region cache

    public virtual void LoadCache( string groupName, string fileName )
    {
        throw new System.NotImplementedException();
    }

    public virtual void LoadCache( ulong groupHash, string fileName )
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// These methods are not async, so the stub throws at the call itself rather than through the
    /// returned UniTask.
    /// </summary>
    public virtual UniTask LoadCache( string groupName, string[] fileNames )
    {
        throw new System.NotImplementedException();
    }
    public virtual UniTask LoadCache( ulong groupHash, string[] fileNames )
    {
        throw new System.NotImplementedException();
    }

    public virtual void ReleaseCacheAll()
    {
        throw new System.NotImplementedException();
    }

    public virtual void ReleaseCache()
    {
        throw new System.NotImplementedException();
    }

    public virtual void ReleaseCache( string groupName )
    {
        throw new System.NotImplementedException();
    }

#endregion

#region bgm

    public virtual void PlayBgm( string fileName )
    {
        throw new System.NotImplementedException();
    }

    public virtual void PlayBgm( string introFileName, string loopFileName )
    {
        throw new System.NotImplementedException();
    }

    public virtual void FadeOutBgm( float durationTime )
    {
        throw new System.NotImplementedException();
    }

    public virtual UniTask FadeOutBgmEx( float durationTime )
    {
        throw new System.NotImplementedException();
    }

    public virtual void BgmSpeed( float pitch )
    {
        throw new System.NotImplementedException();
    }

#endregion

#region se

        public virtual void PlaySystemSe( string fileName )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask PlaySystemSeEx( string fileName )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlaySystemVoice( string avatar, string id )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask PlaySystemVoiceEx( string avatar, string id )
        {
            throw new System.NotImplementedException();
        }

        public virtual ulong PlayEventSe( string fileName, bool loopFlag = false, float pan = 0.0f )
        {
            throw new System.NotImplementedException();
        }

        public virtual ulong PlayEventVoice( string avatar, string id, float pan = 0.0f )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask Played( ulong controlId )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask FadeStop( ulong controlId )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlayGameUISe( string fileName )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask PlayGameUISeEx( string fileName )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlaySe( string fileName, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask PlaySeEx( string fileName, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlaySeG( string soundGroup, string fileName, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlaySeG( string soundGroup, string fileName, Vector3 position )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlayVoice( string avatar, string id, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

        public virtual UniTask PlayVoiceEx( string avatar, string id, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

        public virtual bool IsFindChannel( string channelName )
        {
            throw new System.NotImplementedException();
        }

        public virtual bool IsPlayingChannel( string channelName )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlaySeForChannel( string channelName, GameObject targetGameObject, string fileName, float pitch, float volume, float delayTime )
        {
            throw new System.NotImplementedException();
        }

        public virtual void PlaySeLoop( string channelName, string fileName, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

        public virtual void StopChannel( string channelName )
        {
            throw new System.NotImplementedException();
        }

        public virtual void ReleaseChannel( string channelName )
        {
            throw new System.NotImplementedException();
        }
        public virtual void PlayFootsteps( string floorType, string fileName, GameObject targetGameObject )
        {
            throw new System.NotImplementedException();
        }

#endregion

#region Adx2

        public virtual void PlayAdx2Cue( string cueSheet, string cueName, GameObject targetGameObject, float pitch, float volume, float pan )
        {
            throw new System.NotImplementedException();
        }

#endregion
    #endregion
}
