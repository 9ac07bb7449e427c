/*
 * Hit reaction that releases the hit target through Toybox immediately, with no fade.
 */
using Game;
using UnityEngine;
using Utage;

namespace ProjectileSkillInfo
{
    public class RemoveReaction : HitReaction
    {
        public void DoReaction(GameObject target)
        {
            Toybox.Release(target);
        }
    }
}
