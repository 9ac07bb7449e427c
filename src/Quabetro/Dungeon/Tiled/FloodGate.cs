/*
 * Flood gate tile that, when linked, sends its event trigger to the GameObjects of every
 * referenced object and starts open when IsOpen is set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class FloodGate : Object, IOwner, ILinkable, IHeight
    {
        HashSet<IObject> ILinkable.References { get; } = new HashSet<IObject>();

        HashSet<int> IOwner.Members { get; } = new HashSet<int>();

        public bool IsOpen { get; private set; }

        float IHeight.Height { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) =>
            (palette.FloodGate, string.Empty);

        void ILinkable.Link(GameObject self, Dictionary<Object, GameObject> objects)
        {
            var linkable = (this as ILinkable);
            var eventTrigger = self.GetComponent<IEventTrigger>();
            // Only entries whose Object key is in References are added, so a reference without a
            // built GameObject is skipped.
            eventTrigger.Targets.AddRange(objects
                .Where(v => linkable.References.Contains(v.Key))
                .Select(v => v.Value));

            // OpenImmediate is invoked after the targets are wired, so the gate starts open.
            if (IsOpen)
                self.GetComponent<IWorker>().InvokeEvent("OpenImmediate");
        }
    }
}
