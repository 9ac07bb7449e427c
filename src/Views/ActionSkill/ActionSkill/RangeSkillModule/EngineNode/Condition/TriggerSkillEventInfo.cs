/*
 * Settings for TriggerSkillEvent: the event key to match, the total count to reach and an optional
 * progress animator; INodeElementImplement links it to TriggerSkillEvent.
 */
using System;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using Zenject;
using Object = UnityEngine.Object;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class TriggerSkillEventInfo:ConditionInfoBase , INodeElementImplement<TriggerSkillEvent>
    {
        /// <summary>
        /// skillObject.SkillEvent(key) hit through
        /// </summary>
        public string Key;
        public int Count;
        public UnityEngine.Animator ProgressAnimator;
        
        /// <summary>
        /// Copies Key and Count only, so the clone's ProgressAnimator is null.
        /// </summary>
        public override IConditionInfo Clone()
        {
            return new TriggerSkillEventInfo()
            {
                Key = Key,
                Count = Count,
            };
        }
    }
}
