/*
 * Drives a figure's scene behaviour from injected model data and game events. Construct receives
 * the view model and board and gathers the model's components; Awake builds the avatar and two
 * helper children; Start subscribes to scenario, animation frame and leave events; per-frame
 * updates are forwarded to the view model. The push box is switched off during short events and
 * while the figure is attached to another figure in a collabo. When it is switched back on, the
 * figure is moved out of overlaps or onto the path graph. Death, revive, part visibility and
 * leaving the world are handled here too.
 */
using System;
using System.Collections.Generic;
using Command;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Master;
using UnityEngine;
using UniRx;
using UnityEngine.Playables;
using UnityEngine.Animations;
using CharacterSystem;
using Quabetro.Middleware;
using Zenject;
using RootMotion.Dynamics;
using static UnityEngine.EventSystems.EventTrigger;
using RootMotion.FinalIK;
using TELSALIA;
using Game;
using Pathfinding;


public partial class Figure : MonoBehaviour, IReadOnlyFigure, ISyncPosition
{

    //-----------------------------------------
    // 戦場と同じザインで表示する為のビジュアルオブジェクト
    //-----------------------------------------

    /// <summary>
    ///   <para>構築時に処理</para>
    /// </summary>
    [Inject]
    public void Construct(IFigureViewModel figureViewModel, GameBoard gameBoard)
    {
        figureViewModel_ = figureViewModel;
        gameBoard_ = gameBoard;
        // The parts the model carries, read when it is injected, before any of its components wake (FigureMover's
        // Awake reads them): the body, the push box "[Body]PushBox", the path agent, the aiming parts and the animator.
        Rigidbody = GetComponent<Rigidbody>();
        // Searches inactive children as well and takes the first collider with exactly this name;
        // PushBox stays null when none matches, and the push box methods need it set.
        PushBox = Array.Find(GetComponentsInChildren<Collider>(true), c => c.name == "[Body]PushBox");
        RichAIAgent = GetComponent<RichAI>();
        Seeker = GetComponent<Seeker>();
        DestinationSetter = GetComponent<AIDestinationSetter>();
        AimingInfo = GetComponent<AimingPartsInfo>();
        // CharaAnime is only created when the root has an Animator; otherwise it stays null.
        if (TryGetComponent(out Animator animator)) CharaAnime = new CharacterAnimator(animator);
    }

    private void Awake()
    {
        // The avatar (painter, parts) once the model's parts info has woken, and the centre that skills take their facing from.
        Avatar = new AvatarInfo(gameObject);
        // Must follow the AvatarInfo construction, because the centre object attaches to the
        // avatar's Center part and throws when there is none.
        CorrectDirCenter = makeCorrectDirCenterObject().transform;
        visibleRenderer_ = makeVisibleJudgeRenderer();
    }

