/*
 * Turns each non-null VolumetricLight component in the inherited list on or off through its
 * enabled flag, as directed by EnableObjects or DisableObjects.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    [Serializable]
    public class SubControlVolumetricLight : SubControlObject<VolumetricLights.VolumetricLight>
    {
        public override void Process(bool isEnable)
        {
            for (int i = 0; i < ControlObjectList.Count; ++i)
            {
                if (ControlObjectList[i] == null)
                {
                    continue;
                }

                ControlObjectList[i].enabled = isEnable;
            }
        }
    }
}
