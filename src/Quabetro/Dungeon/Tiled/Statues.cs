/*
 * A statue that can take a role from a situation's actor list, is drawn from the palette's Statues
 * list by variant id and faces opposite to its base rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;

namespace Quabetro.Dungeon.Tiled
{
    public class Statues : Object, IRole, IStandBy, IIdentificationTag, IActor, IVariant, IHeight
    {
        int IVariant.Id { get; set; }
        public int RoleId { get; private set; }
        public string Turn { get; private set; } // 反転の可否


        [Obsolete] public string ScenarioLabel { get; set; } // 削除予定

        string IActor.ActorKey { get; set; } // Asset
        List<string> IIdentificationTag.IdentificationTags { get; } = new List<string>();

        void IRole.Set(List<SituationActors.Types.Actor> actors)
        {
            // RoleId 0 means no role; other values are 1-based, so RoleId 2 reads actors[1] and
            // copies its key and tags.
            if (actors == null || RoleId == 0)
            {
                return;
            }

            var a = actors[RoleId - 1];
            (this as IActor).ActorKey = a.ActorKey;
            (this as IIdentificationTag).SetIdentificationTags(a.Tags);
        }

        public override (UnityEngine.GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // Ids at or beyond the list length throw, and negative ids are clamped to index 0
            // below.
            if ((this as IVariant).Id >= palette.Statues.Count)
            {
                throw new Exception((Game.Marker.D($"Id: {(this as IVariant).Id} の石像はありません.\n{this}")).Text);
            }

            var index = Math.Max(0, (this as IVariant).Id);
            return (palette.Statues[index], string.Empty);
        }
        public override UnityEngine.Quaternion UnityRotate()
        {
            var q = base.UnityRotate();
            // Adds a half turn about Y to the base rotation, e.g. a base yaw of 90° becomes 270°.
            q *= UnityEngine.Quaternion.Euler(0f, 180f, 0f);
            return q;
        }
        public float Height { get; set; }
    }
}
