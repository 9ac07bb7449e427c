/*
 * Trigger that holds target GameObjects and a settable delay in seconds.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Quabetro.Dungeon
{
    public interface IEventTrigger
    {
        List<GameObject> Targets { get; }
        float DelaySecond { get; set; }
    }
}
