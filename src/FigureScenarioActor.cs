/*
 * Lets a figure in the world be talked to and act in a scenario. Talking through the TalkToFigure
 * gimmick plays the scenario found from the actor info set by one of the SetActorInfo overloads.
 * In that scenario, a Combative command turns the figure hostile, and other narrative commands go
 * to Home.Narrative. Actor commands from the figure's view model run concurrently in
 * onScenarioCommand, which pauses and resumes the scenario player around blocking animations and
 * moves. A loop started in Start checks every half second whether the figure is more than 15 units
 * from ReceiveScenarioPosition and turns talking off if so.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BehaviorDesigner.Runtime.Tasks;
using ch.sycoforge.Decal;
using Cysharp.Threading.Tasks;
using Quabetro.MiniMap;
using Quabetro.Middleware;
using Quabetro.Scenario;
using Game;
using UniRx;
using UnityEngine;

/// <summary>
/// フィギュアシナリオを挿し込むアクター
/// </summary>
public class FigureScenarioActor : FigureCommandResponseHandler, IActGimmick, IActor, IMiniMapIconable
{
    #region Property

    /// <summary>
    /// IsMatchingTarget returns false for any gimmick key other than this one, so only this key
    /// makes the figure talkable.
    /// </summary>
    private const string INTERACTION_KEY = "TalkToFigure";
    /// <summary>
    /// Emoticon key that onReceiveDamage shows over this figure when a figure in the player's
    /// party, not counted as its enemy, damages it.
    /// </summary>
    private const string ANGRY_EMOTICON_KEY = "Common02";

    [field: Header("※設定してない場合は自動で子供から探す")]
    [field: SerializeField]
    [field: NaughtyAttributes.Label("ミニマップアイコン")]
    UiMapIcon IMiniMapIconable.MiniMapIcon { get; set; }

    IMiniMapIconAction IMiniMapIconable.MiniMapAction { get; set; }

    /// <summary>
    /// Null until one of the SetActorInfo overloads runs, so reading Info before then yields null.
    /// </summary>
    Master.ActorInfo IActor.Info => actorInfo_;
    Transform IActor.Transform => transform;
    void IActor.EnableTalk() => figureViewModel_.EnabledTalk();
    void IActor.DisableTalk() => figureViewModel_.DisableTalk();
    /// <summary>
    /// Anchor for the talk-distance check and the position handed to the scenario player; while
    /// IsZero() holds for it, the distance loop only waits.
    /// </summary>
    public Vector3 ReceiveScenarioPosition;
    /// <summary>
    /// Looked up with GetComponentInChildren on every access rather than cached.
    /// </summary>
    LookAtSystemMediator IActor.LookAtSystemMediator => GetComponentInChildren<LookAtSystemMediator>();

    #endregion


    #region Method

    /// <summary>
    /// Minimap setup comes first, then the distance loop starts; it reschedules itself until
    /// destruction cancels its waits.
    /// </summary>
    void Start()
    {
        ((IMiniMapIconable)this).Setup(gameObject, this);

        disableTalkIfOutOfDistance().Forget();

    }

    /// <summary>The scenario's commands to this actor that its view model hands on (anim, walk, fade-outs) play here.</summary>
    protected override void afterInit()
    {
        // Each command is forgotten rather than awaited, so a new command can start while an
        // earlier one still runs; AddTo ends the subscription with the game object.
        figureViewModel_.OnScenarioCommand.Subscribe(cmd => onScenarioCommand(cmd).Forget()).AddTo(gameObject);
    }


    /// <summary>
    /// Waits while the figure is in a fight, cannot talk, or its scenario position reports zero,
    /// then 500 ms later disables talk if it stands more than 15 units away; at 20 units talk goes
    /// off, at 10 it stays.
    /// </summary>
    async UniTaskVoid disableTalkIfOutOfDistance()
    {
        await UniTask.WaitWhile(
            () => figureData_.Infight || !figureData_.Status.CanTalk || ReceiveScenarioPosition.IsZero(),
            PlayerLoopTiming.Update,
            this.GetCancellationTokenOnDestroy());
        await UniTask.Delay(500, false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());

        if (Vector3.Distance(transform.position, ReceiveScenarioPosition) > 15f)
        {
            figureViewModel_.DisableTalk();
        }

        // Calling itself again repeats the whole check, starting with the same wait, so polling
        // continues until the destroy token cancels.
        disableTalkIfOutOfDistance().Forget();
    }


    /// <summary>
    /// actorinfoは登場人物等に設定されているものではなく、コードで個別で設定する
    /// </summary>
    /// <param name="actorKey">Srv.ActorInfo.json内のキー</param>
    public void SetActorInfo(string actorKey)
    {
        var actor = Game.G.FindActorInfoByActorKey(actorKey, true);
        actorInfo_ = actor;
        // Registration in ActorAll happens only after actorInfo_ is assigned, so the registry
        // never sees this actor before its info is set.
        GameMaster.ActorAll.Register(this);
        UnityEngine.Debug.Log($"[{GetType()}] 役者情報設定 {gameObject.name} → \"{actor.LogHeader}\"");
    }


    /// <summary>
    /// Builds actor info from the figure model with the given scenario label instead of looking it
    /// up by key, then registers the same way as the key overload.
    /// </summary>
    public void SetActorInfo(IReadOnlyFigureModel figureModel, string overwriteScenarioLabel)
    {
        actorInfo_ = Game.G.AddActorInfoByActorKey(figureModel, overwriteScenarioLabel);
        GameMaster.ActorAll.Register(this);
        UnityEngine.Debug.Log($"[{GetType()}] 役者情報設定 {gameObject.name} → \"{actorInfo_.LogHeader}\"");
    }


    Vector3 IActGimmick.Position => transform.position;


    /// <summary>
    /// True only for the talk key when the acting figure's data allows interaction with this
    /// figure's id.
    /// </summary>
    bool IActGimmick.IsMatchingTarget(string gimmickKey, IReadOnlyFigure figure)
    {
        return gimmickKey == INTERACTION_KEY && figure.Data.IsMatchingInteractionAvailable(figureData_.Id);
    }


    async UniTask IActGimmick.ActGimmick(IReadOnlyFigure figure)
    {
        // Talking plays the actor's scenario, its narrative commands handled here (execNarrativeCommand).
        await GameManager.Ui.ScenarioPlayer.Play(Home.Narrative.Story.FindScenarioByActorInfo(actorInfo_), execNarrativeCommand, ReceiveScenarioPosition);
        // The gimmick completes only once the scenario player stops reporting IsPlaying, checked
        // at LastUpdate and cancelled when the object is destroyed.
        await UniTask.WaitWhile(() => GameManager.Ui.ScenarioPlayer.IsPlaying, PlayerLoopTiming.LastUpdate, destroyCancellationToken);
    }



    /// <summary>
    /// Callback the scenario player invokes for each narrative command of the talk scenario.
    /// </summary>
    void execNarrativeCommand(NarrativeCmdCode cmd)
    {
        switch (cmd.Type)
        {
            // Combative switches the figure from talkable to hostile and is not forwarded to
            // Home.Narrative.
            case NarrativeCmdCode.Types.Type.Combative:
                figureViewModel_.DisableTalk();
                figureViewModel_.HostileToPlayer();
                break;
            default:
                Home.Narrative.Execute(cmd);
                break;
        }
    }


    /// <summary>
    /// Mirrors talkability onto the minimap icon, showing the default look when talk is possible
    /// and the used look otherwise; it does nothing while MiniMapAction is null.
    /// </summary>
    void onUpdateCanTalk(bool canTalk)
    {
        if (canTalk)
        {
            ((IMiniMapIconable)this).MiniMapAction?.SetToDefault();
        }
        else
        {
            ((IMiniMapIconable)this).MiniMapAction?.SetToUsed();
        }
    }


    async UniTaskVoid onScenarioCommand(ScenarioActorCommand cmd)
    {
        log(cmd.GetType().Name);
        switch (cmd)
        {
            case ScenarioCommandAnim animCmd:
                #region Command Animation

                log($"{nameof(ScenarioCommandAnim)} {string.Join('→', animCmd.States)}, IsWait: {animCmd.IsWait}");

                // With IsWait the scenario stays paused until every state in the sequence has
                // played; otherwise the sequence runs alongside the scenario.
                if (animCmd.IsWait)
                {
                    GameManager.Ui.ScenarioPlayer.Pause();
                    await animation(animCmd);
                    GameManager.Ui.ScenarioPlayer.Resume();
                }
                else
                {
                    animation(animCmd).ForgetWithErrorHandling();
                }

                async UniTask animation(ScenarioCommandAnim cmd)
                {
                    string lastAnimName = string.Empty;

                    var states = cmd.States;

                    bool isPlayInfinite = false;

                    for (var i = 0; i < states.Length; i++)
                    {
                        var state = states[i];
                        // A fixed state holds for FixedTime seconds, so 1.5 becomes a 1500 ms
                        // delay, cut short if either the scenario-end source or the
                        // animation-command source is cancelled.
                        if (state.IsFixed)
                        {
                            figure_.CharaAnime.Ex.PlayEmotion(state.Name);
                            isPlayInfinite = figure_.CharaAnime.Ex.GetStateInfo().loop;

                            var fixedCts = CancellationTokenSource.CreateLinkedTokenSource(scenarioEndCts_.Token, scenarioAnimCmdCts_.Token);
                            await UniTask.Delay(
                                (int)(state.FixedTime * 1000),
                                false,
                                PlayerLoopTiming.Update,
                                fixedCts.Token);
                        }
                        else
                        {
                            var unfixedCts = CancellationTokenSource.CreateLinkedTokenSource(scenarioEndCts_.Token, scenarioAnimCmdCts_.Token);
                            // An unfixed state lasts as long as the emotion's own playback;
                            // AttachExternalCancellation lets the same two sources end the await
                            // without waiting for playback to finish.
                            var playTask = figure_.CharaAnime.Ex.PlayEmotionAsync(state.Name)
                                .AttachExternalCancellation(unfixedCts.Token);

                            isPlayInfinite = figure_.CharaAnime.Ex.GetStateInfo().loop;
                            await playTask;
                        }

                        lastAnimName = state.Name;
                    }




                    // A last state whose name contains neither Loop nor Idle leaves a one-shot
                    // pose, so ending on "WaveUp" calls PlayWithIdle while "SitLoop" does not;
                    // this is skipped once the scenario-end source is cancelled.
                    if (lastAnimName.Contains("Loop") == false
                        && lastAnimName.Contains("Idle") == false)
                    {
                        if (scenarioEndCts_.IsCancellationRequested == false)
                        {
                            // 最後の状態がループ・Idleの場合は問題ないが最後にUpをしてた場合問題が起きるので
                            // Idleに戻す
                            figure_.CharaAnime.PlayWithIdle();
                        }
                    }
                }

                #endregion

                break;

            case ScenarioCommandJumpFadeout jumpFadeout:
                log("ScenarioCommandJumpFadeout");
                // The scenario is paused so it does not advance while the figure jumps away.
                GameManager.Ui.ScenarioPlayer.Pause();

                // Cancelling stops running animation sequences so they cannot override the jump; a
                // cancelled source stays cancelled, so animation commands started afterwards see a
                // cancelled token at once.
                scenarioAnimCmdCts_.Cancel();
                figureViewModel_.DisableTalk();

                // The one-second fade runs concurrently with the jump animation rather than after
                // it.
                figure_.Avatar.MaterialPainter.FadeOut(1f).ForgetWithErrorHandling();

                await figure_.CharaAnime.Ex.PlayEmotionAsync("IzutsumiJump");

                GameManager.Ui.ScenarioPlayer.Resume();

                // The figure stays in the world until the scenario finishes playing and only then
                // calls LeaveFromWorld.
                await UniTask.WaitWhile(
                    () => GameManager.Ui.ScenarioPlayer.IsPlaying,
                    PlayerLoopTiming.Update,
                    this.GetCancellationTokenOnDestroy());

                figureViewModel_.LeaveFromWorld();

                break;

            case ScenarioCommandWalkFadeout walkFadeout:
                log($"{nameof(ScenarioCommandWalkFadeout)} {walkFadeout.ActorKey} {walkFadeout.Animation}\n" +
                    $"goto: {walkFadeout.Directions} {walkFadeout.FixedTime}s");
                GameManager.Ui.ScenarioPlayer.Pause();

                scenarioAnimCmdCts_.Cancel();
                figureViewModel_.DisableTalk();

                figure_.CharaAnime.Ex.PlayEmotion(walkFadeout.Animation, 0.2f); //移動アニメを再生する
                // FixedTime is given to both the fade and the move, so both are set to the same
                // length.
                figure_.Avatar.MaterialPainter.FadeOut(walkFadeout.FixedTime).ForgetWithErrorHandling();

                await Quabetro.Scenario.ScenarioCommandManager.ScenarioMove(
                    transform_,
                    walkFadeout.Directions,
                    walkFadeout.Animation,
                    figure_.Template.BaseParamId,
                    figure_.Template.CustomParamId,
                    walkFadeout.FixedTime,
                    this.GetCancellationTokenOnDestroy());

                GameManager.Ui.ScenarioPlayer.Resume();

                await UniTask.WaitWhile(
                    () => GameManager.Ui.ScenarioPlayer.IsPlaying,
                    PlayerLoopTiming.Update,
                    this.GetCancellationTokenOnDestroy());

                figureViewModel_.LeaveFromWorld();
                break;

            case ScenarioCommandWalk walkCmd:
                log($"{nameof(ScenarioCommandWalk)} {walkCmd.ActorKey} {walkCmd.Animation}\n" +
                    $"goto: {walkCmd.Directions} {walkCmd.FixedTime}s or モーション長さ");
                GameManager.Ui.ScenarioPlayer.Pause();

                // A fixed-time walk moves for FixedTime. Otherwise the move runs until the walk
                // animation's playback ends, when isMoving, read by the move's predicate, is set
                // to false.
                if (walkCmd.IsFixedTime)
                {
                    figure_.CharaAnime.Ex.PlayEmotion(walkCmd.Animation, 0.25f); //移動アニメを再生する
                    await Quabetro.Scenario.ScenarioCommandManager.ScenarioMove(
                        transform,
                        walkCmd.Directions,
                        walkCmd.Animation,
                        figure_.Template.BaseParamId,
                        figure_.Template.CustomParamId,
                        walkCmd.FixedTime,
                        this.GetCancellationTokenOnDestroy());
                }
                else
                {
                    var isMoving = true;
                    Quabetro.Scenario.ScenarioCommandManager.ScenarioMove(
                        transform,
                        walkCmd.Directions,
                        walkCmd.Animation,
                        figure_.Template.BaseParamId,
                        figure_.Template.CustomParamId,
                        () => isMoving,
                        this.GetCancellationTokenOnDestroy()).ForgetWithErrorHandling();

                    await figure_.CharaAnime.Ex.PlayEmotionAsync(walkCmd.Animation, 0.25f);
                    isMoving = false;
                }

                GameManager.Ui.ScenarioPlayer.Resume();
                break;
        }
    }


    /// <summary>
    /// Reports the damage to the narrative by this actor's key on every hit, whether or not an
    /// emoticon follows.
    /// </summary>
    void onReceiveDamage(Command.DamageResponse res)
    {
        Home.Narrative.ExecEventReceiveDamageFromPlayer(actorInfo_.ActorKey);

        // ダメージを喰らって且つ、プレイヤーパーティからの攻撃なら、驚きフキダシ出す
        if (isShowEmoticonOnReceiveDamage(res.OwnerFigureId))
        {
            GameManager.Ui.Emoticon(ANGRY_EMOTICON_KEY, figureData_.Id);
        }
    }


    /// <summary>
    /// ダメージを受けた時に驚きエモーションを出す場合に true を返す
    /// </summary>
    /// <param name="attackerFigureId"></param>
    bool isShowEmoticonOnReceiveDamage(int attackerFigureId)
    {
        // There is no emoticon when the attacker is not found on the field, is outside the
        // player's party, or counts as this figure's enemy.
        if (GameMaster.ReadField.TryGetFigure(attackerFigureId, out var figure) == false)
        {
            return false;
        }

        if (figure.Party.ContainsPlayer == false)
        {
            return false;
        }

        if (figureData_.IsEnemy(figure.Id, false, true))
        {
            return false;
        }

        return true;
    }


    #endregion



    const string LOG_TYPE = "Scenario";
    /// <summary>
    /// Every received scenario command is logged under this category.
    /// </summary>
    void log(string message) => Logger.Log(message, LOG_TYPE);
    void logError(string message) => Logger.LogError(message, LOG_TYPE);

    Master.ActorInfo actorInfo_ = null;
    /// <summary>
    /// Linked into every animation delay and play, and checked before returning to idle; cancelling
    /// it ends running animation sequences.
    /// </summary>
    CancellationTokenSource scenarioEndCts_ = new();
    /// <summary>
    /// Cancelled by both fade-out commands to cut off animation sequences still running.
    /// </summary>
    CancellationTokenSource scenarioAnimCmdCts_ = new();
}