    private void onGameStart()
    {
        // Distance-based activation is only set up when the configured distance is positive and
        // fog-of-war info exists.
        if (G.PlayerConfig.FigureObjectActiveDistanceFromPlayer > 0f && fogOfWarInfo_ != null)
        {
            // プレイヤからの距離を基準として、オブジェクトのアクティブ設定をする
            AppUtil.UpdateActiveByPlayerBased(
                gameObject,
                () =>
                {
                    // The predicate gives false for a figure in a fight, in the player's party, or
                    // a boss, and true for any other figure.
                    if (figureData_.Infight ||
                        figureData_.Party.ContainsPlayer ||
                        figureData_.IsBoss)
                    {
                        return false;
                    }
                    return true;
                },
                1000,
                false
            ).Forget();
        }
    }
    private void onAnimationEvent(AnimationFrameEvent ev)
    {
        // Equipment prefab events and any other event types are ignored here.
        switch (ev.Event)
        {
            case AnimationFrameEvent.EventType.ShowEmoticon:
                GameManager.Ui.Emoticon(ev.Key, figureData_.Id);
                break;
            case AnimationFrameEvent.EventType.MeshOn:
                meshOnOff(ev.Option.Parts, setActive: true);
                break;
            case AnimationFrameEvent.EventType.MeshOff:
                meshOnOff(ev.Option.Parts, setActive: false);
                break;
            case AnimationFrameEvent.EventType.DropParts:
                dropParts(ev.Option.Parts, ev.Key);
                break;
            case AnimationFrameEvent.EventType.PickUpParts:
                pickUpParts(ev.Option.Parts, ev.Key);
                break;
            case AnimationFrameEvent.EventType.SetEquipmentPrefab:
                break;
            case AnimationFrameEvent.EventType.DeleteEquipmentPrefab:
                break;
            default:
                break;
        }
    }
    private void meshOnOff(AvatarPartsInfo.AvatarPartsType type, bool setActive)
    {
        // A part not found by mesh is silently skipped.
        if(Avatar.TryGetPartsByMesh(type,out var parts)){
            parts.gameObject.SetActiveEx(setActive);
        }
    }
    private void dropParts(AvatarPartsInfo.AvatarPartsType type, string key)
    {
        if (tryGetDropPartsModule(type, out var module))
        {
            // Drop runs asynchronously and is not awaited, whereas PickUp is called synchronously.
            module.Drop(key).Forget();
        }
    }
    private void pickUpParts(AvatarPartsInfo.AvatarPartsType type, string key)
    {
        if (tryGetDropPartsModule(type, out var module))
        {
            module.PickUp(key);
        }
    }
    /// <summary>
    ///   <para>ドロップパーツモジュールを取得</para>
    /// </summary>
    private bool tryGetDropPartsModule(AvatarPartsInfo.AvatarPartsType type, out DropPartsModule module)
    {
        // メッシュ
        if(Avatar.TryGetPartsByMesh(type,out var parts)){
            // The mesh search skips inactive children, while the fallback search on the part
            // transform includes them. The first module found wins, and module is null when both
            // searches fail.
            module = parts.GetComponentInChildren<DropPartsModule>();
            if (module != null)
            {
                return true;
            }
        }
        // パーツ本体
        if(Avatar.TryGetParts(type,out var partsTransform)){
            module = partsTransform.GetComponentInChildren<DropPartsModule>(true);
            if (module != null)
            {
                return true;
            }
        }
        module = null;
        return false;
    }
    private void OnEnable()
    {
        // Runs on every enable, handing the same frame event subject to each
        // ActionEventStateMachineBehaviour and LayerAnimationEventMachine on the root Animator.
        // Without an Animator, nothing is wired. Avatar is already set here because Unity calls
        // Awake before OnEnable.
        setActionEventSubjectToMachine();

        // 透明度が1の場合は、表示すべきタイミングで表示する
        if (Avatar.MaterialPainter.IsAlphaFadeEqual(1f))
        {
            Avatar.MaterialPainter.FadeIn(0.25f).ForgetWithErrorHandling();
        }
    }
    private void setActionEventSubjectToMachine()
    {
        var animator = GetComponent<Animator>();
        if (animator)
        {
            foreach (ActionEventStateMachineBehaviour stateMachine in animator.GetBehaviours<ActionEventStateMachineBehaviour>())
            {
                stateMachine.Init(animationFrameEventSubject_);
            }

            foreach (AnimationEventSystem.LayerAnimationEventMachine eventMachine in animator.GetBehaviours<AnimationEventSystem.LayerAnimationEventMachine>())
            {
                Logger.Log(gameObject.name+" Figure Base Set Layer Machine Subject", "LayerAnimationEvent");
                eventMachine.Init(animationFrameEventSubject_);
            }
        }
    }
    private void FixedUpdate()
    {
        figureViewModel_.FixedUpdate();
    }
    private void Update()
    {
        figureViewModel_.Update();
    }
    private void OnDestroy()
    {
        // The view model and avatar are disposed before the destroy token is cancelled, so
        // listeners on that token run after both are released.
        figureViewModel_.Dispose();
        Avatar.Dispose();
        ctsWhenDestroyed_.Cancel();
    }
    private void Start()
    {
        // A scenario set on a figure parameter (FigureAll.SetScenario) goes to the party's figures it names.
        GameMaster.FigureAll.OnSetScenario.Where(canSetScenario).Subscribe(res => onSetScenario(res).Forget()).AddTo(this);
        // Its animations' frame events that act on the figure itself (emoticons, meshes, dropped parts).
        OnAnimationFrameEvent.Subscribe(onAnimationEvent).AddTo(this);
        // It leaves the world: the model is released.
        figureViewModel_.OnLeaveFromWorld.Subscribe(onLeaveFromWorld).AddTo(this);
    }
    private bool canSetScenario(SetScenarioResponse res)
    {
        // プレイヤーのパーティで、指定されたパラメータのキャラなら
        if (figureData_.Party.ContainsPlayer && figureData_.Template.MatchParamId(res.FigureParamId))
        {
            return true;
        }
        return false;
    }
    private async UniTaskVoid onSetScenario(SetScenarioResponse res)
    {
        FigureScenarioActor talker;
        // The scenario actor is added and initialised only the first time. Later scenarios reuse
        // it and only update its label and target position before talk is enabled.
        if (!gameObject.TryGetComponent(out talker))
        {
            // PCのみに使用
            talker = gameObject.AddComponent<FigureScenarioActor>();
            talker.Construct(this, figureViewModel_, gameBoard_);
            await talker.Init();
        }

        talker.SetActorInfo(figureData_, res.ScenarioLabel);
        talker.ReceiveScenarioPosition = res.Position.ToUnity();
        figureViewModel_.EnabledTalk();
    }
    private void onShortEventStart(ShortEventStartCommand cmd)
    {
        var shortEventInfo = G.FindShortEventInfoByShortEventKey(cmd.Key,true);
        // The owner role is checked first. A figure that matches the owner but whose owner push
        // box stays active is then checked as partner, and only the flag of the matching role
        // decides whether the push box goes off.
        if(figureData_.IsSameFigureId(cmd.OwnerFigureId) && !shortEventInfo.ActiveOwnerPushbox){
            disablePushBox();
        }else if(figureData_.IsSameFigureId(cmd.PartnerFigureId) && !shortEventInfo.ActivePartnerPushbox){
            disablePushBox();
        }
    }
    private void onShortEventEnd(ShortEventEndCommand cmd)
    {
        if (figureData_.IsSameFigureId(cmd.FigureId))
        {
            // Every other figure is moved out of overlaps when its push box comes back on.
            if(figureData_.Template.Name == "ミノタウロス"){
                //2マス巨大が埋まるので仕方なく
                enablePushBox(adjustPosition: false);
            }else enablePushBox();
        }
    }
    /// <summary>
    ///   <para>押し合い判定をオンにする</para>
    ///   <para>オンにすると位置が変わる可能性がある</para>
    /// </summary>
    /// <param name="adjustPosition">オン時に位置を調整するか</param>
    private void enablePushBox(bool adjustPosition = true)
    {
        PushBox.enabled = true;

        // ON時に押し合い判定の調整
        if (adjustPosition)
        {
            moveToValidPosition();
        }
    }
    /// <summary>
    ///   <para>押し合い判定をオフにする</para>
    /// </summary>
    private void disablePushBox()
    {
        PushBox.enabled = false;
    }
    /// <summary>
    ///   <para>押し合い判定で他の判定とぶつからない位置までモデルの位置を戻す</para>
    /// </summary>
    private void moveToValidPosition()
    {
        // The overlap query is made at the push box's position, while the correction is applied to
        // the root transform.
        var validPosition = getValidPositionByCollision(PushBox.transform.position);
        Transform.SetPosition(validPosition);
    }
    /// <summary>
    ///   <para>押し合い判定かぶらないように調整した位置を取得する</para>
    /// </summary>
    private Vector3 getValidPositionByCollision(Vector3 position)
    {
        // This is the shared overlap list, so it is consumed here before any other query can
        // overwrite it.
        var collisions = GetPushBoxOverlapCollider(position);

        // 押し合い判定が衝突しない位置を考える
        var collisionFreePosition = Vector3.zero;
        // Penetration vectors from all overlaps are summed. For example, overlaps that push by
        // (0.2, 0, 0) and (0, 0, 0.1) move the figure by (0.2, 0, 0.1). With no overlaps, the sum
        // is zero and the current root position is returned.
        foreach (var collision in collisions)
        {
            bool isCollide = Physics.ComputePenetration(
                PushBox, position, PushBox.transform.rotation,
                collision, collision.gameObject.transform.position, collision.gameObject.transform.rotation,
                out var direction, out var distance
            );

            // めり込んでいた場合はその分だけ調整
            if (isCollide)
            {
                collisionFreePosition += (direction * distance);
            }
        }

        var validPosition = Transform.position + collisionFreePosition;
        return validPosition;
    }
    private Vector3 getValidPositionByAStarMesh(Vector3 position){
        try{
            var nearest = AstarPath.active.GetNearest(position);
            // Snaps to the nearest path graph point only when it is 0.1 units or more away; a
            // point 0.05 away keeps the input. Any exception from the lookup also returns the
            // input unchanged.
            Vector3 validPosition = (nearest.position-position).magnitude < 0.1f ? position: nearest.position;
            return validPosition;
        }catch(Exception){
            return position;
        }
    }

