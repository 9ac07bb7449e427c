/*
 * Drives one figure's character animator from its model. It picks idle and upper-body states, sets
 * smoothed walk and direction parameters, plays skill, revive and hitback animations, and applies
 * hit stop. Through ISyncAnimationObservable it publishes idle entry, walk, direction and mirrored
 * skill animations. doStartSyncAnimation subscribes to another figure's streams so this figure
 * copies them, and doEndSyncAnimation disposes those subscriptions. The walk and direction
 * calculations keep smoothing state in lastMoveZ_ and lastMoveX_, which resetLastMove zeroes at
 * short events, performance start and gimmick end. playAnimation is the common exit for state
 * plays: a successful play restarts the infight timer and cancels any freeze.
 */
using System;
using System.Collections.Generic;
using CharacterSystem;
using Command;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Quabetro;
using Quabetro.Middleware;
using Quabetro.Scenario;
using Game;
using Master;
using UnityEngine;
using UnityEngine.Profiling;
using UniRx;

public class FigureAnimator : FigureCommandResponseHandler, ISyncAnimationObservable
{
    public const string DYING_IDLE_STATE_NAME = "Dying";
    
    /// <summary>
    /// Placeholder in a skill's animation name; onActionSkill replaces it with the equipped
    /// weapon's MotionName.
    /// </summary>
    private const string REPLACE_WEAPON = "{Weapon}";

    /// <summary>
    /// Subscriptions to another figure's sync streams, collected so doEndSyncAnimation can dispose
    /// them together.
    /// </summary>
    private readonly List<IDisposable> syncAnimationDisposables_ = new List<IDisposable>();

    /// <summary>
    /// Candidates for skill animations that start with ':'; each one whose ':' + AnimationKey
    /// equals the animation name is played.
    /// </summary>
    private BaseBranchAnime[] branchAnime_;
    /// <summary>
    /// Time.time of the last infight refresh; isInfightIdle_ stays true for 5 seconds after it.
    /// </summary>
    private float infightStartTime_;
    private float lastMoveZ_;
    private float lastMoveX_;
    /// <summary>
    /// Snap targets: a smoothed value within 0.01 of 0, 1, 2 or 3 becomes exactly that number, so
    /// the 1/8 smoothing settles instead of creeping forever.
    /// </summary>
    private List<int> clampList_ = new List<int>() { 0, 1, 2, 3 };

    private CharacterAnimator controller_ => figure_.CharaAnime;

    /// <summary>
    /// True while the model reports Infight, or for under 5 s after updateInfightTime. For example,
    /// a refresh at 10.0 keeps it true at 14.9 and false from 15.0 unless Infight is set.
    /// </summary>
    private bool isInfightIdle_ => Time.time - infightStartTime_ < 5f || figureData_.Infight;

    private IObservable<bool> onChangeInfightState_ =>
        this.ObserveEveryValueChanged(_ => isInfightIdle_);

    /// <summary>
    /// The predicate is true while moving, or when the figure can move or is airborne and the
    /// current state has finished. TrueOnly passes only values that turn true, and dead figures are
    /// filtered out.
    /// </summary>
    IObservable<bool> ISyncAnimationObservable.OnEnteredIdle =>
        this.ObserveEveryValueChanged(self =>
            {
                if (figureData_.IsMoving)
                {
                    return true;
                }

                return (figureData_.CanMoving || !figureData_.OnGround) &&
                       controller_.CurrentStateFinished;
            })
            .TrueOnly()
            .Where(_ => figureData_.IsAlive);

    /// <summary>
    /// Skip(1) drops the value emitted on subscription, so followers only get later changes. Each
    /// poll runs changedAnimationWalk, which advances lastMoveZ_.
    /// </summary>
    IObservable<float> ISyncAnimationObservable.OnUpdateWalk =>
        figureData_.ObserveEveryValueChanged(changedAnimationWalk).Skip(1);
    
