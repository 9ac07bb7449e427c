/*
 * Flies a projectile skill object under physics and reacts when it hits a figure, a wall or the
 * ground. Awake adds a Rigidbody with gravity off and starts looping shake tweens on ShakeTrails.
 * Execute spawns the muzzle effect, schedules a timed release and sets the starting velocity,
 * either straight or on a parabola. Figure hits arrive through DoSkillHit, and wall or ground hits
 * arrive through trigger callbacks; both lead to onHitReaction. cancelDestroyByFrameSource_ is
 * shared by the timed release, the stick branch and OnDestroy. GetBuildInfo describes the same
 * behaviour as a node graph for the newer engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Quabetro.Middleware;
using Game;
using NaughtyAttributes;
using TNRD;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.RangeSkillEngineData;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.NodeGraphData;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process;
using Command;
using static Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder.EngineBuilder;

namespace Quabetro.RangeSkill
{
    [Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
    public class ProjectileRangeSkill : BaseRangeSkill, IRangeSkillData
    {
        [Header("存在するフレーム数")] public int ActiveFrame = 0;
        [Header("弾のスピード")] public float Speed;
        [SerializeField, Label("放物線を使うか")] private bool useParabola_;
        [SerializeField, Label("放物線の高さ"), ShowIf(nameof(useParabola_))] private float parabolaHeight_;
        [SerializeField, Label("放物線の距離"), ShowIf(nameof(useParabola_))] private float parabolaDistance_;
        [SerializeField, Label("当たった時のフェイドデータ")] private ProjectileSkillInfo.OnHitFadeInfo onHitFadeInfo_;
        [Label("当たる時にActive Offオブジェクト"), AllowNesting] [SerializeField]
        private List<GameObject> setInactiveObjList_;
        [Header("スキルの発動時に表示するプレハブ")] public GameObject MuzzlePrefab;
        [Header("スキルがヒット時に表示するプレハブ")] public GameObject HitPrefab;
        [SerializeField, ShowIf(nameof(hitPrefabExist_)), Label("壁にぶつかった時にプレハブを再生するか")]
        private bool playHitPrefabWhenHitWall_;
        public List<GameObject> Trails;
        [Header("石玉が飛んでいるとき、空気の摩擦でゆらゆらしている空気の線の効果")] public List<Transform> ShakeTrails;

        /// <summary>
        /// Also drives the ShowIf on playHitPrefabWhenHitWall_, so that flag is only editable while
        /// a hit prefab is assigned.
        /// </summary>
        private bool hitPrefabExist_ => !HitPrefab.IsNull();

        /// <summary>
        /// Cancelling this stops only destroyByFrame. The gravity correction loop uses the destroy
        /// token instead.
        /// </summary>
        private CancellationTokenSource cancelDestroyByFrameSource_ = new();
        private Rigidbody rigidbody_;

        private void Awake()
        {
            // The body starts without gravity so that a straight shot keeps its height;
            // getVelocity turns gravity on only for parabolas.
            rigidbody_ = gameObject.AddComponent<Rigidbody>();
            rigidbody_.useGravity = false;

            initBySkillColliders();

            foreach (var shakeTrail in ShakeTrails)
            {
                if (shakeTrail.IsNull())
                {
                    Logger.LogError("ShakeTrails の中に空オブジェクトが設定されている！", $"{GetType()}");
                    continue;
                }

                // Each trail gets its own random duration (5 to 8 s), strength (0.01 to 0.12) and
                // vibrato, and then yoyos forever until stopTrail kills it on hit.
                shakeTrail.DOShakePosition(UnityEngine.Random.Range(5f, 8f), UnityEngine.Random.Range(0.01f, 0.12f),
                        UnityEngine.Random.Range(1, 4), 90, false)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetAutoKill();
            }
        }

        public override void Execute(SkillEntity.Data info, int activeFrame)
        {
            initBySkillEntity(info);

            //Prefab生成
            if (!MuzzlePrefab.IsNull())
            {
                // The effect is not parented, so it stays at the launch point while the projectile
                // moves on.
                var vfx = Instantiate(MuzzlePrefab, transform.position, Quaternion.identity);
                vfx.transform.forward = gameObject.transform.forward;
                var ps = vfx.GetComponent<ParticleSystem>();
                if (!ps.IsNull())
                {
                    Destroy(vfx, ps.main.duration);
                }
                else
                {
                    // When the prefab root has no ParticleSystem, the lifetime comes from the
                    // first child's system.
                    var psChild = vfx.transform.GetChild(0).GetComponent<ParticleSystem>();
                    Destroy(vfx, psChild.main.duration);
                }
            }

            //存在フレーム
            if (activeFrame <= 0)
            {
                // A non-positive argument falls back to the serialized ActiveFrame. If that is
                // also zero or less, no timed release is scheduled and the projectile lives until
                // it hits or is removed.
                activeFrame = ActiveFrame;
            }

            if (activeFrame > 0)
            {
                destroyByFrame(activeFrame).Forget();
            }

            //ベロシティに初速度を格納
            rigidbody_.velocity = getVelocity();
        }

        /// 最初の速度を計算する
        Vector3 getVelocity()
        {
            //放物線
            if (useParabola_)
            {
                //投射物が到達するまでの時間
                var flyingTime = parabolaDistance_ / Speed;

                //放物線の頂点の時間
                var parabolaTopTime = flyingTime / 2;

                //最初の初速度の Y
                var vy = parabolaHeight_ * 2 / parabolaTopTime;

                // The vertical part is overwritten just below, so the horizontal speed stays Speed
                // only when forward is level. Example: distance 10 and speed 5 give a flying time
                // of 2 and a top time of 1; a height of 2 then gives vy = 4.
                var velocity = (transform.forward.normalized * Speed);
                velocity.y = vy;


                //初期のRIgitのGravityは0にして上で求めた初速度で発射そして、
                //空に向かって飛ばした後、Rigit に飛ぶ力を加えて、地面の引力を掛けていく。
                var gravity = vy / parabolaTopTime;
                // The fall rate is chosen so vertical speed reaches zero at the top time, and the
                // peak is then vy·top/2 = height. With vy 4 and top 1, the gravity is 4.
                correctionRigidGravity(gravity).Forget();
                // Engine gravity is switched on and then cancelled by the correction force, so the
                // net pull is the computed gravity rather than Physics.gravity.
                rigidbody_.useGravity = true;

                return velocity;
            }
            else
            {
                return transform.forward.normalized * Speed;
            }
        }

        private async UniTask correctionRigidGravity(float gravity)
        {
            // Engine gravity adds mass·Physics.gravity every step, so this force removes it and
            // applies the custom value. Example: mass 1, Physics.gravity.y −9.81 and gravity 4
            // give +5.81, for a net of −4.
            var inGravity = gravity * rigidbody_.mass;
            var physicsGravity = Physics.gravity * rigidbody_.mass;
            var correctionForce = new Vector3(0, -inGravity - physicsGravity.y, 0);

            //補正をかける。
            while (true)
            {
                // The force applies for every physics step until the object is destroyed, at which
                // point the token ends the loop.
                rigidbody_.AddForce(correctionForce);
                await UniTask.WaitForFixedUpdate(this.GetCancellationTokenOnDestroy());
            }
        }

        //ActiveFrame数たったら、オブジェクト削除
        async UniTaskVoid destroyByFrame(int activeFrame)
        {
            // The count is in FixedUpdate ticks, not rendered frames. If the token is cancelled,
            // the await throws and the release is skipped.
            await UniTask.DelayFrame(activeFrame, PlayerLoopTiming.FixedUpdate,
                cancelDestroyByFrameSource_.Token);
            Toybox.Release(gameObject);
        }

        public override void DoSkillHit(BeSkillHitResponse res)
        {
            // Responses for other skill instances are ignored.
            if (isSameSkillContextId(res.SkillContextId))
            {
                if (Trails.Valid() || ShakeTrails.Valid())
                {
                    stopTrail();
                }

                if (hitPrefabExist_)
                {
                    destroyHitPrefab();
                }

                // The hurt box found for the figure becomes the collider that a sticky projectile
                // attaches to.
                if (tryGetHurtBox(res.FigureId, out var hurtBox))
                {
                    onHitReaction(hurtBox, res.FigureId);
                }
            }
        }

        /// 空気の摩擦と魔法の効果、当たった瞬間は消す
        void stopTrail()
        {
            foreach (var shakeTrail in ShakeTrails)
            {
                if (shakeTrail.IsNull())
                {
                    Logger.LogError("ShakeTrails の中に空オブジェクトが設定されている！", $"{GetType()}");
                    continue;
                }

                // Passing true completes the shake tween rather than freezing it midway.
                shakeTrail.DOKill(true);
            }

            foreach (var trail in Trails)
            {
                if (trail.IsNull())
                {
                    Logger.LogError("Trails の中に空オブジェクトが設定されている！", $"{GetType()}");
                    continue;
                }

                // Unparenting leaves the trail where it is instead of dragging it to the hit point
                // or destroying it with the projectile.
                trail.transform.parent = null; //当たった時に空気の摩擦効果が残らなくなるように

                var psTrail = trail.GetComponent<ParticleSystem>();
                if (!psTrail.IsNull())
                {
                    // Stop halts new emission. The delay below adds the longest particle lifetime,
                    // so particles already out can finish before the object is destroyed. Trails
                    // without a ParticleSystem are only unparented.
                    psTrail.Stop();

                    //効果が綺麗に消えてから破棄したかったので、歩く時間掛けています。
                    var duration = psTrail.main.duration + psTrail.main.startLifetime.constantMax;
                    Destroy(psTrail.gameObject, duration);
                }
            }
        }

        /// <summary> 壁に当たるときと敵にぶつかるとき、出力するパーティクルがある </summary>
        void destroyHitPrefab()
        {
            // This spawns the hit effect at the projectile's pose; nothing here is destroyed
            // except the spawned copy on a timer.
            var hitVfx = Instantiate(HitPrefab, transform.position, transform.rotation);
            if (hitVfx.TryGetComponent<ParticleSystem>(out var ps))
            {
                Destroy(hitVfx, ps.main.duration);
            }
            else
            {
                var psChild = hitVfx.transform.GetChild(0).GetComponent<ParticleSystem>();
                Destroy(hitVfx, psChild.main.duration);
            }

            //でかいスキル演出とかする人のための仕組みです。
            if (hitVfx.TryGetComponent<BaseRangeSkill>(out var rangeSkill))
            {
                // Passing 0 makes the spawned skill use its own default frame count, and it reuses
                // this projectile's skill info.
                rangeSkill.Execute(skillInfo_, 0);
            }
        }

        void onHitReaction(Collider collider, int targetFigureId = 0)
        {
            // Stopping here halts straight shots. The gravity correction keeps running until
            // destroy.
            rigidbody_.velocity = Vector3.zero;
            disableCollider();

            // Wall and ground hits pass no figure id, so checkMap stays true and a sticky
            // projectile sticks to walls. For a figure, checkMap is true only when the figure is
            // not a map object.
            var checkMap = true;
            if (targetFigureId.IsValid())
            {
                var figure = GameMaster.ReadField.GetFigure(targetFigureId);
                checkMap = !figure.IsMapObject;
            }

            //処理の分岐
            if (gameObject.TryGetComponent<StickySkill>(out var stick) & checkMap)
            {
                //くっつく処理をするなら、DestroyByFrame は考慮しない
                cancelDestroyByFrameSource_.Cancel();

                stick.StickToTarget(collider);
            }
            else
            {
                var reaction = getHitReactionByInspectorSetting(targetFigureId);
                reaction.DoReaction(gameObject);
            }

            // This loop variable hides the component's gameObject property within the loop.
            foreach (var gameObject in setInactiveObjList_)
            {
                gameObject.SetActiveEx(false);
            }
        }

        ProjectileSkillInfo.HitReaction getHitReactionByInspectorSetting(int hitFigureId)
        {
            if (onHitFadeInfo_.fadeOnHit_)
            {
                // This writes into the serialized fade settings before the reaction is built from
                // them, so the last hit's target stays stored.
                onHitFadeInfo_.TargetFigureId = hitFigureId;
                return new ProjectileSkillInfo.FadeReaction(onHitFadeInfo_);
            }

            // A projectile without fade on hit is simply removed.
            return new ProjectileSkillInfo.RemoveReaction();
        }

        public override void DoRemoveSkill(RemoveRangeSkillEventResponse res) => removeGameObject(res, gameObject);

        void OnTriggerEnter(Collider other)
        {
            onHitCollider(other);
        }

        /// <summary>
        /// The Stay callback repeats the wall or ground check for every physics step that the
        /// trigger keeps overlapping.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            onHitCollider(other);
        }

        void onHitCollider(Collider collider)
        {
            // Only colliders on the Field layer count, and among those only walls or ground.
            // Figures are handled by DoSkillHit.
            if (collider.gameObject.layer == LayerMask.NameToLayer("Field"))
            {
                if (AppUtil.IsWall(collider) || AppUtil.IsGround(collider))
                {
                    onHitReaction(collider);

                    if (hitPrefabExist_ && playHitPrefabWhenHitWall_)
                    {
                        // This wall effect is opt-in, whereas a figure hit always spawns the hit
                        // prefab when one is set.
                        destroyHitPrefab();
                    }
                }
            }
        }

        private void OnDestroy()
        {
            //Projectile 感知不可にしても DestroyFrame が残ることがあるため、OnDestroy で削除
            cancelDestroyByFrameSource_.Cancel();
        }

        #region EditorSupport

        public BuildInfo GetBuildInfo()
        {
            // Both graph nodes use this type name. The outer node runs the start path, and its
            // element node holds the auto-destroy, skill-hit and wall-hit paths.
            var noStickType = "SkillNode";
            var paths = new List<NodePathInfo>();
            var frameDestroyPath = autoDestroyPath();
            if (frameDestroyPath != null)
            {
                // The path is left out when ActiveFrame is not positive, matching Execute, which
                // then schedules no timed release.
                paths.Add(frameDestroyPath);
            }
            
            paths.Add(skillHitPath());
            paths.Add(hitWallPath());

            var projectileInfo = new NodeInfo(noStickType, paths, null);
            
            var startNode = new NodeInfo(noStickType, new List<NodePathInfo>(){noConditionPath()}, new NodeGraphData<NodeInfo>(){ElementInfo = projectileInfo});

            return new BuildInfo(new NodeGraphData<NodeInfo>(){ElementInfo = startNode});
        }

        /// The objects of the shake trails that the start path shakes and the hit path stops.
        List<GameObject> shakeTrailObjects() => ShakeTrails.Where(t => t != null).Select(t => t.gameObject).ToList();

        NodePathInfo skillHitPath()
        {
            // This path fires on the first skill hit. Its steps mirror DoSkillHit: stop the
            // shakes, spawn the hit prefab, stop and disable, then end the projectile.
            var hitInfo = new SkillCountInfo() {Count = 1};
            var hitProcess = new List<INodePathProcessInfo>();
            if (ShakeTrails.Valid())
            {
                var trailInfo = new GameObjectShakeInfo() {IsStop = true, Target = shakeTrailObjects()};
                hitProcess.Add(trailInfo);
            }

            if (HitPrefab != null)
            {
                var hitPrefabInfo = new CloneGameObjectInfo() {CloneResource = HitPrefab};
                hitProcess.Add(hitPrefabInfo);
            }

            hitProcess.AddRange(getHitProcess());

            // The ending follows onHitReaction's priority: stick first, then fade, and otherwise
            // release.
            if (gameObject.TryGetComponent<StickySkill>(out var stickySkillComp))
            {
                var stickInfo = new StickOnHurtBoxInfo()
                    {Sticker = gameObject, StickerScaleRate = stickySkillComp.ResetSize, InactiveObjectList = stickySkillComp.CloseObjectList, KeepStickFrame = stickySkillComp.StickFrame};
                hitProcess.Add(stickInfo);
            }
            else if (onHitFadeInfo_.fadeOnHit_ && onHitFadeInfo_.fadeObjList_.Valid())
            {
                var fade = new GameObjectFadeInfo()
                {
                    Target = onHitFadeInfo_.fadeObjList_, FadeInfo = new SerializableInterface<IFadeTypeInfo>(),
                    Second = onHitFadeInfo_.defaultFadeSecond_
                };
                // The fade is expressed as scaling the listed objects down to zero over the
                // default fade time.
                fade.FadeInfo.Value = new ScaleFadeInfo() {GoalScale = Vector3.zero};
                hitProcess.Add(fade);
            }
            else
            {
                hitProcess.Add(new ReleaseGameObjectInfo() {Target = new List<GameObject>() {gameObject}});
            }

            return new NodePathInfo(hitInfo, hitProcess.ToArray()) {PathName = "スキルが当たる"};
        }

        List<INodePathProcessInfo> getHitProcess()
        {
            // A new list is built on each call, so hitWallPath can append its own release without
            // changing the skill-hit path.
            var hitProcess = new List<INodePathProcessInfo>();

            if (setInactiveObjList_.Valid())
            {
                hitProcess.Add(new SetGameObjectActiveInfo() {Target = setInactiveObjList_.ToList(), Active = false});
            }

            hitProcess.Add(new MoveInfo() {Speed = 0});
            hitProcess.Add(new SetColliderEnableInfo() {AllHitBox = true, Enable = false});
            return hitProcess;
        }

        NodePathInfo hitWallPath()
        {
            // The wall path matches on the "MapWall" tag and always releases, with no stick, fade
            // or hit prefab.
            var hitInfo = new ColliderHitInfo() {HitTargetTag = "MapWall"};
            var hitProcess = getHitProcess();

            hitProcess.Add(new ReleaseGameObjectInfo() {Target = new List<GameObject>() {gameObject}});
            return new NodePathInfo(hitInfo, hitProcess.ToArray()) {PathName = "壁に当たる"};
        }

        NodePathInfo autoDestroyPath()
        {
            if (ActiveFrame <= 0) return null;

            var frameDestroyInfo = new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.DelayTimeInfo() {TimeData = new SerializableInterface<IRangeSKillEngineTime>()};
            // This uses the serialized ActiveFrame, not any frame count that is later passed to
            // Execute.
            frameDestroyInfo.TimeData.Value = new RangeSkillEngineFrame() {FrameCount = ActiveFrame};
            var release = new ReleaseGameObjectInfo() {Target = new List<GameObject>() {gameObject}};
            return new NodePathInfo(frameDestroyInfo, new INodePathProcessInfo[] {release}) {PathName = "自動削除"};
        }

        NodePathInfo noConditionPath()
        {
            var startInfo = new NoneConditionInfo();
            var start = new List<INodePathProcessInfo>();
            var move = new MoveInfo()
                {Speed = Speed, IsParabola = useParabola_, ParabolaHeight = parabolaHeight_, ParabolaDistance = parabolaDistance_};
            start.Add(move);
            if (ShakeTrails.Valid())
            {
                var trail = new GameObjectShakeInfo()
                {
                    IsStop = false, Target = shakeTrailObjects(), IsLoop = true, LoopType = LoopType.Yoyo
                };
                // These ranges copy the Random.Range bounds used in Awake.
                trail.Duration.Value = new RandomFloat(5, 8);
                trail.Strength.Value = new RandomFloat(0.01f, 0.12f);
                trail.Vibrato.Value = new RandomInt(1, 4);
                start.Add(trail);
            }

            if (MuzzlePrefab != null)
            {
                var muzzle = new CloneGameObjectInfo() {CloneResource = MuzzlePrefab, IsFromAddressableAsset = false};
                start.Add(muzzle);
            }

            return new NodePathInfo(startInfo, start.ToArray()) {PathName = "条件なし処理"};
        }

        #endregion
    }
}