    /// <summary>
    ///   <para>押し合い判定の当たり判定リストを取得する</para>
    /// </summary>
    public List<Collider> GetPushBoxOverlapCollider(Vector3 position)
    {
        // The mask is cached on first use, so a later layer change needs
        // UpdatePushBoxCollisionLayerMask.
        var pushboxMask = pushBoxCollisionInfo_.GetPushBoxCollisionLayerMask(PushBox);

        // バッファを初期化する
        AppUtil.ClearArray(overlapResultBuffer_);

        // Clearing the buffer first matters: the NonAlloc queries leave slots past their hit count
        // untouched, and the filter below treats every non-null slot as a hit. At most 30 hits fit
        // in the buffer.
        switch (PushBox)
        {
            case CapsuleCollider capsule:
                {
                    // Direction 0, 1 and 2 select the world X, Y and Z axes; any other value
                    // throws.
                    var axis = capsule.direction switch
                    {
                        0 => Vector3.right,
                        1 => Vector3.up,
                        2 => Vector3.forward,
                        _ => throw new Exception("Capsule push box direction error"),
                    };
                    // For a height of 2, the two points lie 1 unit either side of position along
                    // that axis, with the capsule's radius used as is.
                    var halfOffset = axis * (capsule.height / 2);

                    // カプセルの始点と終点
                    var point1 = position - halfOffset;
                    var point2 = position + halfOffset;

                    Physics.OverlapCapsuleNonAlloc(
                        point1,
                        point2,
                        capsule.radius,
                        overlapResultBuffer_,
                        pushboxMask,
                        QueryTriggerInteraction.Ignore
                    );

                    break;
                }

            case BoxCollider box:
                // Half extents are half the box size, so a size of (1, 2, 1) gives (0.5, 1, 0.5),
                // oriented by the box's transform rotation.
                Physics.OverlapBoxNonAlloc(
                    position,
                    box.size / 2,
                    overlapResultBuffer_,
                    box.transform.rotation,
                    pushboxMask,
                    QueryTriggerInteraction.Ignore
                );
                break;

            case SphereCollider sphere:
                Physics.OverlapSphereNonAlloc(
                    position,
                    sphere.radius,
                    overlapResultBuffer_,
                    pushboxMask,
                    QueryTriggerInteraction.Ignore
                );
                break;
            default:
                // Any other collider type, such as a mesh collider, throws.
                throw new Exception($"Invalid push box type :{PushBox.GetType()}");
        }

        // フィールドキャラのコライダーでもらってしまうのでここであれば除外
        overlapResultList_.Clear();
        foreach (var col in overlapResultBuffer_)
        {
            // Empty slots and the figure's own push box are dropped from the results.
            if (col != null && col != PushBox)
            {
                overlapResultList_.Add(col);
            }
        }
        return overlapResultList_;
    }
    /// <summary>
    ///   <para>くっつき開始</para>
    /// </summary>
    private void onCollaboStart(CollaboStartEventResponse res)
    {
        // くっつく先のキャラ
        getCollaboData(res,
            out var ownerFigure,
            out var ownerTransform,
            out var partnerParentConstraint
        );

        // くっつく
        Logger.Log($"{figureData_.LogHeader} CollaboStart: {ownerFigure.Template.Name}({ownerFigure.FigureId}) の {res.PartsName}PartsPoint にくっつく", "CollaboEvent");
        // If a sync is already running, onCollaboEnd is started without being awaited, using an
        // empty response. Its part before the first await runs now, before the new sync is set
        // below.
        if (Avatar.IsSyncPosition)
        {
            // 位置同期の上書きの場合はスマートに終了を飛ばす
            onCollaboEnd(new CollaboEndEventResponse()).Forget();
        }
        // Offsets, axes and weight come from source 0 of the ParentConstraint on this figure's own
        // Be part.
        Avatar.SetSyncPosition(
            sourceTransform: ownerTransform,
            partnerParentConstraint.GetTranslationOffset(0),
            partnerParentConstraint.GetRotationOffset(0),
            partnerParentConstraint.translationAxis,
            partnerParentConstraint.rotationAxis,
            partnerParentConstraint.weight
        );

        // くっつき中ははねない
        disablePushBox();

        // Ground IK weight is zeroed only for the CarryFormation part and only while the grounder
        // is enabled. setStandRotation sets it back to 1 when the collabo ends.
        if (QuabetroSetting.HackCollaboDisableGroundIk)
        {
            if (res.PartsName == "CarryFormation") // 運ぶ体勢の特別処理
            {
                var grounder = Transform.gameObject.GetComponent<RootMotion.FinalIK.GrounderFBBIK>();
                if (grounder != null && grounder.enabled)
                {
                    grounder.weight = 0f;
                }
            }
        }
    }
    /// <summary>
    /// Throws KeyNotFoundException when the owner figure, its part or this figure's part is
    /// missing, so onCollaboStart stops before changing anything. The own part's name is the owner
    /// part's name prefixed with Be: CarryFormation on the owner pairs with BeCarryFormation here.
    /// </summary>
    private void getCollaboData(
        CollaboStartEventResponse res,
        out IReadOnlyFigure ownerFigure,
        out Transform ownerTransform,
        out ParentConstraint partnerParentConstraint
    )
    {
        // 親キャラクタの特定
        if (!gameBoard_.TryGetFigure(res.FigureId, out ownerFigure))
        {
            throw new KeyNotFoundException($"Figure ID {res.FigureId} is not found.");
        }

        // 親のパーツを特定
        if (!ownerFigure.Avatar.TryGetParts(res.PartsName, out ownerTransform, true))
        {
            throw new KeyNotFoundException($"{ownerFigure.Template.Name}({ownerFigure.FigureId})'s {res.PartsName}PartsPoint is not found.");
        }

        // 自分のパーツを特定
        if (!Avatar.TryGetParts("Be" + res.PartsName, out var partnerParts, true))
        {
            throw new KeyNotFoundException($"{figureData_.Template.Name}({figureData_.Id})'s Be{res.PartsName}PartsPoint is not found.");
        }

        // パーツの座標調整コンポーネント
        partnerParentConstraint = partnerParts.GetComponentSafe<ParentConstraint>();
    }
    private bool canCollaboEnd(CollaboEndEventResponse res)
    {
        return figureData_.IsSameFigureId(res.OwnerFigureId, res.PartnerFigureId);
    }
    private async UniTaskVoid onCollaboEnd(CollaboEndEventResponse res)
    {
        // For a session that ends with End and has a positive delay, release waits that many
        // FixedUpdate ticks; a delay of 3 waits three physics steps.
        if(GameMaster.ReadField.TryGetCollaboSession(res.OwnerFigureId, out var session)){
            if(session.EndType == CollaboSession.EndTypes.End && session.EndDelayFrame > 0){
                await UniTask.DelayFrame(session.EndDelayFrame, PlayerLoopTiming.FixedUpdate);
            }
        }
                // The sync is only cleared when the root object carries a ParentConstraint.
                if (gameObject.TryGetComponent<ParentConstraint>(out var pc))
                {
                    Logger.Log(figureData_.LogHeader + " CollaboEnd くっつく終了.", "CollaboEvent");
                    Avatar.ClearSyncPosition();
                }
            
        // くっつきから開放された為着地操作
        setStandRotation();
        // コラボした時くっつくほうで使用する
        if (res.PartnerFigureId == figureData_.Id)
        {
            // Only the partner is moved: it is placed on the line from the owner to its push box,
            // then snapped to the path graph.
            var ownerPosition = GameMaster.ReadField.GetFigure(res.OwnerFigureId).Position;

            //押し合い判定設定と被弾設定がほぼ被ってるので位置が詰んだらそっちも見る
            Transform.SetPosition(getValidPositionFromTarget(ownerPosition.ToUnity()));
        }

        // The push box comes back after the position is set, and the figure is then moved out of
        // any overlaps.
        enablePushBox(adjustPosition: true);
    }

