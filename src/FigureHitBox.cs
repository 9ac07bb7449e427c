/*
 * Manages a figure's attack colliders and its spawned range-skill objects. RegisterHitBox groups
 * the child colliders tagged "HitBox" by key in hitBoxes_. It turns each into a trigger with a
 * SkillEntity, and can add a visualizer; then it disables them all. Action-skill responses bind
 * those entities to a skill context id and record it in currentActionSkillContextId_. Animation
 * frame events and SetActiveHitBox responses then enable or disable groups by key. Range-skill
 * events build a separate object (a built-in Box or Sphere, or a prefab from Toybox), place and
 * clamp it relative to the figure, and execute it.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Quabetro.RangeSkill;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx;
using UnityEngine;

public class FigureHitBox : FigureCommandResponseHandler
{
    /// <summary>
    /// Read only inside RegisterHitBox, so changing it affects colliders only once RegisterHitBox
    /// runs again.
    /// </summary>
    public static bool IsVisualize = false;

    /// <summary>
    /// Context id set by the latest onActionSkill, used by ActiveByHit frame events that name no
    /// skill; 0 means none yet, and hitBoxActive skips Setup for ids that are not positive.
    /// </summary>
    private int currentActionSkillContextId_ = 0;
    /// <summary>
    /// Replaced on every range-skill event, so cancelRangedActionSkill reaches only the most recent
    /// one; it is linked to this object's destroy token.
    /// </summary>
    private CancellationTokenSource rangedActionSkillCts_;

    protected override void afterInit()
    {
        // Registration comes before the frame-event subscription so hitBoxes_ is filled before any
        // ActiveByHit key is looked up.
        RegisterHitBox();

        figure_.OnAnimationFrameEvent.Subscribe(onAnimationFrameEvent).AddTo(gameObject);
    }

    /// <summary>The skill events' action, range-skill and hit-box responses arm, spawn and switch the hit boxes.</summary>
    public override void SetupSubscribe()
    {
        figureViewModel_.OnActionSkill.Subscribe(onActionSkill).AddTo(gameObject);
        figureViewModel_.OnRangeSkillEvent.Subscribe(res => doRangeSkillEvent(res).Forget()).AddTo(gameObject);
        figureViewModel_.OnSetActiveHitBoxEvent.Subscribe(onSetActiveHitBox).AddTo(gameObject);
    }

    private void onAnimationFrameEvent(AnimationFrameEvent ev)
    {
        switch (ev.Event)
        {
            case AnimationFrameEvent.EventType.ActiveByHit:
                {
                    // Defaults to the context from the last action skill; a frame event that
                    // carries its own ActionSkillId gets a fresh context instead.
                    int id = currentActionSkillContextId_;
                    if (!string.IsNullOrEmpty(ev.Option.ActionSkillId))
                    {
                        id = figureViewModel_.CreateSkillContext(ev.Option.ActionSkillId);
                    }
                    // A key such as "A,B" activates groups "A" and "B" with the same id; parts are
                    // not trimmed, so "A, B" looks up " B" and logs an error.
                    if (ev.Key.Contains(","))
                    {
                        var hitboxKeys = ev.Key.Split(",");
                        foreach (var k in hitboxKeys)
                        {
                            hitBoxActive(k, id);
                        }
                    }
                    else
                    {
                        hitBoxActive(ev.Key, id);
                    }
                }
                break;
            case AnimationFrameEvent.EventType.InactiveByHit:
                // An empty key disables every registered group rather than one.
                if (string.IsNullOrEmpty(ev.Key))
                {
                    disabledSkillColliders();
                }
                else
                {
                    disabledCollider(ev.Key);
                }
                break;
        }
    }

    /// <summary>
    /// Several colliders can share one key; every collider in a key's list is toggled and set up
    /// together.
    /// </summary>
    private Dictionary<string, List<ColliderInfo>> hitBoxes_ = new Dictionary<string, List<ColliderInfo>>();

    /// <summary>
    /// Held by value in the lists, but Collider, SkillEntity and the visualizer are component
    /// references, so changes made through a copy reach the real components.
    /// </summary>
    struct ColliderInfo
    {
        public Collider Collider;
        public SkillEntity SkillEntity;
        public HC.Debug.ColliderVisualizer ColliderVisualizer;

        /// <summary>
        /// The visualizer is null when IsVisualize was false at registration, hence the
        /// null-conditional call.
        /// </summary>
        public void VisualizerInvisible()
        {
            ColliderVisualizer?.Invisible();
        }

        public void VisualizerVisible()
        {
            ColliderVisualizer?.Visible();
        }
    }

    public void RegisterHitBox()
    {
        // Clearing first lets this rebuild the table from scratch when called again.
        hitBoxes_.Clear();

        foreach (var (key, colliders) in transform.GetChildrenComponentsWithTag<Collider>("HitBox"))
        {
            var skillKey = key;
            foreach (var col in colliders)
            {
                // Trigger colliders report overlaps to the hurt-box side's trigger callbacks
                // instead of pushing bodies apart.
                col.isTrigger = true;
                col.contactOffset = Game.G.World.HitboxContactOffset;
                HC.Debug.ColliderVisualizer colVisualizer = null;
                if (IsVisualize)
                {
                    colVisualizer = col.gameObject.AddComponentSingle<HC.Debug.ColliderVisualizer>();
                    colVisualizer.Initialize(HC.Debug.ColliderVisualizer.VisualizerColorType.Red, string.Empty, 0, col);
                    colVisualizer.Invisible();
                }
                {
                    var skillEntity = col.gameObject.AddComponentSingle<SkillEntity>();
                    // The first collider seen for a key creates its list; later ones with the same
                    // key are appended.
                    if (!hitBoxes_.ContainsKey(skillKey))
                    {
                        hitBoxes_[skillKey] = new List<ColliderInfo>();
                    }
                    hitBoxes_[skillKey].Add(new ColliderInfo()
                    {
                        Collider = col,
                        SkillEntity = skillEntity,
                        ColliderVisualizer = colVisualizer
                    });
                }
            }
        }
        // Every group starts disabled, so nothing hits until a frame event or response enables it.
        disabledSkillColliders();
    }

    /// <summary>
    /// Only OnStartMoving does anything: it waits, polling each frame, until the animation reports
    /// idle, then disables all groups.
    /// </summary>
    private async UniTaskVoid onEvent(Game.EventCondType type)
    {
        if (type == Game.EventCondType.OnStartMoving)
        {
            await UniTask.WaitWhile(() => !figure_.CharaAnime.IsIdleFlag);
            disabledSkillColliders();
        }
    }

    private void onSetActiveHitBox(Command.SetActiveHitBoxEventResponse res)
    {
        // Activation needs a name; deactivation with an empty name disables every group.
        if (res.Active)
        {
            hitBoxActive(res.Name, res.SkillContextId);
        }
        else
        {
            if (string.IsNullOrEmpty(res.Name))
            {
                disabledSkillColliders();

            }
            else
            {
                disabledCollider(res.Name);
            }
        }
    }

    private void onIdleState(bool isIdleState)
    {
        // The idle flag's value is ignored; any call disables all groups.
        inactiveSkill();
    }

    private void onActionSkill(Command.ActionSkillResponse res)
    {
        var skill = res.SkillContext.ActionSkill;
        // A skill with no animation returns before anything changes, so the recorded context id
        // and the colliders stay as they were.
        if (skill.Animation.IsNullOrEmpty())
        {
            return;
        }
        // Clears colliders left on by a previous skill before the new one is bound; map-object
        // figures keep theirs.
        actionSkillCancel();

        // One Data instance is shared by every collider the skill lists; Setup only binds it, and
        // the colliders stay disabled until something enables them.
        SkillEntity.Data data = new(res.SkillContextId);
        currentActionSkillContextId_ = res.SkillContextId;
        if (skill.Colliders.Count > 0)
        {
            foreach (var v in skill.Colliders)
            {
                // Keys missing from hitBoxes_ are skipped silently here, unlike hitBoxActive,
                // which logs them.
                if (hitBoxes_.TryGetValue(v, out var cols))
                {
                    foreach (var col in cols)
                    {
                        // The entity follows the figure's corrected center and transform while
                        // active.
                        col.SkillEntity.PositionSynchronizer = new SkillEntity.PositionSynchronizerByTransform(figure_.CorrectDirCenter, transform);
                        col.SkillEntity.Setup(data);
                    }
                }
            }
        }
    }

    private void actionSkillCancel()
    {
        if (figureData_.ContainsFigureType(Game.FigureType.MapObject))
        {
            return;
        }
        inactiveSkill();
    }

    private async UniTaskVoid doRangeSkillEvent(Command.RangeSkillEventResponse res)
    {
        // The token reaches only createSkillObject, so cancelling can stop a prefab load but not
        // an object that is already spawned; built-in shapes never read it.
        rangedActionSkillCts_ = CancellationTokenSource.CreateLinkedTokenSource(this.GetCancellationTokenOnDestroy());
        var skillObject = await createSkillObject(res.PrefabName, new CreateSkillObjectOption() { ActionSkillId = res.SkillContext.ActionSkillId, ColliderSize = res.Range, ActiveFrame = res.ActiveFrame }, rangedActionSkillCts_.Token);
        (Vector3 pos, Quaternion rot) = getSkillObjectTransformInfo(res, skillObject);
        skillObject.transform.position = pos;
        skillObject.transform.rotation = rot;
        // Scale multiplies the range size already baked in: a Box with Range 2 and Scale 1.5 ends
        // up 3 units wide.
        skillObject.transform.localScale = Vector3.one * res.Scale;
        skillObject.SetActive(true);
        // The range-skill component is looked for on the root first, then in children; without one
        // the object is shown but never executed.
        var skill = skillObject.GetComponent<BaseRangeSkill>() ?? skillObject.GetComponentInChildren<BaseRangeSkill>();
        if (skill != null)
        {
            SkillEntity.Data data = new(res.SkillContextId);
            skill.Execute(data, res.ActiveFrame);
            // Both subscriptions are tied to skillObject, so they end when it is destroyed.
            GameMaster.FigureAll.OnBeSkillHit.Subscribe(skill.DoSkillHit).AddTo(skillObject);
            figureViewModel_.OnRemoveRangeSkillEvent.Subscribe(skill.DoRemoveSkill).AddTo(skillObject);
        }
    }

    private (Vector3, Quaternion) getSkillObjectTransformInfo(Command.RangeSkillEventResponse res, GameObject skillObject)
    {
        // pos starts at zero and the object's own position is added, so a prefab's stored position
        // acts as an offset (built-in shapes start at the origin).
        Vector3 pos = default;
        if (res.RoomCenter)
        {
            pos += skillObject.transform.position;
            // rotationはローカルの回転にはしないので無操作
            return (pos, Quaternion.identity);
        }
        else
        {
            Transform parent = figure_.Transform;
            // The anchor is this figure unless PositionFigureId names a figure the board knows.
            if (gameBoard_.TryGetFigure(res.PositionFigureId, out var posFigure))
            {
                parent = posFigure.Transform;
            }
            // Anchor at the origin facing +Z, Distance 3 and prefab offset (0,1,0) give (0,1,3).
            pos = parent.position + parent.forward * res.Distance;
            pos += skillObject.transform.position;
            var rot = Quaternion.identity;
            // Any other direction keeps identity, which the clamp below still measures against the
            // figure's facing.
            switch (res.Direction)
            {
                case Game.Directions.RotateDir:
                    rot = figure_.Transform.rotation;
                    break;
                case Game.Directions.TargetDir:
                    // Aims at the target's Center avatar part when it has one, else at its root;
                    // with no target found it uses the figure's own rotation.
                    if (gameBoard_.TryGetFigure(figureData_.TargetFigureId.Value, out var targetFigure))
                    {
                        var forwardPos = targetFigure.Transform.position;
                        if (targetFigure.Avatar.TryGetParts(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Center, out var center))
                        {
                            forwardPos = center.position;
                        }
                        rot = Quaternion.LookRotation(forwardPos - pos);
                    }
                    else
                    {
                        rot = figure_.Transform.rotation;
                    }
                    break;
            }

            // Figure yaw 30, desired yaw 100, HorizontalAngle 45: sub.y is 70, over 45, so euler.y
            // becomes 75; a yaw of 350 is read as -10 so wraparound does not inflate the
            // difference.
            var euler = toLength180(rot.eulerAngles);
            var pEuler = toLength180(figure_.Transform.rotation.eulerAngles);
            var sub = toLength180(euler - pEuler);
            // プレイヤーが向いている方向からの差分を出して、最大を超えているなら最大までにして先の向きを決める
            if (res.HorizontalAngle > 0f
                && Mathf.Abs(sub.y) > res.HorizontalAngle)
            {
                euler.y = pEuler.y + (sub.y < 0 ? -res.HorizontalAngle : res.HorizontalAngle);
            }
            // An angle of zero or less turns that axis's clamp off; z is never clamped.
            if (res.VerticalAngle > 0f
                && Mathf.Abs(sub.x) > res.VerticalAngle)
            {
                euler.x = pEuler.x + (sub.x < 0 ? -res.VerticalAngle : res.VerticalAngle);
            }
            rot = Quaternion.Euler(euler);
            return (pos, rot);
        }
    }

    /// <summary>
    /// Maps each angle into [-180, 180): 270 becomes Repeat(450, 360) - 180 = -90.
    /// </summary>
    private Vector3 toLength180(Vector3 eulerAngle)
    {
        return new Vector3(
            Mathf.Repeat(eulerAngle.x + 180, 360) - 180,
            Mathf.Repeat(eulerAngle.y + 180, 360) - 180,
            Mathf.Repeat(eulerAngle.z + 180, 360) - 180
        );
    }

    private void onActionSkillCancel()
    {
        cancelRangedActionSkill();
        actionSkillCancel();
    }

    private void cancelRangedActionSkill()
    {
        // Cancels only once; a source already cancelled is left alone.
        if (rangedActionSkillCts_ != null && !rangedActionSkillCts_.IsCancellationRequested)
        {
            rangedActionSkillCts_.Cancel();
        }
    }

    private void disabledSkillColliders()
    {
        // Every key comes from the table itself, so no lookup here can log an error.
        foreach (var kv in hitBoxes_)
        {
            disabledCollider(kv.Key);
        }

    }

    private void disabledCollider(string colliderName)
    {
        // An unknown name logs an error and disables nothing.
        if (hitBoxes_.TryGetValue(colliderName, out var cols))
        {
            foreach (var col in cols)
            {
                col.Collider.enabled = false;
                col.VisualizerInvisible();
            }
        }
        else
        {
            Debug.LogError("SkillCollider見つかりません: " + colliderName);
        }
    }

    private void hitBoxActive(string key, int id)
    {
        if (hitBoxes_.TryGetValue(key, out var cols))
        {
            foreach (var col in cols)
            {
                col.Collider.enabled = true;
                col.VisualizerVisible();
                // The position synchronizer is reset on every activation, whether or not the
                // context changes.
                col.SkillEntity.PositionSynchronizer = new SkillEntity.PositionSynchronizerByTransform(figure_.CorrectDirCenter, transform);
                // With id 0 or less the entity keeps whatever Data it last received.
                if (id > 0)
                {
                    col.SkillEntity.Setup(new SkillEntity.Data(id));
                }
            }
        }
        else
        {
            Debug.LogError($"{gameObject.name} SkillCollider見つかりません: " + key);
        }
    }

    /// <summary>
    /// Needs a valid current action context; an empty key enables every collider the action skill
    /// lists, without calling Setup or setting a synchronizer.
    /// </summary>
    private void activeSkill(string hitboxKey)
    {
        var actionCtx = figureData_.GetCurrentActionContext();
        if (!actionCtx.IsValid)
        {
            return;
        }
        var actionSkill = actionCtx.ActionSkill;
        if (!string.IsNullOrEmpty(hitboxKey))
        {
            if (hitBoxes_.TryGetValue(hitboxKey, out var cols))
            {
                foreach (var col in cols)
                {
                    col.Collider.enabled = true;
                    col.VisualizerVisible();
                }
            }
            else
            {
                Debug.LogError($"[{actionSkill.Id}] SkillCollider見つかりません: " + hitboxKey);
            }
        }
        else
        {
            foreach (var v in actionSkill.Colliders)
            {
                if (hitBoxes_.TryGetValue(v, out var cols))
                {
                    foreach (var col in cols)
                    {
                        col.Collider.enabled = true;
                        col.VisualizerVisible();
                    }
                }
                else
                {
                    Debug.LogError($"[{actionSkill.Id}] SkillCollider見つかりません: " + v);
                }
            }
        }
    }

    private void inactiveSkill(string name = "")
    {
        // The default empty name disables all groups.
        if (string.IsNullOrEmpty(name))
        {
            disabledSkillColliders();
        }
        else
        {
            disabledCollider(name);
        }
    }

    public static async UniTask<GameObject> CreateSkill(string actionSkillId, string prefabName, Transform root, CancellationToken cancellationToken, bool syncRoot = false, int activeFrame = 0, int figureId = 0, float commonObjectSize = 1f)
    {
        GameObject skillObject = await createSkillObject(prefabName, new CreateSkillObjectOption() { ActionSkillId = actionSkillId, ColliderSize = commonObjectSize, ActiveFrame = activeFrame }, cancellationToken);
        // syncRoot parents the object to root at local zero with world rotation identity;
        // otherwise root's pose is copied once and the object stays unparented.
        if (syncRoot)
        {
            skillObject.transform.SetParent(root);
            skillObject.transform.localPosition = Vector3.zero;
            skillObject.transform.rotation = Quaternion.identity;
        }
        else
        {
            skillObject.transform.SetPositionAndRotation(root.position, root.rotation);
        }
        skillObject.SetActive(true);
        // Runs after SetActive so the skill executes on an active object.
        SetupSkill(skillObject, actionSkillId, activeFrame, figureId);
        return skillObject;
    }

    public static void SetupSkill(GameObject skillObject, string actionSkillId, int activeFrame = 0, int figureId = 0)
    {
        // A new context is created from actionSkillId and figureId; unlike doRangeSkillEvent, no
        // remove-event subscription is made.
        var skill = skillObject.GetComponent<BaseRangeSkill>() ?? skillObject.GetComponentInChildren<BaseRangeSkill>();
        if (skill != null)
        {
            var skillCtx = GameMaster.Instance.CreateSkillContext(actionSkillId, figureId);
            SkillEntity.Data data = new(skillCtx.Id);
            skill.Execute(data, activeFrame);
            GameMaster.FigureAll.OnBeSkillHit.Subscribe(skill.DoSkillHit).AddTo(skillObject);
        }
    }

    struct CreateSkillObjectOption
    {
        public string ActionSkillId;
        public float ColliderSize;
        public int ActiveFrame;
    }

    // 共通Rangeだったらここで作る
    private static async UniTask<GameObject> createSkillObject(string prefabName, CreateSkillObjectOption opt, CancellationToken cancellationToken)
    {
        // Box gets edge length ColliderSize while Sphere gets radius ColliderSize, so a size of 2
        // gives a 2-wide box but a 4-wide sphere; ActiveFrame of 0 or less becomes 1, and any
        // other name is loaded through Toybox.
        switch (prefabName)
        {
            // 四角作成
            case "Box":
                {
                    var go = new GameObject($"{opt.ActiveFrame}_Box");
                    // Created inactive so the caller can place it before SetActive(true).
                    go.SetActive(false);
                    var collider = go.AddComponent<BoxCollider>();
                    collider.isTrigger = true;
                    collider.size = Vector3.one * opt.ColliderSize;
                    var skillObject = go.AddComponent<SingleRangeSkill>();
                    skillObject.SetupForCommonRangeSkill(collider, opt.ActiveFrame <= 0 ? 1 : opt.ActiveFrame);
                    return go;
                }
            // 球作成
            case "Sphere":
                {
                    var go = new GameObject($"{opt.ActiveFrame}_Sphere");
                    go.SetActive(false);
                    var collider = go.AddComponent<SphereCollider>();
                    collider.radius = opt.ColliderSize;
                    collider.isTrigger = true;
                    var skillObject = go.AddComponent<SingleRangeSkill>();
                    skillObject.SetupForCommonRangeSkill(collider, opt.ActiveFrame > 0 ? opt.ActiveFrame : 1);
                    return go;
                }
        }
        return await Singleton<Toybox>.Instance.CreateRangeSkill(prefabName, cancellationToken);
    }
}