    /// <summary>
    /// Returns the smoothed forward walk value. Airborne returns 0 without touching lastMoveZ_.
    /// Full run forces a speed of 3 and run forces 2; otherwise the velocity magnitude is used.
    /// While targeting without running, the speed is scaled by the cosine of the angle between the
    /// target direction and the movement: sideways at 90° gives 0 and backwards at 180° gives minus
    /// the speed.
    /// </summary>
    private float changedAnimationWalk(IReadOnlyFigureModel f)
    {
        var value = 0.0f;

        if (!f.OnGround)
        {
            return 0.0f;
        }

        if (f.IsMoving)
        {
            var walkSpeed = f.MoveVelocity.Magnitude;
            if (f.IsFullRunMove)
            {
                walkSpeed = 3f;
            }
            else if (f.IsRunMove)
            {
                walkSpeed = 2f;
            }

            if (f.IsTargeting && !f.IsRunMove)
            {
                // A player's velocity is rotated about the up axis by the camera's Rotation before
                // it is compared with the target direction; other figures use their velocity
                // unchanged.
                IReadOnlyQuabetroVector3 moveVelocity = f.IsPlayer
                    ? QuabetroQuaternion.AngleAxis(Quabetro.Middleware.GameMaster.ReadField.Camera.Rotation, QuabetroVector3.Up) * f.MoveVelocity
                    : f.MoveVelocity;

                var targetPos = f.TargetFigure.Position - f.Position;
                // A non-zero ForceFacePosWhenWalk replaces the target figure as the facing
                // reference.
                if (!f.ForceFacePosWhenWalk.IsZero)
                {
                    targetPos = f.ForceFacePosWhenWalk - f.Position;
                }

                var degree = QuabetroAngleCalculator.SignedAngle(targetPos, moveVelocity, true);
                var radian = RenriRia.Math.DToR(degree);
                value = (float)Math.Cos(radian) * walkSpeed;
            }
            else
            {
                value = walkSpeed;
            }
        }

        if (f.CanMoving)
        {
            // Moves 1/8 of the way toward the new value on each evaluation. From 0 toward 2 this
            // gives 0.25, then 0.46875, and so on until snapping.
            value = (lastMoveZ_ * 7f + value * 1f) / 8f;
            foreach (var clampValue in clampList_)
            {
                if (Mathf.Abs(value - clampValue) < 0.01f)
                {
                    value = clampValue;
                    break;
                }
            }

            lastMoveZ_ = value;
        }
        else
        {
            // When movement is not allowed, the smoothing state resets and 0 is returned
            // immediately.
            lastMoveZ_ = 0f;
        }

        return lastMoveZ_;
    }

    IObservable<float> ISyncAnimationObservable.OnUpdateDirection =>
        figureData_.ObserveEveryValueChanged(changedAnimationDirection).Skip(1)
    ;

    /// <summary>
    /// Returns the smoothed sideways value: the sine of the same signed target angle, times the raw
    /// velocity magnitude (run overrides do not apply). It has no ground check, and it targets 0
    /// unless the figure is moving while targeting without running.
    /// </summary>
    private float changedAnimationDirection(IReadOnlyFigureModel f)
    {
        var value = 0.0f;
        if (f.IsMoving)
        {
            if (f.IsTargeting && !f.IsRunMove)
            {
                var targetPos = f.TargetFigure.Position - f.Position;
                if (!f.ForceFacePosWhenWalk.IsZero)
                {
                    targetPos = f.ForceFacePosWhenWalk - f.Position;
                }

                IReadOnlyQuabetroVector3 moveVelocity = f.IsPlayer
                    ? QuabetroQuaternion.AngleAxis(Quabetro.Middleware.GameMaster.ReadField.Camera.Rotation, QuabetroVector3.Up) * f.MoveVelocity
                    : f.MoveVelocity;
                var degree = QuabetroAngleCalculator.SignedAngle(targetPos, moveVelocity, true);
                var radian = RenriRia.Math.DToR(degree);
                var magnitude = f.MoveVelocity.Magnitude;
                value = (float)Math.Sin(radian) * magnitude;
            }
        }

        if (f.CanMoving)
        {
            value = (lastMoveX_ * 7f + value * 1f) / 8f;

            // The snap targets are 0 to 3, so negative (opposite-side) values snap only when near
            // 0.
            foreach (var clampValue in clampList_)
            {
                if (Mathf.Abs(value - clampValue) < 0.01f)
                {
                    value = clampValue;
                    break;
                }
            }

            lastMoveX_ = value;
        }
        else
        {
            lastMoveX_ = 0f;
        }

        return lastMoveX_;
    }

    private void resetLastMove()
    {
        lastMoveZ_ = 0;
        lastMoveX_ = 0;
    }


