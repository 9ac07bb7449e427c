/*
 * Gives a sibling AudioSource the audio system's Object SE mixer group when it has no output
 * group, retrying each frame until an AudioSystem instance exists and then stopping.
 */
using static TELSALIA.UnityAudioSystem.AudioSystemLib;
using UnityEngine;

public class AudioSystemPatch : MonoBehaviour
{
    AudioSource audioSource_ = null;
    private bool isSetMixer = false;
    void Awake()
    {
        if( audioSource_ == null )
        {
            audioSource_ = gameObject.GetComponent<AudioSource>();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if( isSetMixer == true )
        {
            return;
        }

        if( audioSource_ != null )
        {
            // A source that already has an output group is left unchanged, and the check simply
            // repeats each frame.
            if( audioSource_.outputAudioMixerGroup == null )
            {
                if( MonoSingleton<AudioSystem>.HasInstance )
                {
                    audioSource_.outputAudioMixerGroup = MonoSingleton<AudioSystem>.Instance.AudioSystemForUnity.GetAudioMixerGroup( MixerType.Object, AudioSystem.MixerGroupType.SE );
                    this.isSetMixer = true;
                }
            }
        }
    }
}
