using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Plays a ParticleSystem in step with the timeline by simulating it manually each frame.
/// </summary>
public class PlayableParticleSystem : PlayableBehaviour
{
    private ParticleSystem particleSystem_;
    
    /// <summary>
    /// Initialize must run before playback; until then every callback does nothing because of the
    /// null checks.
    /// </summary>
    public void Initialize(ParticleSystem particleSystem)
    {
        this.particleSystem_ = particleSystem;

        //First, stop the particle system in case it was playing
        particleSystem_.Stop();

        //If the "Auto Random Seed" is enabled, the editor might behave differently.
        //So force a fixed seed instead
        if (particleSystem_.useAutoRandomSeed)
        {
            // A fixed seed makes repeated scrubbing give the same particles; loop is set only when
            // auto seed was enabled.
            particleSystem_.randomSeed = 0;
            particleSystem_.useAutoRandomSeed = false;

            //Make the system loop
			var main = particleSystem.main;
            main.loop = true;
        }
    }


    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (particleSystem_ != null)
        {
            particleSystem_.Play();
        }
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if (particleSystem_ != null)
        {
            particleSystem_.Pause();
        }
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        if (particleSystem_ != null)
        {
            if (!particleSystem_.isPlaying)
            {
                //Make sure the particle system is playing.
                particleSystem_.Play();
            }
            //Manually set the particle system simulation.
            particleSystem_.Simulate(info.deltaTime, true, false);
        }
    }
}
