/*
 * Activates or deactivates every non-null GameObject in the inherited control list whenever
 * EnableObjects or DisableObjects routes into Process.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    [Serializable]
    public class SubControlGameObject : SubControlObject<GameObject>
    {
        public override void Process(bool isEnable)
        {
            for (int i = 0; i < ControlObjectList.Count; ++i)
            {
                if (ControlObjectList[i] == null)
                {
                    continue;
                }

                ControlObjectList[i].SetActive(isEnable);
            }
        }
    }
}
