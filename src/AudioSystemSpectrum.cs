/*
 * Rebuilds a debug text every LateUpdate and writes it into the Text on this object. The text
 * joins the audio system's debug line, the channel information, an optional cache summary and
 * pause-system information when that system exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;


public class AudioSystemSpectrum : MonoBehaviour
{
    private Text textArea;

    void Start()
    {
        textArea = this.GetComponent<Text>();
    }

    StringBuilder sb = new StringBuilder();

    void LateUpdate()
    {
        sb.Clear();
        sb.AppendLine( "<color=yellow>Audio " + MonoSingleton<AudioSystem>.Instance.DebugInformation + "</color> " );
        sb.AppendLine( MonoSingleton<AudioSystemInformation>.Instance.ChannelInformation );
        var cacheInfo = CacheInformation();
        if( cacheInfo != "" )
        {
            sb.AppendLine( "<color=yellow>cache:" + cacheInfo + "</color> " );
        }
        if( MonoSingleton<TELSALIA.PauseSystem>.Instance )
        {
            sb.AppendLine( MonoSingleton<TELSALIA.PauseSystem>.Instance.DebugInformation );
        }

        textArea.text = sb.ToString();
    }


    System.Reflection.MethodInfo methodCache = null;
    bool checkedCache = false;
    string CacheInformation()
    {
        if( checkedCache == false )
        {
            // The reflection lookup for a parameterless public CacheInformation method on the
            // backend runs once. checkedCache stops further lookups when the method is absent, and
            // an empty result leaves out the cache line.
            methodCache = MonoSingleton<AudioSystem>.Instance.audioSystem_.GetType().GetMethod( "CacheInformation", new System.Type[] { } );
            checkedCache = true;
        }

        if( methodCache != null )
        {
            return (string)methodCache.Invoke( MonoSingleton<AudioSystem>.Instance.audioSystem_, null );
        }else
        {
            return "";
        }
    }
}
