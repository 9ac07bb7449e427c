/*
 * Sets the enabled flag of every collider in a list to one state chosen in the inspector, as an
 * add-on step run through the AddOnProcess override.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ExtraProcess
{
    public class ChangeColliderState : AddOnExtraProcess
    {
        public enum ColliderState
        {
            Enable,
            Disable,

        }
        [Label("設定して欲しいコライダーの状態")]
        public ColliderState TargetState = ColliderState.Disable;
        [Label("制御するコライダー")]
        public List<Collider> TurnOffColliders = new List<Collider>();

        public override void AddOnProcess()
        {
            // Any value other than Enable turns the colliders off, including an enum value outside
            // the two declared ones.
            bool isEnable = TargetState switch
            {
                ColliderState.Enable => true,
                ColliderState.Disable => false,
                _ => false,
            };
            foreach (var col in TurnOffColliders)
            {
                col.enabled = isEnable;
            }
        }
    }
}