    /// <summary>
    /// Lets followers start their idle at this figure's current phase (see the Idle case in
    /// doStartSyncAnimation).
    /// </summary>
    float ISyncAnimationObservable.IdleNormalizedTime => controller_.IdleNormalizedTime;

    /// <summary>
    /// onActionSkill pushes a "With"-prefixed copy of each skill animation here during a collab
    /// session; followers play it through doAnimation.
    /// </summary>
    private UniRx.Subject<PlayAnimationData> syncAnimationSubject_ = new UniRx.Subject<PlayAnimationData>();

    IObservable<PlayAnimationData> ISyncAnimationObservable.OnSyncAnimation => syncAnimationSubject_;

    // INITIALIZE

    private void Start()
    {
        controller_.PlayWithIdle();
    }

    private void OnEnable()
    {
        // Re-enabling the component resumes the last played animation instead of starting fresh.
        controller_.PlayedAnimeWithLastPlayAnime();
    }

    private void Update()
    {
        // The animator's Ex part is ticked from this component's Update, so it only advances while
        // this component is enabled.
        controller_.Ex.Update();
    }

    /// <summary>An action skill plays its animation, whose frame events (e.g. the weapon's trail) the figure hands on; a
    /// scenario's idle commands set and clear the idle pose.</summary>
    public override void SetupSubscribe()
    {
        // AddTo(gameObject) ends both subscriptions when the GameObject is destroyed.
        figureViewModel_.OnActionSkill.Subscribe(onActionSkill).AddTo(gameObject);
        figureViewModel_.OnScenarioCommand.Subscribe(onScenarioCommand).AddTo(gameObject);
    }

    // MESSAGE RECEIVE

    private void updateInfightTime()
    {
        infightStartTime_ = Time.time;
    }

    /// <summary>
    /// Landing or leaving the ground recomputes the Falling/Infight/Normal idle; playback is
    /// skipped while an emote runs.
    /// </summary>
    private void onGround(UpdateOnGroundResult res)
    {
        if (controller_.Ex.IsPlayingEmote)
        {
            return;
        }

        controller_.ChangeIdleState(getIdleState());
        controller_.PlayWithIdleIfNeeded();
    }

    /// <summary>
    /// While a gimmick runs, the upper body is forced to idle and idle plays; when it ends, only
    /// the walk and direction smoothing is reset.
    /// </summary>
    private void onGimmickEvent(bool isStart)
    {
        controller_.SetForceUpperBodyStateToIdle(isStart);
        if (isStart)
        {
            controller_.PlayWithIdle();
        }
        else
        {
            resetLastMove();
        }
    }


    private void onShortEventStart(ShortEventStartCommand cmd)
    {
        resetLastMove();
        updateInfightTime();
        playWithIdle();
    }

    private void onScenarioCommand(ScenarioActorCommand cmd)
    {
        // ResetIdle clears the pose and SetIdle applies its State; any other scenario command is
        // ignored.
        switch (cmd)
        {
            case ScenarioCommandResetIdle reset:
                controller_.ClearPose();
                return;
            case ScenarioCommandSetIdle set:
                controller_.SetPose(set.State);
                break;
        }
    }

    /// <summary>
    /// Only a performance start does anything. After one yield to LastFixedUpdate (cancelled on
    /// destroy), the last animation resumes unless an emote, a playing state, or an inability to
    /// act or move blocks it.
    /// </summary>
    private async UniTaskVoid onChangeInPerformance(bool isPerformanceStart)
    {
        if (isPerformanceStart)
        {
            resetLastMove();
            
            await UniTask.Yield(PlayerLoopTiming.LastFixedUpdate, this.GetCancellationTokenOnDestroy());

            if (controller_.Ex.IsPlayingEmote || !figureData_.CanAction || !figureData_.CanMoving)
            {
                return;
            }

            if (controller_.IsPlayingState)
            {
                return;
            }
            
            controller_.PlayedAnimeWithLastPlayAnime();
        }
    }

    /// <summary>
    /// The idle state must be set before PlayWithIdle so the play uses the current weapon, ground
    /// and infight idle.
    /// </summary>
    private void playWithIdle()
    {
        controller_.ChangeIdleState(getIdleState());
        controller_.PlayWithIdle();
    }

