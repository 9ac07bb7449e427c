using Quabetro.GameMapScene;
using IllusionScene;
using Toybox.Projectile;
using Game;
using UnityEngine;
using Utage;
using Views.Battle.Domain.Attacks;

namespace ProjectileSkillInfo
{
    public class RemoveReaction : HitReaction
    {
        /// <summary>
        /// Releases the projectile at once on hit.
        /// </summary>
        public void DoReaction(GameObject target)
        {
            Toybox.Release(target);
        }
    }
}
