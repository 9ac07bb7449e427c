/*
 * Holds the state of one fade: a mode, start and end volumes, a duration and an elapsed timer that
 * the owner advances each frame. StartFade picks FadeOut or FadeIn by comparing the two volumes
 * and zeroes the timer. Volume interpolates while ActiveTimer holds, and EndTimer returns to
 * Default with the timer parked at float.MaxValue.
 */
using UnityEngine;

namespace TELSALIA.UnityAudioSystem
{
    public class FadeData
    {
        public enum ProcessMode
        {
            Default,
            /// <summary>
            /// オーディオが流れるまで待ち
            /// 現在は使ってない処理
            /// </summary>
            PlayWait,
            FadeIn,
            FadeOut,
        }

        public ProcessMode processMode = ProcessMode.Default;
        public float startVolume = 1f;
        public float endVolume = 0f;
        /// <summary>
        /// MaxValue keeps ActiveTimer false whenever no fade is running.
        /// </summary>
        public float timeCount = float.MaxValue;
        public float durationTime = 0f;
        /// <summary>
        /// Only a fade-out can set this; StartFade clears it for a fade-in.
        /// </summary>
        public bool IsAudoClose = false;

        public bool IsFade
        {
            get
            {
                return (processMode == ProcessMode.FadeIn || processMode == ProcessMode.FadeOut);
            }
        }

        public bool ActiveTimer
        {
            get
            {
                return (timeCount < durationTime);
            }
        }

        public float Volume
        {
            get
            {
                // Linear in elapsed time: start 1, end 0, duration 2 and timeCount 0.5 give 0.75.
                // A zero duration makes ActiveTimer false at once, so the owner skips this and
                // applies endVolume.
                return Mathf.Lerp(startVolume, endVolume, (timeCount / durationTime));
            }
        }

        public void AddTimer(float deltaTime)
        {
            timeCount += deltaTime;
        }

        public void StartFade(float startVolume, float endVolume, float durationTime, bool endClose=false)
        {
            // Equal volumes leave every field unchanged, so no fade starts.
            if (startVolume > endVolume)
            {
                this.processMode = ProcessMode.FadeOut;
                this.startVolume = startVolume;
                this.endVolume = endVolume;
                this.durationTime = durationTime;
                this.timeCount = 0.0f;
                this.IsAudoClose = endClose;
            }
            else if(startVolume < endVolume)
            {
                this.processMode = ProcessMode.FadeIn;
                this.startVolume = startVolume;
                this.endVolume = endVolume;
                this.durationTime = durationTime;
                this.timeCount = 0.0f;
                this.IsAudoClose = false;
            }
        }

        public void EndTimer()
        {
            this.timeCount = float.MaxValue;
            this.processMode = ProcessMode.Default;
        }
    }
}
