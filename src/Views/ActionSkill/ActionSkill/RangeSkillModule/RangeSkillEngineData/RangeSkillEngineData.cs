/*
 * Asset that stores a cloned engine build info for saving and later reading through BuildInfo.
 */
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode;
using UnityEngine;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.RangeSkillEngineData
{
    public class RangeSkillEngineData : ScriptableObject
    {

        [SerializeField, HideInInspector] EngineBuilder.EngineBuilder.BuildInfo buildInfo_;
        public EngineBuilder.EngineBuilder.BuildInfo BuildInfo { get => buildInfo_; }

        /// <summary>
        /// Stores the result of Clone, not the caller's instance.
        /// </summary>
        public void SetData(EngineBuilder.EngineBuilder.BuildInfo buildInfo) => buildInfo_ = buildInfo.Clone();
    }

}
