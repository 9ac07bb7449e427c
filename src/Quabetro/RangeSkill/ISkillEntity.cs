using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.RangeSkill
{
    /// <summary>
    /// Read-only view of a skill's configured data and its hurt-box info keyed by int. It offers
    /// checks for whether a given figure touches a hurt box and whether a wall blocks a target
    /// point, optionally measured from a given transform.
    /// </summary>
    public interface ISkillEntity
    {
        /// <summary>
        /// スキルに設定された各種数値
        /// </summary>
        SkillEntity.Data Info { get; }

        /// <summary>
        /// ダメージ判定の情報
        /// </summary>
        IReadOnlyDictionary<int, SkillEntity.HurtBoxInfo> HurtBoxData { get; }
        
        /// <summary>
        /// 対象がダメージ判定に接触しているか
        /// </summary>
        bool HasHurtHit(int figureId);
        
        /// <summary>
        /// 対象の地点がスキルを遮っていないか
        /// </summary>
        bool IsBlockedByWall(Vector3 targetPosition, Transform self = null);
    }
}
