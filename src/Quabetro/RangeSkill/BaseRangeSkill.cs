/*
 * Implements range skills as Unity components, built on UniTask frame delays and UniRx
 * subscriptions. A shared abstract base keeps a list of hit colliders, the SkillEntity added to
 * each one and optional debug visualizers, and switches them on or off together. Callers start a
 * skill through Execute and then pass hit and removal responses to DoSkillHit and DoRemoveSkill.
 * The area variant spawns sign and source objects at random points over a mesh's bounds, in timed
 * sets. The event variant reacts to keyed event-skill messages from GameMaster.FigureAll, and the
 * point variant opens one collider for a window of frames. Skills finish by handing their own
 * GameObject to Toybox.Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Cysharp.Threading.Tasks;
using UniRx;

using Quabetro.Middleware;

using HC.Debug;

namespace Quabetro.RangeSkill
{
    /// <summary>
    /// Keeps three collections that initBySkillCollider fills together: one collider and one
    /// SkillEntity per registration. A visualizer is added only when IsVisualize is set at that
    /// moment.
    /// </summary>
    public abstract class BaseRangeSkill : MonoBehaviour
    {
        public abstract void Execute(SkillEntity.Data info, int activeFrame);

        public abstract void DoSkillHit(Command.BeSkillHitResponse res);

        public abstract void DoRemoveSkill(Command.RemoveRangeSkillEventResponse res);

        /// <summary>
        /// Set by initBySkillEntity. The isSame helpers read through it, so they only work after
        /// Execute has supplied skill data.
        /// </summary>
        protected SkillEntity.Data skillInfo_ { get; private set; }


        protected bool isSameOwnerFigureId(int figureId)
            => skillInfo_.SkillContext.IsSameOwnerFigureId(figureId);

        protected bool isSameSkillContextId(int skillContextId)
            => skillInfo_.IsSameSkillContextId(skillContextId);


        /// <summary>
        /// Pushes the data into the SkillEntity instances registered so far, so colliders must be
        /// registered before this call. Entities added afterwards are not set up.
        /// </summary>
        protected void initBySkillEntity(SkillEntity.Data info)
        {
            skillInfo_ = info;
            foreach (var x in skillEntities_) {
                x.Setup(info);
            }
        }


        /// <summary>
        /// Uses this component's own GameObject when no root is given and includes inactive
        /// children. Only colliders tagged HitBox are kept. If none qualify, only an error is
        /// logged and nothing is registered.
        /// </summary>
        protected void initBySkillColliders(GameObject rootObject = null)
        {
            var go = rootObject;
            if (rootObject == null) {
                go = gameObject;
            }
            var colliders = go.GetComponentsInChildren<Collider>(true)
                .Where(v => v.gameObject.CompareTag("HitBox"));
            if (colliders.Valid()) {
                foreach (var collider in colliders) {
                    initBySkillCollider(collider);
                }
            } else {
                Logger.LogError("HitboxTag がついた Collider が見つかりません。 GameObjectName: " + gameObject.name);
            }
        }

        /// <summary>
        /// Each call appends to colliders_ and skillEntities_. If IsVisualize is set later, the
        /// show and hide calls find no visualizer for this collider.
        /// </summary>
        protected void initBySkillCollider(Collider collider)
        {
            colliders_.Add(collider);
            skillEntities_.Add(collider.gameObject.AddComponentSingle<SkillEntity>());

            if (IsVisualize) {
                var visualizer = collider.gameObject.AddComponentSingle<ColliderVisualizer>();
                visualizer.Initialize(ColliderVisualizer.VisualizerColorType.Red, string.Empty, 0, collider);
                colliderVisualizers_.Add(visualizer);
            }
        }

        protected void enableCollider()
        {
            foreach (var v in colliders_) {
                v.enabled = true;
            }
            if (IsVisualize) {
                foreach (var v in colliderVisualizers_) {
                    v.Visible();
                }
            }
        }

        protected void disableCollider()
        {
            foreach (var v in colliders_) {
                v.enabled = false;
            }
            if (IsVisualize) {
                foreach (var v in colliderVisualizers_) {
                    v.Invisible();
                }
            }
        }


        /// <summary>
        /// Searches entities in registration order and returns the first one holding a hurt box for
        /// figureId. Otherwise it returns false with a null collider.
        /// </summary>
        protected bool tryGetHurtBox(int figureId, out Collider collider)
        {
            foreach (var v in skillEntities_) {
                if (v.HurtBoxData.TryGetValue(figureId, out var hurt)) {
                    collider = hurt.Collider;
                    return true;
                }
            }
            collider = null;
            return false;
        }

        /// <summary>
        /// Stops at the first entity that satisfies func. An empty list yields false.
        /// </summary>
        protected bool skillEntitiesAny(Func<SkillEntity, bool> func)
        {
            foreach (var v in skillEntities_) {
                if (func(v)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases only when the response is valid and the object's name contains RemovePrefabName
        /// as a substring. This way, instances whose names carry an added suffix still match.
        /// </summary>
        protected void removeGameObject(
            Command.RemoveRangeSkillEventResponse res, GameObject gameObject)
        {
            if (res.IsValid && gameObject.name.Contains(res.RemovePrefabName)) {
                Toybox.Release(gameObject);
            }
        }

        List<ColliderVisualizer> colliderVisualizers_ = new();
        List<Collider> colliders_ = new();
        List<SkillEntity> skillEntities_ = new();


        /// <summary>
        /// Static, so it applies to every range skill at once. It is read when colliders are
        /// registered and each time they are toggled.
        /// </summary>
        public static bool IsVisualize = false;
    }


    [Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
    public class AreaRangeSkill : BaseRangeSkill
    {
        /// <summary>
        /// Everywhere uses the full bounds through the switch's fall-through. Center and Outside
        /// split each side into quarters, and OnePoint always takes the bounds centre.
        /// </summary>
        public enum RandomScatterPattern
        {
            Everywhere = 0,
            Center = 1,
            Outside = 2,
            OnePoint = 3,
        }

        [Header("オブジェクトの散らばり方")]
        public RandomScatterPattern RandomScatterPatternName;
        [Header("発生させる回数")]
        public int GenerateCount = 1;
        [Header("１セットに出現するオブジェクト数")]
        public int GenerateCountAtOnce = 1;
        [Header("１セットごとの待ちフレーム")]
        public int DelayOneSetFrame = 0;
        [Header("前兆オブジェクト")]
        public PoolBehaviour SignObject;
        [Header("生成元オブジェクト")]
        public PoolBehaviour SourceObject;
        [Header("前兆から発生までの待ちフレーム")]
        public int DelaySignToGenerateFrame = 0;
        [Header("発動者がダメージを受けたときに消すか？")]
        public bool DestroyIfDamaged = false;
        [Header("当たったら、オブジェクトを消す")]
        public bool DestoryIfHit = false;

        Animator animator_;
        List<GameObject> sourceObjArray_ = new();

        /// <summary>
        /// Registers the template source object's collider with the base lists and routes both
        /// templates' auto-destroy through their own Release. It then deactivates the templates so
        /// they neither show nor hit.
        /// </summary>
        protected void Awake()
        {
            animator_ = GetComponent<Animator>();
            var collider = SourceObject.gameObject.GetComponent<Collider>();
            initBySkillCollider(collider);
            var signEffect = SignObject.GetComponent<SimpleAutoDestroyEffect>();
            signEffect.DestroyMethod = SignObject.Release;
            var sourceEffect = SourceObject.GetComponent<SimpleAutoDestroyEffect>();
            sourceEffect.DestroyMethod = SourceObject.Release;
            SignObject.gameObject.SetActive(false);
            SourceObject.gameObject.SetActive(false);
        }

        /// <summary>
        /// The activeFrame argument is ignored here: all timing comes from the inspector fields.
        /// </summary>
        public override void Execute(SkillEntity.Data info, int activeFrame)
        {
            initBySkillEntity(info);
            doExecuteSkill().Forget();
        }

        /// <summary>
        /// Releases this object when its owner is the damaged figure, if DestroyIfDamaged is set.
        /// It also releases it when the hit came from this skill's own context, if DestoryIfHit is
        /// set.
        /// </summary>
        public override void DoSkillHit(Command.BeSkillHitResponse res)
        {
            if (DestroyIfDamaged) {
                if (isSameOwnerFigureId(res.FigureId)) {
                    Toybox.Release(gameObject);
                }
            }
            if (DestoryIfHit) {
                if (isSameSkillContextId(res.SkillContextId)) {
                    Toybox.Release(gameObject);
                }
            }
        }

        public override void DoRemoveSkill(Command.RemoveRangeSkillEventResponse res)
            => removeGameObject(res, gameObject);

        /// <summary>
        /// Sizes the scatter area from a child MeshFilter's mesh bounds, falling back to a child
        /// MeshCollider's shared mesh when no MeshFilter exists.
        /// </summary>
        async UniTaskVoid doExecuteSkill()
        {
            // エリアオブジェクト(判定ではなく効果エリアの視覚化オブジェクト)
            var areaObj = gameObject.GetComponentInChildren<MeshFilter>();
            Bounds bounds_;
            if (areaObj == null) {
                var areaCollider = gameObject.GetComponentInChildren<MeshCollider>();
                bounds_ = areaCollider.sharedMesh.bounds;
            } else {
                bounds_ = areaObj.mesh.bounds;
            }

            // Waits for the Active animation, which completes at once without an Animator, before
            // the first set spawns.
            await playAnimAsyncByActive();

            // The outer loop runs GenerateCount sets, and the inner loop places
            // GenerateCountAtOnce objects per set.
            for (int i = 0; i < GenerateCount; i++) {
                for (int j = 0; j < GenerateCountAtOnce; j++) {
                    float xPos = UnityEngine.Random.Range(bounds_.min.x, bounds_.max.x);
                    float zPos = UnityEngine.Random.Range(bounds_.min.z, bounds_.max.z);

                    Vector3 point = transform.position;

                    int sideLengthQuarter = 4;  // エリアの辺の長さを４等分するため
                    switch (RandomScatterPatternName) {
                    case RandomScatterPattern.Center:
                        // Shrinks the range by a quarter of max on each side. Example: with bounds
                        // from -2 to 2, the quarter is 0.5, so samples fall in -1.5 to 1.5.
                        Vector3 quarterSignPoint = new(bounds_.max.x / sideLengthQuarter, 0, bounds_.max.z / sideLengthQuarter);
                        xPos = UnityEngine.Random.Range(bounds_.min.x + quarterSignPoint.x, bounds_.max.x - quarterSignPoint.x);
                        zPos = UnityEngine.Random.Range(bounds_.min.z + quarterSignPoint.z, bounds_.max.z - quarterSignPoint.z);
                        break;
                    case RandomScatterPattern.Outside:
                        Vector3 sideLengthQuarterObj = new(bounds_.max.x / sideLengthQuarter, 0, bounds_.max.z / sideLengthQuarter);
                        // Redraws only when the first sample lies strictly inside the inner
                        // region. The retry accepts a point only when both x and z are outside the
                        // inner band. Example: with bounds -2 to 2, that means x beyond ±1.5 and z
                        // beyond ±1.5.
                        if (bounds_.min.x + sideLengthQuarterObj.x < xPos && xPos < bounds_.max.x - sideLengthQuarterObj.x &&
                            bounds_.min.z + sideLengthQuarterObj.z < zPos && zPos < bounds_.max.z - sideLengthQuarterObj.z) {
                            while (true) {
                                xPos = UnityEngine.Random.Range(bounds_.min.x, bounds_.max.x);
                                zPos = UnityEngine.Random.Range(bounds_.min.z, bounds_.max.z);

                                if ((xPos < bounds_.min.x + sideLengthQuarterObj.x || bounds_.max.x - sideLengthQuarterObj.x < xPos) &&
                                    (zPos < bounds_.min.z + sideLengthQuarterObj.z || bounds_.max.z - sideLengthQuarterObj.z < zPos)) {
                                    break;
                                }
                            }
                        }
                        break;
                    case RandomScatterPattern.OnePoint:
                        xPos = bounds_.center.x;
                        zPos = bounds_.center.z;
                        break;
                    }

                    // Casts straight down along -transform.up from the skill's position against
                    // the Field layer. On a miss, the sign height stays 0.
                    Ray ray = new(point, -transform.up);
                    float signObjHeight = 0;
                    int layer = LayerMask.GetMask("Field");
                    if (Physics.Raycast(ray, out var hit, Mathf.Infinity, layer)) {
                        signObjHeight = hit.point.y;
                    }

                    int halfOfPoint = 2;    // 中心点を求めるため
                    // Halves the sampled offset before adding it to the skill position. Example:
                    // point.x 10 and xPos 1.5 give 10.75. The sign sits at ground height, and the
                    // source keeps the template's y.
                    Vector3 signPoint = new(point.x + xPos / halfOfPoint, signObjHeight, point.z + zPos / halfOfPoint);
                    Vector3 generatePoint = new(point.x + xPos / halfOfPoint, SourceObject.transform.position.y, point.z + zPos / halfOfPoint);

                    // DestroyMethod is set again on each instance, so its auto-destroy goes back
                    // through the matching template's Release.
                    var signInst = SignObject.CreateOrReuse(null, true);
                    signInst.transform.position = signPoint;
                    var signAutoDestroy = signInst.GetComponent<SimpleAutoDestroyEffect>();
                    signAutoDestroy.DestroyMethod = SignObject.Release;

                    var sourceInst = SourceObject.CreateOrReuse(null, false);
                    sourceInst.transform.position = generatePoint;
                    var sourceAutoDestroy = sourceInst.GetComponent<SimpleAutoDestroyEffect>();
                    sourceAutoDestroy.DestroyMethod = SourceObject.Release;

                    // Collected so that skillActive switches on only this set's instances.
                    sourceObjArray_.Add(sourceInst);
                }

                // Each set waits DelaySignToGenerateFrame plus 25 active frames, then
                // DelayOneSetFrame. Example: with 10 and 5, one set spans 40 frames.
                await skillActive();

                if (DelayOneSetFrame > 0) {
                    await UniTask.DelayFrame(DelayOneSetFrame, cancellationToken: this.GetCancellationTokenOnDestroy());
                }

                // 発動出力後にクリア
                sourceObjArray_.Clear();
            }

            // Plays the Destroy trigger to completion first when there is an Animator; otherwise
            // the release happens at once.
            if (animator_ != null) {
                // ゲームオブジェクト消去
                await animator_.SetTriggerAsync("Destroy");
            }
            // ゲームオブジェクト消去
            Toybox.Release(gameObject);
        }

        /// <summary>
        /// All waits use the destroy token, so destroying the object cancels the sequence part-way.
        /// </summary>
        async UniTask skillActive()
        {
            // スキルエフェクトとコライダーオン
            if (DelaySignToGenerateFrame > 0) {
                await UniTask.DelayFrame(DelaySignToGenerateFrame, cancellationToken: this.GetCancellationTokenOnDestroy());
            }

            // Instances are activated first, then their colliders are enabled, so a collider never
            // turns on while its object is still inactive.
            for (int i = 0; i < sourceObjArray_.Count; i++) {
                sourceObjArray_[i].SetActive(true);
            }
            foreach (var sourceObj in sourceObjArray_) {
                var collider = sourceObj.GetComponent<Collider>();
                collider.enabled = true;

                if (IsVisualize) {
                    // visualize
                    if (sourceObj.TryGetComponent<ColliderVisualizer>(out var oldVisu)) {
                        UnityExtensions.DestroyImmediate(oldVisu);
                    }
                    var colliderVisualizer = sourceObj.AddComponentSingle<ColliderVisualizer>();
                    colliderVisualizer.Initialize(ColliderVisualizer.VisualizerColorType.Red, string.Empty, 0, collider);
                    colliderVisualizer.Visible();
                }
            }

            // 手動で切り替えるため25フレーム待つ
            await UniTask.DelayFrame(25, cancellationToken: this.GetCancellationTokenOnDestroy());

            // Closes the hit window by disabling each collider after the fixed 25 frames.
            foreach (var sourceObj in sourceObjArray_) {
                var collider = sourceObj.GetComponent<Collider>();
                collider.enabled = false;

                if (IsVisualize) {
                    var colliderVisualizer = sourceObj.AddComponentSingle<ColliderVisualizer>();
                    colliderVisualizer.Invisible();
                }
            }
        }

        /// <summary>
        /// Returns a completed task without an Animator, so callers can always await it.
        /// </summary>
        protected UniTask playAnimAsyncByActive()
        {
            if (animator_ == null) {
                return UniTask.CompletedTask;
            }
            return animator_.SetTriggerAsync("Active");

        }
    }


    /// <summary>
    /// Abstract. Subclasses implement updateEvent and may override init, which Awake calls last.
    /// </summary>
    [Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
    public abstract class EventRangeSkill : BaseRangeSkill
    {
        [Header("イベントスキルのキー")]
        public string Key;
        [Header("当たり判定の Collider がついたオブジェクト")]
        public GameObject SkillColliderObject;

        Animator animator_;

        protected abstract void updateEvent(Command.EventSkillResponse res);

        /// <summary>
        /// Registers the HitBox colliders under SkillColliderObject, or under this object when it
        /// is null, and starts them disabled. It then subscribes only to event-skill messages whose
        /// Key matches, with the subscription tied to this GameObject's lifetime.
        /// </summary>
        void Awake()
        {
            animator_ = GetComponent<Animator>();

            initBySkillColliders(SkillColliderObject);
            disableCollider();
            GameMaster.FigureAll.OnEventSkill
                .Where(res => res.Key == Key)
                .Subscribe(baseUpdateEvent)
                .AddTo(gameObject);
            init();
        }

        /// <summary>
        /// When activeFrame is 0 or less, the colliders stay enabled until something disables them.
        /// </summary>
        protected void enableCollider(int activeFrame,
            System.Threading.CancellationToken cancellationToken = default)
        {
            enableCollider();

            if (activeFrame > 0) {
                waitFrameSkillColliderInactive(
                    activeFrame, cancellationToken: cancellationToken).Forget();
            }
        }

        protected async UniTaskVoid waitFrameSkillColliderInactive(
            int activeFrame, System.Threading.CancellationToken cancellationToken = default)
        {
            // A default token is replaced by this component's destroy token, so the pending
            // disable is dropped when the object is destroyed.
            var token = cancellationToken;
            if (token == default) {
                token = this.GetCancellationTokenOnDestroy();
            }
            await UniTask.DelayFrame(activeFrame, cancellationToken: token);

            disableCollider();
        }

        /// <summary>
        /// A message with Destroy set plays the destroy animation and releases the object, and
        /// updateEvent is not called for it.
        /// </summary>
        void baseUpdateEvent(Command.EventSkillResponse res)
        {
            if (res.Destroy) {
                Destroy(true);
            } else {
                updateEvent(res);
            }
        }

        protected virtual void init() { }

        public void Destroy(bool playAnimation = true)
            => doDestroy(playAnimation).Forget();

        /// <summary>
        /// Skips the Destroy trigger when playAnimation is false or there is no Animator, and
        /// releases immediately.
        /// </summary>
        async UniTaskVoid doDestroy(bool playAnimation)
        {
            if (playAnimation && (animator_ != null)) {
                await animator_.SetTriggerAsync("Destroy");
            }
            Toybox.Release(gameObject);
        }

        protected void playAnimByActive()
        {
            animator_?.SetTrigger("Active");
        }
        protected UniTask playAnimAsyncByActive()
        {
            if (animator_ == null) {
                return UniTask.CompletedTask;
            }
            return animator_.SetTriggerAsync("Active");
        }

        protected void playAnimByHit()
        {
            animator_?.SetTrigger("Hit");
        }

        protected UniTask playAnimAsyncByHit()
        {
            if (animator_ == null) {
                return UniTask.CompletedTask;
            }
            return animator_.SetTriggerAsync("Hit");
        }

        /// <summary>
        /// Sets the Animator's Progress float. Without an Animator this does nothing.
        /// </summary>
        protected void setAnimPrgress(float progress)
        {
            animator_?.SetFloat("Progress", progress);
        }

        void activeSkill()
            => enableCollider();

        void inactiveSkill()
            => disableCollider();

        void destroySkill()
            => Destroy(true);

        bool cdl(Command.EventSkillResponse res)
            => res.Key == Key;
    }


    /// <summary>
    /// Fires one inspector-assigned collider after DelayFrame frames and keeps it on for
    /// ActiveFrame frames.
    /// </summary>
    [Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
    public class PointRangeSkill : BaseRangeSkill
    {
        [Header("判定として使用する Collider")]
        public Collider SkillCollider;
        [Header("判定発生までのフレーム数")]
        public int DelayFrame = 0;
        [Header("判定が発生しつづけるフレーム数")]
        public int ActiveFrame = 0;
        [Header("発動者がダメージを受けたときに消すか？")]
        public bool DestroyIfDamaged = false;
        [Header("当たったら、オブジェクトを消す")]
        public bool DestoryIfHit = false;

        /// <summary>
        /// Registers SkillCollider before the skill data is set up, so its SkillEntity receives the
        /// data.
        /// </summary>
        public override void Execute(SkillEntity.Data info, int activeFrame)
        {
            initBySkillCollider(SkillCollider);
            initBySkillEntity(info);
            doExecuteSkill().Forget();

            // The lifetime is the larger of the caller's activeFrame and the ActiveFrame field.
            // Example: 20 and 30 give 30, while 0 and 0 schedule no timed release.
            var lifeSpan = activeFrame;
            if (ActiveFrame > activeFrame) {
                lifeSpan = ActiveFrame;
            }
            if (lifeSpan > 0) {
                destroyGameObjectByFrame(lifeSpan).Forget();
            }
        }

        public override void DoSkillHit(Command.BeSkillHitResponse res)
        {
            if (DestroyIfDamaged) {
                if (isSameOwnerFigureId(res.FigureId)) {
                    Toybox.Release(gameObject);
                }
            }
            if (DestoryIfHit) {
                if (isSameSkillContextId(res.SkillContextId)) {
                    Toybox.Release(gameObject);
                }
            }
        }

        public override void DoRemoveSkill(Command.RemoveRangeSkillEventResponse res)
            => removeGameObject(res, gameObject);

        /// <summary>
        /// Disables the collider, waits DelayFrame frames, then enables it. When ActiveFrame is 0,
        /// the collider stays on after that.
        /// </summary>
        async UniTaskVoid doExecuteSkill()
        {
            disableCollider();

            if (DelayFrame > 0) {
                await UniTask.DelayFrame(DelayFrame, cancellationToken: this.GetCancellationTokenOnDestroy());
            }

            enableCollider();
            if (ActiveFrame > 0) {
                await UniTask.DelayFrame(ActiveFrame, cancellationToken: this.GetCancellationTokenOnDestroy());

                disableCollider();
            }
        }

        /// <summary>
        /// Counts from Execute. Destroying the object cancels the wait, so no release follows.
        /// </summary>
        async UniTaskVoid destroyGameObjectByFrame(int activeFrame)
        {
            await UniTask.DelayFrame(activeFrame, cancellationToken: this.GetCancellationTokenOnDestroy());
            Toybox.Release(gameObject);
        }
    }
}