    /// <summary>
    /// Looks up the shared figure and its ISyncAnimationObservable component, then subscribes once
    /// per listed type. Anim plays the mirrored animation, Idle restarts idle at the leader's
    /// normalized time, and Walk and Dir copy the parameters. Each subscription ends at
    /// doEndSyncAnimation or when this GameObject is destroyed.
    /// </summary>
    private void doStartSyncAnimation(FigureAll.SyncAnimationPacket packet)
    {
        var sharedFigure = gameBoard_.GetFigure(packet.FigureId);
        var animationObservable = sharedFigure.Transform.GetComponent<ISyncAnimationObservable>();
        
        foreach (var type in packet.SyncAnimationTypes)
        {
            switch (type)
            {
                case Master.CollaboInfo.Types.SyncAnimationType.Anim:
                    syncAnimationDisposables_.Add(
                        animationObservable.OnSyncAnimation.Subscribe(doAnimation).AddTo(gameObject));
                    break;
                case Master.CollaboInfo.Types.SyncAnimationType.Idle:
                    syncAnimationDisposables_.Add(
                        animationObservable.OnEnteredIdle.Subscribe(_ =>
                        {
                            controller_.PlayWithIdle(animationObservable.IdleNormalizedTime);
                        }).AddTo(gameObject));
                    break;
                case Master.CollaboInfo.Types.SyncAnimationType.Walk:
                    syncAnimationDisposables_.Add(
                        animationObservable.OnUpdateWalk.Subscribe(onAnimationWalk).AddTo(gameObject));
                    break;
                case Master.CollaboInfo.Types.SyncAnimationType.Dir:
                    syncAnimationDisposables_.Add(
                        animationObservable.OnUpdateDirection.Subscribe(onAnimationDirection).AddTo(gameObject));
                    break;
            }
        }
    }

    private void doEndSyncAnimation(int figureId)
    {
        // Disposes every stored sync subscription, then clears the list so the next start begins
        // empty.
        foreach (var disposable in syncAnimationDisposables_)
        {
            disposable.Dispose();
        }
        syncAnimationDisposables_.Clear();
    }

