/*
 * Hosts a RangeSkillEngine on a skill game object, built in Awake from serialized build info or
 * supplied through SetEngine. Game events are forwarded into the engine's condition observables:
 * event skills, trigger collisions, skill hits and damage to the owner. Engine process outputs are
 * applied back to the object, covering destroy, clone, stick to hurt box and hit box enabling.
 * Execute sets up the skill data, optionally schedules a timed destroy and starts the engine.
 * Every subscription is tied to the game object's lifetime through AddTo.
 */
using System;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Quabetro.RangeSkill;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using UniRx;
using NaughtyAttributes;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule
{
    public class RangeSkillEx : BaseRangeSkill
    {
        [SerializeField, Label("アニメーター")] Animator animator_;

        RangeSkillEngine engine_;

        /// <summary>
        /// When this is null in Awake, no engine is built and SetEngine must supply one. Execute,
        /// OnTriggerEnter, DoSkillHit and the event skill handler all use engine_ directly.
        /// </summary>
        [SerializeField, HideInInspector] EngineBuilder.EngineBuilder.BuildInfo buildInfo_;

        public RangeSkillEngine Engine => engine_;

        public bool IsEngineExisting => engine_ != null;

        public EngineBuilder.EngineBuilder.BuildInfo EngineBuildInfo
        {
            get { return buildInfo_; }
            set { buildInfo_ = value; }
        }

        private RangeSkillDestroyer autoDestroyer_;

        /// <summary>
        /// The destroyer is created first because the engine's stick handler and Execute both use
        /// it.
        /// </summary>
        private void Awake()
        {
            autoDestroyer_ = new RangeSkillDestroyer(gameObject);
            initBySkillColliders();

            initEngine();

            initGameMessage();
        }

        private void initEngine()
        {
            if (buildInfo_ != null)
            {
                var engine = EngineBuilder.EngineBuilder.CreateEngine(gameObject, buildInfo_);
                SetEngine(engine);
            }
        }


        private void initGameMessage()
        {
            GameMaster.FigureAll.OnEventSkill.Subscribe(onEventSkill).AddTo(gameObject);
        }
        void onEventSkill(EventSkillResponse res)
        {
            engine_.ConditionObservable.OnEventSkill.Update(res);
        }

        public void SetEngine(RangeSkillEngine engine)
        {
            engine_ = engine;

            setEngineObservable();
        }

        /// <summary>
        /// Outside play mode no process outputs are subscribed, so the engine can run in the editor
        /// without destroying or cloning objects.
        /// </summary>
        private void setEngineObservable()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            engine_.ConditionObservable.OnDestroyRangeSkill
                   .Subscribe(onDestroyRangeSkill)
                   .AddTo(gameObject);

            engine_.ProcessInfoPack.OnCloneGameObject
                   .Subscribe(onCloneGameObject)
                   .AddTo(gameObject);

            engine_.ProcessInfoPack.OnStickToHurtBox
                   .Subscribe(onStickToHurtBox)
                   .AddTo(gameObject);

            engine_.ProcessInfoPack.OnSetAllHitBoxEnable
                  .Subscribe(onSetAllHitBoxEnable)
                  .AddTo(gameObject);
        }



        private void onDestroyRangeSkill(bool playAnimation) => doDestroy(playAnimation).Forget();


        /// <summary>
        /// Waits for the Destroy trigger only when requested and an animator is assigned, then
        /// releases the game object.
        /// </summary>
        private async UniTaskVoid doDestroy(bool playAnimation)
        {
            if (playAnimation && animator_ != null)
            {
                await animator_.SetTriggerAsync("Destroy");
            }
            Toybox.Release(gameObject);
        }

        /// <summary>
        /// The clone is started with this skill's data and 0 frames, which in this class's Execute
        /// schedules no timed destroy.
        /// </summary>
        private void onCloneGameObject(CloneGameObjectResult result)
        {
            if (result.CloneResult.TryGetComponent<BaseRangeSkill>(out var skill))
            {
                skill.Execute(skillInfo_, 0);
            }
        }

        /// <summary>
        /// Sticking to a hurt box cancels the timed destroy, so the object stays until something
        /// else removes it.
        /// </summary>
        private void onStickToHurtBox(StickOnHurtBoxResult result)
        {
            autoDestroyer_.CancelDestroy();
        }

        private void onSetAllHitBoxEnable(bool enable)
        {
            if (enable)
            {
                enableCollider();
            }
            else
            {
                disableCollider();
            }

        }



        /// <summary>
        /// An activeFrame of 0 or less schedules no automatic destroy. The engine start is
        /// fire-and-forget.
        /// </summary>
        public override void Execute(SkillEntity.Data info, int activeFrame)
        {
            initBySkillEntity(info);

            if(activeFrame > 0)
            {
                autoDestroyer_.DestroyAfterFrame(gameObject, activeFrame);
            }


            engine_.Start().Forget();
        }

        /// <summary>
        /// Only the other collider's tag reaches the engine's conditions.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            engine_.ConditionObservable.OnColliderHit.Update(other.tag);
        }

        /// <summary>
        /// The owner-damage and own-hit checks are independent, so one response can trigger both.
        /// The last hit figure and hurt box are stored before OnSkillHit fires, so subscribers read
        /// the new values. If no hurt box is found, the previous LastHitHurtBox is kept.
        /// </summary>
        public override void DoSkillHit(BeSkillHitResponse res)
        {
            if (isSameOwnerFigureId(res.FigureId) && res.SkillContext.ActionSkill.IsDamage)
            {
                engine_.ConditionObservable.OnSkillOwnerGetDamage.Update();
            }


            if (isSameSkillContextId(res.SkillContextId))
            {
                engine_.ProcessInfoPack.LastHitFigureId.Set(res.FigureId);

                if (tryGetHurtBox(res.FigureId, out Collider col))
                {
                    engine_.ProcessInfoPack.LastHitHurtBox = col;
                }

                engine_.ConditionObservable.OnSkillHit.Update();
            }

        }


        public override void DoRemoveSkill(RemoveRangeSkillEventResponse res)
        {
            removeGameObject(res, gameObject);
        }
    }
}
