/*
 * Mutable state that a range skill's process nodes share from creation to teardown: the skill
 * object, the last hurt box and figure hit, and events for cloning objects, sticking to hurt boxes
 * and toggling all hit boxes.
 */
using Game;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.MessageUpdateEvent;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode
{
    /// <summary>
    /// skill生成から解体まで に使う情報
    /// </summary>
    public class ProcessInfoPack
    {
        public GameObject SkillObject;
        public Collider LastHitHurtBox;
        public UniqueId LastHitFigureId = new(0);
        public MessageUpdateEvent<CloneGameObjectResult> OnCloneGameObject = new();
        public MessageUpdateEvent<StickOnHurtBoxResult> OnStickToHurtBox = new();
        public MessageUpdateEvent<bool> OnSetAllHitBoxEnable = new();
    }
}
