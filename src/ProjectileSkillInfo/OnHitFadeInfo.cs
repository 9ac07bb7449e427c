using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectileSkillInfo
{
    /// <summary>
    /// Inspector settings for shrinking a projectile's parts away after a hit. TargetFigureId is set
    /// at the hit (0 = no figure was hit).
    /// </summary>
    [Serializable]
    public class OnHitFadeInfo
    {
        public bool fadeOnHit_;
        public List<GameObject> fadeObjList_ = new List<GameObject>();
        public float defaultFadeSecond_;
        public float hitPlayerFadeSecond_;
        public float hitFigureFadeSecond_;

        public int TargetFigureId { get; set; }
    }
}