    /// <summary>
    ///   <para>参照キャラからモデルにかかる有効な位置を取得する</para>
    /// </summary>
    private Vector3 getValidPositionFromTarget(Vector3 referencePosition)
    {
        // A ray from the reference towards the push box stops at the first non-ground field
        // collider, whose hit point becomes the target. A ground hit or a clear path keeps the
        // push box position.
        var direction = PushBox.transform.position - referencePosition;
        var correctedTargetPosition = PushBox.transform.position;

        if (Physics.Raycast(referencePosition, direction, out var hit, direction.magnitude, LayerTagPack.FieldLayerMask))
        {
            if (!hit.collider.CompareTag("MapGround"))
            {
                correctedTargetPosition = hit.point;
            }
        }
        return getValidPositionByAStarMesh(correctedTargetPosition);
    }


    /// <summary>
    ///   <para>着地してRotationを補正</para>
    /// </summary>
    private void setStandRotation()
    {
        // Pitch and roll are zeroed and yaw is kept, so local angles of (30, 90, 10) become (0,
        // 90, 0).
        var angle = gameObject.transform.localEulerAngles;
        angle.x = 0f;
        angle.z = 0f;
        gameObject.transform.localEulerAngles = angle;

        if (QuabetroSetting.HackCollaboDisableGroundIk)
        {
            var grounder = Transform.gameObject.GetComponent<RootMotion.FinalIK.GrounderFBBIK>();
            if (grounder != null)
            {
                grounder.weight = 1f;
            }
        }
    }
    private bool canCollaboConstraintEnd(CollaboConstraintEndEventResponse res)
    {
        return figureData_.IsSameFigureId(res.OwnerFigureId, res.PartnerFigureId);
    }
    private void onCollaboConstraintEnd(CollaboConstraintEndEventResponse res)
    {
        // The response passed on is a new, empty one rather than res, so the session lookup and
        // the partner check in onCollaboEnd see its default ids.
        onCollaboEnd(new CollaboEndEventResponse()).Forget();
    }
    private void onSetActiveModel(SetActiveModelEventResponse res)
    {
        // A missing object only logs a warning and changes nothing.
        var target = gameObject.FindByName(res.Name);
        if (target == null)
        {
            Logger.LogWarning("Not Found Model Object. PartsName: " + res.Name);
            return;
        }

        target.gameObject.SetActive(res.Active);
    }

