/*
 * Faucet tile that dispenses items and is always placed against a wall side. Validate limits
 * Rotate to the right-angle values, UnityPrefab picks a palette entry by variant Id, and
 * UnityRotate and UnityPosition turn and push the model so it sits at the edge its rotation faces.
 */
using System;
using System.Linq;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Faucet : Object, IFilterableByConnection, ISingleGroup, IDispenser, IItemLot, IVariant, IRoomGroup
    {
        int IVariant.Id { get; set; }

        Direction IFilterableByConnection.Dir { get; set; }

        public int SingleGroupId { get; set; }

        public bool IsNeedUnlockCallingByPlayer { get; set; }

        // IItemLot =====================

        int IItemLot.Prob { get; set; }

        int IItemLot.Lottery { get; set; }

        int IItemLot.Fixed { get; set; }

        // ==============================

        public override bool Validate(IValidatable.Reference reference = null)
        {
            // Any other angle, such as 45, throws here, so later steps only ever see 0, 90, 180,
            // 270 or 360.
            switch (Rotate)
            {
                case 0:
                case 90:
                case 180:
                case 270:
                case 360:
                    break;
                default:
                    throw new Exception(Game.Marker.D($"蛇口は以下のいずれかの回転角でなければなりません（0 or 90 or 180 or 270 or 360）.\n{this}").Text);
            }
            return true;
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // An Id at or past the palette count throws; a negative Id falls through and is
            // clamped to entry 0 below, so -1 gives Faucet[0].
            if (((IVariant)this).Id >= palette.Faucet.Count)
                throw new Exception(Game.Marker.D($"Id:{((IVariant)this).Id}のオブジェクトはありません.\n{this}").Text);

            var idx = Math.Max(0, ((IVariant)this).Id);
            return (palette.Faucet[idx], string.Empty);
        }

        /// <summary>
        /// The extra 180 degrees flips the model; Rotate 90 with offset 0 gives a yaw of 270.
        /// </summary>
        public override Quaternion UnityRotate() => Quaternion.Euler(0, Rotate + RotateOffset + 180, 0);

        public override Vector3 UnityPosition()
        {
            var pos = base.UnityPosition();
            var diff = Vector3.zero;
            // Pushes the faucet 0.75 units toward the side its rotation faces; Rotate 90 moves it
            // +0.75 on x, and Rotate 180 moves it -0.75 on z.
            switch (Rotate)
            {
                case 0: pos.z += 0.75f; break;
                case 90: pos.x += 0.75f; break;
                case 180: pos.z -= 0.75f; break;
                case 270: pos.x -= 0.75f; break;
            }
            return pos + diff;
        }
    }
}
