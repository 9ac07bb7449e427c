/*
 * A map event trigger that sets up the spawned Dungeon.EventTrigger component from its name,
 * one-shot and start-off settings. Link(IEnumerable) turns up to four target ids into References.
 * Link(GameObject, ...) then collects every IEventInvokable object under those references' spawned
 * objects as trigger targets and passes on the delay. Variant 1 is treated as an area that is
 * mapped onto layer tiles and keeps its prefab scale, while other variants are scaled to the
 * object's footprint.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quabetro.Dungeon.Tiled.Enums;
using Zenject;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// イベントトリガー.
    /// </summary>
    public class EventTrigger : 
        Object, IScalable , ILinkable , IVariant , IRole , IStandBy , IFilterableByConnection, IMappable
    {
        public string EventName; // イベントの名称
        public bool OneShot; // 一度しか実施しないか
        public bool OffAtStart; // 最初はオフにしておくか
        public int Target1 { get; private set; }
        public int Target2 { get; private set; }
        public int Target3 { get; private set; }
        public int Target4 { get; private set; }
        public float DelaySecond { get; private set; }

        public int RoleId { get; private set; }
        public string Turn { get; private set; }
        public HashSet<IObject> References { get; } = new HashSet<IObject>();
        Direction IFilterableByConnection.Dir { get; set; }
        int IVariant.Id { get; set; }

        // マッピング状態.
        int IMappable.Height => 0;
        public HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; private set; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();

        /// <summary>
        /// The variant id indexes EventTriggers directly, without the Id − 1 used by other palette
        /// lists.
        /// </summary>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
            => (palette.EventTriggers[((IVariant)this).Id], null);

        public override void Setup(GameObject g)
        {
            var trigger = g.GetComponentInChildren<Dungeon.EventTrigger>();
            trigger.gameObject.name = "Event: " + EventName;
            trigger.EventName = EventName;
            trigger.OneShot = OneShot;
            if (OffAtStart) 
            {
                // Disabling comes after the name and flags are set, so a trigger that starts off
                // is still fully configured.
                trigger.Disable();
            }
        }

        public void Link(GameObject self, Dictionary<Object, GameObject> objects)
        {
            var trigger = self.GetComponentInChildren<IEventTrigger>();

            // Keeps only spawned objects whose map object is in References and takes the distinct
            // game objects holding an IEventInvokable behaviour. Distinct is applied per
            // reference, not across them.
            var refs = objects.Where(v => References.Contains(v.Key))
                .SelectMany(v => v.Value.GetComponentsInChildren<MonoBehaviour>().Where(a => a is IEventInvokable).Select(b => b.gameObject).Distinct());
            // Appends to the existing Targets list rather than replacing it.
            trigger.Targets.AddRange(refs);
            trigger.DelaySecond = DelaySecond;
        }

        public void Link(IEnumerable<IObject> objects)
        {
            (this as ILinkable).Link(objects, Target1);
            (this as ILinkable).Link(objects, Target2);
            (this as ILinkable).Link(objects, Target3);
            (this as ILinkable).Link(objects, Target4);
        }

        public override string ToString() => base.ToString() + $"\nEventName: {EventName}\nOneShot: {OneShot}";

        void IRole.Set(List<Master.SituationActors.Types.Actor> actors)
        {
            // Nothing happens without actors or when RoleId is 0. RoleId is 1-based, so RoleId 2
            // reads actors[1].Turn.
            if (actors == null || RoleId == 0)
            {
                return;
            }

            Turn = actors[RoleId - 1].Turn;
        }
        void IScalable.Apply(GameObject g)
        {
            // Variant 1 keeps its prefab scale, while others stretch to Scale.x by Scale.y on x
            // and z with y left at 1.
            if (((IVariant)this).Id == 1)
            { 
                return; 
            }
            var scale = new Vector3(Scale.x, 1, Scale.y);
            g.transform.localScale = scale;
        }
        
        void IMappable.Mapping(Layer layer)
        {
            if (((IVariant)this).Id != 1)
            {
                return;
            }

            // Marks the tiles from Position to Position + Scale, using Position.x and Position.y,
            // with value 1 on the layer, and records each layer and tile pair in MappedTile. For
            // example, position (2,3) with scale (4,2) passes x 2 to 6 and y 3 to 5 to Layer.Set.
            var pos = Position;
            var set = layer.Set(x1 : (int)pos.x, x2 :(int)(pos.x + Scale.x), y1 : (int)pos.y, y2 : (int)(pos.y + Scale.y), 1);
            MappedTile.AddRange(set.Select(i => new KeyValuePair<Layer, Vector2Int>(layer, i)));
        }
    }
}