    /// <summary>
    /// Facing down plays PrereviveFaceDown and any other facing plays PrereviveFaceUp, with no
    /// transition.
    /// </summary>
    private void onNeedsReviveEvent(bool a)
    {
        var dir = figure_.GetFaceDir();
        if (dir == Figure.FaceDir.Down)
        {
            playAnimation(CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.System, "PrereviveFaceDown"), 0f);
        }
        else
        {
            playAnimation(CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.System, "PrereviveFaceUp"), 0f);
        }
    }

    /// <summary>
    /// Skipped while an upper-body state is set or the figure cannot move. An active GuardElement
    /// effect switches to the guard variant, played on the upper body with a 0.25 s blend.
    /// </summary>
    private void onUsePartyAction(UseActiveSkillResponse res)
    {
        if (controller_.IsUpperBodyStateSet || !figureData_.CanMoving)
        {
            return;
        }

        var motionName = "ForwardPointing";
        if (figureData_.Status.HasStatusEffectActive(StatusAttributeType.GuardElement))
        {
            motionName = "ForwardPointingGuard";
        }

        controller_.PlayForUpperBody(CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.System, motionName),
            0.25f);
    }

    private void onEnteredIdle(bool a)
    {
        if (controller_.Ex.IsPlayingEmote)
        {
            return;
        }

        playWithIdle();
    }

    private void onUpperBodyStateFinished()
    {
        if (controller_.Ex.IsPlayingEmote)
        {
            return;
        }

        controller_.PlayWithUpperBodyIdle();
    }

    /// <summary>
    /// While frozen, parameter updates are dropped so hit stop holds the pose.
    /// </summary>
    private void onAnimationWalk(float WalkSpeed)
    {
        if (controller_.Ex.IsFreeze)
        {
            return;
        }

        controller_.Param.SetWalk(WalkSpeed);
    }

    private void onAnimationDirection(float value)
    {
        if (controller_.Ex.IsFreeze)
        {
            return;
        }

        controller_.Param.SetDir(value);
    }

    /// <summary>
    /// Only Lastdamage and Stamina damage cause hit stop; every other rep returns before freezing.
    /// </summary>
    private void onHitStop(DamageResponse res)
    {
        switch (res.DamageRep)
        {
            case DamageResponse.Types.DamageRepType.Lastdamage:
            case DamageResponse.Types.DamageRepType.Stamina:
                break;
            default:
                return;
        }

        var frame = getHitStopFrame(res.HitDamageRate);
        controller_.Ex.FreezeSyncForFrame(frame).Forget();
    }

    /// <summary>
    /// Walks the thresholds from the highest index down to 1 and returns frames[i] at the first
    /// threshold the rate reaches; indices with no matching frame entry are skipped. With
    /// thresholds [0, 0.3, 0.6] and frames [1, 3, 5], a rate of 0.5 gives 3 and 0.1 falls through
    /// to frames[0] = 1. frames must be non-empty.
    /// </summary>
    private int getHitStopFrame(float damageRate)
    {
        var damageThresholds = G.ActionConfig.HitstopDamageRateThreshold;
        var frames = G.ActionConfig.HitstopFrame;
        for (var i = damageThresholds.Count - 1; i > 0; i--)
        {
            if (i >= frames.Count) continue;
            if (damageRate >= damageThresholds[i])
            {
                return frames[i];
            }
        }

        return frames[0];
    }
    
    private void doAnimation(PlayAnimationData data)
    {
        playAnimation(data.AnimationName, data.TransitionSeconds);
    }

    /// <summary>
    /// An empty or null name clears the overwrite idle. ToIdleState forces idle to play; otherwise
    /// idle plays only if needed.
    /// </summary>
    private void onChangeIdleEvent(ChangeIdleEventResponse res)
    {
        if (string.IsNullOrEmpty(res.Name))
        {
            controller_.ClearOverwriteIdleState();
        }
        else
        {
            controller_.SetOverwriteIdleState(res.Name);
        }

        if (res.ToIdleState)
        {
            controller_.PlayWithIdle();
        }
        else
        {
            controller_.PlayWithIdleIfNeeded();
        }
    }

    private void onOverrideIdle(string stateName)
    {
        if (string.IsNullOrEmpty(stateName))
        {
            controller_.ClearOverwriteIdleState();
        }
        else
        {
            controller_.SetOverwriteIdleState(stateName);
        }

        controller_.PlayWithIdleIfNeeded();
    }

    private void doStopAnim(StopAnimEventResponse res)
    {
        // A frame count of 0 cancels the freeze when Active, and otherwise freezes with no frame
        // limit; a positive count freezes for that many frames.
        if (res.ActiveFrame == 0)
        {
            if (res.Active)
            {
                controller_.Ex.CancelFreeze();
            }
            else
            {
                Logger.Log(figure_.GameObject.name + " hit stop infinite", "HitStop");
                controller_.Ex.FreezeSyncForFrame(0, true).Forget();
            }
        }
        else
        {
            Logger.Log($"{figure_.GameObject.name} hit stop {res.ActiveFrame} frame", "HitStop");
            controller_.Ex.FreezeSyncForFrame(res.ActiveFrame).Forget();
        }
    }

    // UPPER BODY

    private string getUpperBodyState()
    {
        // The upper-body state is "Dying" while dying and "None" otherwise; onChangeDying applies
        // it.
        if (figureData_.IsDying)
        {
            return DYING_IDLE_STATE_NAME;
        }

        return "None";
    }

    private void onChangeDying(bool a)
    {
        // The upper-body state changes even during an emote; only the idle replay waits.
        controller_.ChangeUpperBodyState(getUpperBodyState());
        if (controller_.Ex.IsPlayingEmote)
        {
            return;
        }

        controller_.PlayWithIdleIfNeeded();
    }

    // IDLE

    private string getIdleState()
    {
        // Builds the idle state name from the weapon. Airborne gives MotionName + "Falling" (for
        // example, "Sword" gives "SwordFalling"), infight gives MotionName + "Infight", and
        // otherwise NormalIdleName + "Normal" is used.
        var weapon = figureData_.Inventory.Equipment.Weapon;
        if (!figureData_.OnGround)
        {
            return weapon.EquipmentParam.MotionName + "Falling";
        }

        if (isInfightIdle_)
        {
            return weapon.EquipmentParam.MotionName + "Infight";
        }

        return weapon.EquipmentParam.NormalIdleName + "Normal";
    }

    // ノーマル/戦闘中

    private void onChangeInfightState(bool isInfight)
    {
        // Only entering infight refreshes the timer; leaving does not shorten the 5 s window.
        if (isInfight)
        {
            updateInfightTime();
        }
    }

    private async UniTask onAfterChangeInfightState(bool isInfight)
    {
        // The idle state is updated first in every case; the transition motion below needs the
        // figure to be free.
        controller_.ChangeIdleState(getIdleState());

        if (!figureData_.CanAction || !figureData_.CanMoving)
        {
            return;
        }

        // During a collab session, idle is driven by the sync streams, so the battle-idle
        // transition is skipped.
        var isCollabo = Quabetro.Middleware.GameMaster.ReadField.IsCollaboSessionActive(figureData_.Id);
        if (controller_.IsPlayingState ||
            controller_.OverrideIdleStateData.IsValid ||
            controller_.IsUpperBodyStateSet ||
            controller_.Ex.IsPlayingEmote ||
            isCollabo)
        {
            return;
        }

        // Non-players wait a random 100 to 999 ms (the upper bound of Random.Range is exclusive),
        // cancelled on destroy. The blocking checks above are not repeated after the wait.
        if (!figureData_.IsPlayer)
        {
            await UniTask.Delay(UnityEngine.Random.Range(100, 1000), false, PlayerLoopTiming.Update,
                this.GetCancellationTokenOnDestroy());
        }

        if (isInfight)
        {
            controller_.PlayForUpperBody(
                CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.System, "BattleIdleIn"),
                0f
            );
        }
        else
        {
            controller_.PlayForUpperBody(
                CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.System, "BattleIdleOut"),
                0f
            );
        }
    }

    private void onActionSkill(ActionSkillResponse res)
    {
        // Empty names return early. In a collab session, a "With"-prefixed copy goes to followers
        // before the local play. Names starting with ':' select branch animations, "Idle" plays
        // the idle, {Weapon} is substituted, and anything else plays in the Action substate.
        var data = res.SkillContext.ActionSkill;
        if (data.Animation.IsNullOrEmpty())
        {
            return;
        }

        if (!string.IsNullOrEmpty(data.Animation))
        {
            if (Quabetro.Middleware.GameMaster.ReadField.IsCollaboSessionActive(figureData_.Id))
            {
                syncAnimationSubject_.OnNext(
                    new PlayAnimationData
                    {
                        AnimationName = "With" + data.Animation,
                        LayerName = data.AnimationLayer,
                        TransitionSeconds = data.AnimationTransitionSeconds,
                    });
            }
        }
        
        // 分岐アニメ
        if (data.Animation[0] == ':')
        {
            // Every matching branch is played, using the branch's own substate. Names with no
            // match play nothing but still return. For example, ":Death" picks DeathFaceDown,
            // DeathFaceUp or DeathStand.
            foreach (var branch in branchAnime_)
            {
                if (":" + branch.AnimationKey == data.Animation)
                {
                    playAnimation(CharacterAnimator.GetStateName(branch.StateType, branch.GetStateName(figure_)),
                        data.AnimationTransitionSeconds, data.AnimationLayer);
                }
            }

            return;
        }

        // 同名IDLEステート
        if (data.Animation == "Idle")
        {
            controller_.PlayWithIdle();
            return;
        }

        // ステート名の中に武器名を入れる
        var stateName = data.Animation;
        // For example, "{Weapon}Attack1" with MotionName "Sword" becomes "SwordAttack1".
        if (stateName.Contains(REPLACE_WEAPON))
        {
            var weaponName = figureData_.Inventory.Equipment.Weapon.EquipmentParam.MotionName;
            stateName = stateName.Replace(REPLACE_WEAPON, weaponName);
        }

        playAnimation(CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.Action, stateName),
            data.AnimationTransitionSeconds, data.AnimationLayer);
    }

    /// <summary>
    /// Plays each non-empty hitback animation in the Hitback substate with no blend, after
    /// substituting {Dir} with the name of res.Dir. It then waits AnimationFrame[i] FixedUpdate
    /// frames before the next one. i counts only the played entries, so AnimationFrame lines up
    /// with non-empty animations, and the token can cancel the sequence.
    /// </summary>
    private async UniTask onHitbackEvent(HitbackEventResponse res, System.Threading.CancellationToken cancellationToken)
    {
        if (!res.HasHitback)
        {
            return;
        }

        var hitbackData = res.HitbackInfo;

        var i = 0;
        var dir = res.Dir.ToString();
        foreach (var anime in hitbackData.Animation)
        {
            if (string.IsNullOrEmpty(anime))
            {
                continue;
            }

            var stateName = anime;
            if (anime.Contains("{Dir}"))
            {
                stateName = anime.Replace("{Dir}", dir);
            }

            playAnimation(CharacterAnimator.GetStateName(CharacterAnimator.SubStateType.Hitback, stateName), 0f);
            await UniTask.DelayFrame(hitbackData.AnimationFrame[i], PlayerLoopTiming.FixedUpdate, cancellationToken);
            i++;
        }
    }

    /// <summary>
    /// Only a successful Play refreshes the infight timer and cancels any freeze; a rejected play
    /// leaves both unchanged.
    /// </summary>
    private void playAnimation(string stateName, float transitionDuration = 0.25f, string layerName = "")
    {
        if (controller_.Play(stateName, layerName, transitionDuration))
        {
            updateInfightTime();
            controller_.Ex.CancelFreeze();
        }
    }
}

