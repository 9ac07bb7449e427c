/*
 * Shows or hides two debug child objects from inspector toggles, and deactivates itself at start
 * when the audio service is disabled. While the audio system runs and the level view is on, it
 * copies the backend's spectrum text into ChannelInformation every LateUpdate for other components
 * to read.
 */
using UnityEngine;


public class AudioSystemInformation : MonoSingleton<AudioSystemInformation>
{
    string channelInformation_;
    public string ChannelInformation
    {
        get
        {
            return this.channelInformation_;
        }
    }

    [SerializeField]
    private bool showAudioLevelView_ = false;
    [HideInInspector]
    private bool? showAudioLevelViewOld_ = null;

    [SerializeField]
    private bool showAudioListenerView_ = false;
    [HideInInspector]
    private bool? showAudioListenerViewOld_ = null;

    void OnValidate()
    {
        if( showAudioLevelViewOld_ != showAudioLevelView_ )
        {
            showAudioLevelViewOld_ = showAudioLevelView_;
            // The child is looked up by name; if it is missing, the toggle is recorded but nothing
            // is shown or hidden.
            var tr = this.gameObject.transform.Find( "AudioSystemSpectrum" );
            if( tr != null )
            {
                tr.gameObject.SetActive( showAudioLevelView_ );
            }
        }

        if( showAudioListenerViewOld_ != showAudioListenerView_ )
        {
            showAudioListenerViewOld_ = showAudioListenerView_;
            var tr = this.gameObject.transform.Find( "AudioListenerPoint" );
            if( tr != null )
            {
                tr.gameObject.SetActive( showAudioListenerView_ );
            }
        }
    }

    void Start()
    {
        if( AudioSystem.EnableService == false )
        {
            this.gameObject.SetActive( false );
        }
    }

    void LateUpdate()
    {
        // When the level view is off, ChannelInformation keeps its last text instead of being
        // cleared.
        if( MonoSingleton<AudioSystem>.Instance.IsRunning && showAudioLevelView_ == true )
        {
            channelInformation_ = MonoSingleton<AudioSystem>.Instance.audioSystem_.SpectrumInformation();
        }
    }
}
