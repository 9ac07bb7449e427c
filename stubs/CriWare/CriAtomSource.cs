// Stand-in for CRI ADX2's CriAtomSource (CriWare): a component that plays its cue through a CriAtomExPlayer; no sound.
using System;
using UnityEngine;

namespace CriWare
{
    public class CriAtomSource : MonoBehaviour
    {
        public enum Status { Stop, Prep, Playing, PlayEnd, Error }

        public string cueSheet = "";
        public string cueName = "";
        public float volume = 1f;

        [field: NonSerialized] public CriAtomExPlayer player { get; } = new CriAtomExPlayer();
        [field: NonSerialized] public CriAtomEx3dSource source { get; } = new CriAtomEx3dSource();

        public Status status => (Status)player.GetStatus();

        public CriAtomExPlayback Play() => player.Start();

        public void Stop() => player.Stop();
    }
}