/// <summary>
/// A skill animation ':' + AnimationKey maps to a state chosen from the figure's facing, in the
/// Reaction substate unless overridden.
/// </summary>
internal abstract class BaseBranchAnime
{
    public abstract string AnimationKey { get; }
    public abstract string GetStateName(IReadOnlyFigure figure);

    public virtual CharacterAnimator.SubStateType StateType => CharacterAnimator.SubStateType.Reaction;
}

internal class ReviveBranchAnime : BaseBranchAnime
{
    public override string AnimationKey => "Revive";

    public override string GetStateName(IReadOnlyFigure figure)
    {
        var dir = figure.GetFaceDir();
        if (dir == Figure.FaceDir.Down)
        {
            return "ReviveFaceDown";
        }

        return "ReviveFaceUp";
    }
}

/// <summary>
/// Left gives ReviveFaceLeft; any other facing gives ReviveFaceRight.
/// </summary>
internal class ReviveSidewayBranchAnime : BaseBranchAnime
{
    public override string AnimationKey => "ReviveSideway";

    public override string GetStateName(IReadOnlyFigure figure)
    {
        var dir = figure.GetFaceDir();
        if (dir == Figure.FaceDir.Left)
        {
            return "ReviveFaceLeft";
        }

        return "ReviveFaceRight";
    }
}

