using UnityEngine;

namespace ProjectileSkillInfo
{
    /// <summary>
    /// What a projectile does to itself when it hits (FadeReaction, RemoveReaction).
    /// </summary>
    public interface HitReaction
    {
        void DoReaction(GameObject target);
    }
}