    /// <summary>
    ///   <para>死亡</para>
    /// </summary>
    private async UniTaskVoid onDeath(int count)
    {
        // The pose is cleared at once. The puppet state is switched after a one-millisecond delay,
        // and only if the PuppetMaster is still enabled at that point.
        CharaAnime.ClearPose();
        // ドールマスターによる物理アニメがオンならオン
        if (Avatar.RMPuppetMaster)
        {
            await UniTask.Delay(1);
            if (Avatar.RMPuppetMaster.enabled)
            {
                Avatar.RMPuppetMaster.state = PuppetMaster.State.Dead;
            }
        }
    }

    private async UniTaskVoid onRevive()
    {
        // Follows the same pattern as onDeath for the Alive state, without clearing the pose.
        if (Avatar.RMPuppetMaster)
        {
            await UniTask.Delay(1);
            if (Avatar.RMPuppetMaster.enabled)
            {
                Avatar.RMPuppetMaster.state = PuppetMaster.State.Alive;
            }
        }
    }

    /// <summary>
    ///   <para>ワールドから離脱して行ったとき</para>
    /// </summary>
    private void onLeaveFromWorld(LeaveFromWorldResponse res)
    {
        switch (res.PerformanceKey)
        {
            // For ExplosionForce, the ForceReceiver child is detached from this object before the
            // release below and is given an explosion at the model centre. Every key, this one
            // included, ends in Toybox.Release.
            case "ExplosionForce":
                var forceReciever = transform.GetComponentInChildren<ForceReceiver>();
                forceReciever.transform.SetParent(null);

                forceReciever.GetExplosionForce(new ForceReceiver.ExplosionForceData()
                {
                    Force = 4500,
                    ExplosionPoint = Avatar.ModelCenter.position,
                    Radius = 350,
                });
                break;
            default: break;
        }

        Toybox.Release(gameObject);
    }

