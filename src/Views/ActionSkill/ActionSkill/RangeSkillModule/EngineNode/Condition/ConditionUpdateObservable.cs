/*
 * Shared event hub that a range skill's conditions subscribe to, plus the token that bounds those
 * subscriptions. In play mode the token ends when SkillObject is destroyed. Outside play mode it
 * comes from one source that is created on the first read, kept in cancel_, and reused on later
 * reads.
 */
using System.Threading;
using Command;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.MessageUpdateEvent;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class ConditionUpdateObservable
    {
        /// <summary>
        /// レンジスキルのObject
        /// 実行ビュールで必要になるので探しに行っている
        /// </summary>
        public GameObject SkillObject;

        /// <summary>
        /// SkillObject must be assigned before this is read in play mode, because the token is
        /// taken from it.
        /// </summary>
        public CancellationToken CancellationToken
        {
            get
            {
                if (Application.isPlaying)
                {
                    return SkillObject.GetCancellationTokenOnDestroy();
                }

                if (cancel_ == null)
                {
                    cancel_ = new CancellationTokenSource();
                }

                return cancel_.Token;
            }
        }
        
        /// <summary>
        /// skill所有者がダメージ受けた通知
        /// </summary>
        public MessageUpdateEvent.MessageUpdateEvent OnSkillOwnerGetDamage = new();
        /// <summary>
        /// collider hit
        /// </summary>
        public MessageUpdateEvent<string> OnColliderHit = new();
        /// <summary>
        /// any skill hit
        /// </summary>
        public MessageUpdateEvent.MessageUpdateEvent OnSkillHit = new();
        /// <summary>
        /// Carries skill event responses to TriggerSkillEvent, which pushes true into
        /// OnDestroyRangeSkill when a response asks for destruction.
        /// </summary>
        public MessageUpdateEvent<EventSkillResponse> OnEventSkill = new();
        public MessageUpdateEvent<bool> OnDestroyRangeSkill = new();
        private CancellationTokenSource cancel_;
    }
}