internal class StandupBranchAnime : BaseBranchAnime
{
    public override string AnimationKey => "Standup";

    public override string GetStateName(IReadOnlyFigure figure)
    {
        var dir = figure.GetFaceDir();
        if (dir == Figure.FaceDir.Down)
        {
            return "StandupFaceDown";
        }

        return "StandupFaceUp";
    }
}

internal class StandupSidewayBranchAnime : BaseBranchAnime
{
    public override string AnimationKey => "StandupSideway";

    public override string GetStateName(IReadOnlyFigure figure)
    {
        var dir = figure.GetFaceDir();
        if (dir == Figure.FaceDir.Left)
        {
            return "StandupFaceLeft";
        }

        return "StandupFaceRight";
    }
}

/// <summary>
/// Down and Up give lying variants; any other facing gives DeathStand.
/// </summary>
internal class DeathBranchAnime : BaseBranchAnime
{
    public override string AnimationKey => "Death";

    public override string GetStateName(IReadOnlyFigure figure)
    {
        var dir = figure.GetFaceDir();
        
        switch (dir)
        {
            case Figure.FaceDir.Down:
                return "DeathFaceDown";
            case Figure.FaceDir.Up:
                return "DeathFaceUp";
            default:
                return "DeathStand";
        }
    }
}

/// <summary>
/// Left and Right give sideways variants; any other facing gives DeathStand.
/// </summary>
internal class DeathSidewayBranchAnime : BaseBranchAnime
{
    public override string AnimationKey => "DeathSideway";

    public override string GetStateName(IReadOnlyFigure figure)
    {
        var dir = figure.GetFaceDir();
        
        switch (dir)
        {
            case Figure.FaceDir.Left:
                return "DeathFaceLeft";
            case Figure.FaceDir.Right:
                return "DeathFaceRight";
            default:
                return "DeathStand";
        }
    }
}