    /// <summary>
    ///   <para>戦闘状態が変更した時の処理</para>
    /// </summary>
    private void onChangeInfightState(bool isInfight)
    {
        // Only entering a fight clears the pose; leaving one does nothing.
        if (isInfight)
        {
            CharaAnime.ClearPose();
        }
    }

    /// <summary>
    ///   <para>表示判定用のレンダラーを作成</para>
    /// </summary>
    private Renderer makeVisibleJudgeRenderer()
    {
        var visibleJudgeObject = new GameObject("VisibleJudgeRenderer");
        visibleJudgeObject.transform.SetParent(transform);
        visibleJudgeObject.transform.SetLocalPosition(Vector3.zero);
        // The renderer has no mesh set here and serves only the Visible check, through its
        // isVisible state.
        return visibleJudgeObject.AddComponentSingle<SkinnedMeshRenderer>();
    }

    /// <summary>
    ///   <para>方角補正用オブジェクトを生成する。</para>
    /// </summary>
    private GameObject makeCorrectDirCenterObject()
    {
        var correctDirCenter = new GameObject("CorrectDirCenter");
        correctDirCenter.transform.SetParent(transform);
        // The child follows the avatar's Center part through a ParentConstraint.
        var pc = correctDirCenter.AddComponentSingle<ParentConstraint>();

        if (Avatar.TryGetParts(AvatarPartsInfo.AvatarPartsType.Center, out var center))
        {
            pc.AddSource(new ConstraintSource()
            {
                sourceTransform = center,
                weight = 1f
            });
        }
        else
        {
            throw new Exception("FigurePrefab の AvatarInfo に Center が設定されていません。");
        }

        // The offset cancels the Center's rotation and applies the root's, so at creation the
        // child's axes match the root's; afterwards they turn with the Center. GetFaceDir casts
        // along these axes.
        Quaternion rotateOffset = Quaternion.Inverse(center.rotation) * transform.rotation;
        pc.SetRotationOffset(0, rotateOffset.eulerAngles);
        pc.constraintActive = true;


        return correctDirCenter;
    }
}
