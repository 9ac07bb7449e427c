// The audio library's pause component; the audio spectrum overlay prints its state.
using UnityEngine;

namespace TELSALIA
{
    public class PauseSystem : MonoSingleton<PauseSystem>
    {
        public string DebugInformation => $"Pause: {(Time.timeScale == 0f ? "paused" : "running")} (timeScale {Time.timeScale})";
    }
}
