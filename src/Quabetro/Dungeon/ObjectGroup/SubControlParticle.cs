/*
 * Switches a list of particle systems on or off, skipping null entries.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    [Serializable]
    public class SubControlParticle : SubControlObject<ParticleSystem>
    {
        public override void Process(bool isEnable)
        {
            for (int i = 0; i < ControlObjectList.Count; ++i)
            {
                if (ControlObjectList[i] == null)
                {
                    continue;
                }

                // The emission module is a handle onto the system, so setting enabled on this
                // local copy still changes the system. Turning off clears live particles before
                // stopping, so existing particles vanish at once.
                var shape = ControlObjectList[i].emission;
                shape.enabled = isEnable;

                if (isEnable)
                {
                    ControlObjectList[i].Play();
                }
                else
                {
                    ControlObjectList[i].Clear();
                    ControlObjectList[i].Stop();
                }
            }
        }
    }
}
