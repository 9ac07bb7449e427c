/*
 * An elevator object that links to one target object by id and, once spawned, points its
 * LiftGimmick at that target. The IObject Link fills References from Target. The GameObject Link
 * then takes the first reference and sets the lift's end point to that target's Unity position
 * raised by Height. It overrides the lift speed only when SpeedPerSecond is positive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// エレベーター.
    /// </summary>
    public class Elevator:
        Object, ILinkable , IHeight
    {
        public HashSet<IObject> References { get; set; } = new HashSet<IObject>();
        public int Target { get; set; }
        public float Height { get; set; } = 0.15f;
        public float SpeedPerSecond { get; set; }

        void ILinkable.Link(IEnumerable<IObject> objects) => (this as ILinkable)?.Link(objects, Target);

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) 
            => (palette.Elevator, string.Empty);

        void ILinkable.Link(GameObject self, Dictionary<Object, GameObject> objects)
        {
            if (!self.TryGetComponent<LiftGimmick>(out var lift))
            {
                return;
            }

            var target = References.First() as Object;
            lift.endPoint_ = target.UnityPosition() + Vector3.up * Height;
            if (SpeedPerSecond > 0)
            {
                lift.SpeedPerSecond = SpeedPerSecond;
            }
        }
    }
}
