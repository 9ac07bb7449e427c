/*
 * Drives a game figure through a Behavior Designer behavior tree. After the base class
 * initializes, BehaviorTreeInit loads an external tree and seeds its variables, then leaves the
 * tree stopped. Player figures get the shared "PlayerAi" tree; other figures get the tree keyed by
 * their thinking-pattern Id. SetupSubscribe connects view-model, board-wide and game-master
 * streams to handlers, which mostly turn each notification into a named tree event through
 * EventNames or start and stop the tree. Only initByGameStart starts the tree and sets
 * isPrepared_, which OnEnable and OnDisable check before touching the tree. GetFigure,
 * TargetPosition and the distance helpers give tree tasks their view of targets, and inspector
 * buttons, number keys and tree swapping sit on top for debugging.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Cysharp.Threading.Tasks;
using Quabetro.BehaviorDesigner;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;
using Zenject;
using Pathfinding;
using Master;
using Quabetro.Ai;
using Quabetro.Middleware;

using UniRx;
using NaughtyAttributes;


/// <summary>
/// AIが使われるキャラクター（モンスター、ＮＰＣなど）用コンポネーント。
/// それぞれのＡＩが参照・操作する用のデータや処理などはこのスクリプトにまとめられている
/// </summary>
public class FigureAi : FigureCommandResponseHandler
{
    /// <summary>
    /// ブラックボードにInitFigureAiDataを公開するときに使う名前。
    /// </summary>
    public const string Name = "InitFigureAi";
    /// <summary>
    /// BehaviorTreeInit overwrites this with the EnvQuery component on the same GameObject, so it
    /// is null there when no such component is attached.
    /// </summary>
    public EnvQuery EnvQuery;

    /// <summary>
    /// 各種フラグを一括で操作するためのスイッチ。
    /// マスタ検証やバァニシングに。
    /// </summary>
    public static bool EnabledAll = true;
    /// <summary>
    /// デバッグ用ビヘイビアツリー実行中か
    /// </summary>
    public static bool UseDebugBehaviorTree = false;

    /// <summary>
    /// デバッグ用ゲームじゃないとVisibleが4段になるのでこっちもDefaultにする
    /// 画面中ほどのFigureに謎エフェクトが出ていたりしたらこれのせいかも
    /// </summary>
    public static bool IsShowGizmos = false;


    /// <summary>
    /// Each handler turns an EventName into the event string for SendEvent by calling GetName on
    /// this instance.
    /// </summary>
    public EnumDictionary<EventName> EventNames = new EnumDictionary<EventName>();

    /// <summary>
    /// ＡＩ系のイベント名をまとめたやつ。
    /// CharacterAiのAnyStateのString Comparison用にも使われる。
    /// </summary>
    public enum EventName
    {
        AbortSkill, // スキルの発動をキャンセルします
        CanChangeTarget, // ターゲットを変更できる。
        UpdateTarget, // ターゲットを更新す変更するイベント必用な場合に発動する。
        TacticsInstruction, // BattlePlanを更新必用な場合に発動する。
        ChangePlan, // BattlePlanを更新
        ChangePartyPlan, // PartyPlan見直し
        ChangeModeStandBy, // 指示を変更
        Damaged, //　攻撃された
        DamagedByPlayer, //プレイヤーに攻撃された
        ReThink, // 再認識イベントを発生させる
        GrabRelease, // 拘束解除
        InfightStart, // 戦闘開始
        InfightEnd, // 戦闘
        ShortEventEnd, // ロケーションのShortEvent終了
        DefenseModeStart, // 防衛モード開始
        DefenseModeEnd, // 防衛モード終了
        StartPartyPlan, // 開幕作戦開始
        DeathEliteOrBoss, // エリートorボス死亡
        AlertSignal, // アラートシグナル
        Hitback, // スタン→ヒートを受ける前
    }

    public class Debug_
    {
        public string ForceMode
        {
            get;
            set;
        } = null;
    }
    /// <summary>
    /// Per-instance debug settings; ForceMode starts as null.
    /// </summary>
    public Debug_ Debug = new Debug_();

    public IReadOnlyFigure Figure => figure_;
    public IFigureViewModel FigureViewModel => figureViewModel_;
    /// <summary>
    /// Resolved through the board on every access, not cached.
    /// </summary>
    public IReadOnlyMap Map => gameBoard_.Map;
    /// <summary>
    /// The same master row that BehaviorTreeInit and setVariableValue read through
    /// figure_.Template.AiThinking.
    /// </summary>
    public Master.AiThinkingPatternTable AiThinking => figure_.Template.AiThinking;
    /// <summary>
    /// Assigned in BehaviorTreeInit, so it is null before that and for figures without a thinking
    /// pattern.
    /// </summary>
    public AiActionInput AiActionInput { get; private set; }
    public RichAI RichAIAgent
    {
        get => figure_.RichAIAgent;
    }
    /// <summary>
    /// Assigned in BehaviorTreeInit from the FigureMover on the same GameObject, like
    /// AiActionInput.
    /// </summary>
    public FigureMover MoveController { get; private set; }

    /// <summary>
    /// The figure's own blackboard, separate from the tree's variables. Handlers in this class
    /// write hit direction, patrol data, tactics and dropped parts into it.
    /// </summary>
    public Quabetro.BehaviorDesigner.BlackBoard BlackBoard => figure_.BlackBoard;

    /// <summary>
    /// Created only in BehaviorTreeInit and never for figures without a thinking pattern. Handlers
    /// and Unity callbacks either check ExistAiThinking or are subscribed only when it is true.
    /// </summary>
    private BehaviorTree behaviorTree_;

    // 購読したイベント群
    private List<IDisposable> onDropPartsDisposables_ = new List<IDisposable>();
    /// <summary>
    /// Becomes true only in initByGameStart, for non-player figures while EnabledAll holds. Until
    /// then OnEnable and OnDisable leave the tree alone.
    /// </summary>
    private bool isPrepared_ = false;
    /// <summary>
    /// Collected from children in BehaviorTreeInit and switched on and off by animation frame
    /// events.
    /// </summary>
    private Pathfinding.NavmeshCut[] navmeshCuts_;

    /// <summary>
    /// Passes a short-event end only when it belongs to another figure, so a figure never reacts to
    /// its own.
    /// </summary>
    private bool isOthersShortEventEnd(Command.ShortEventEndCommand res) => !figureData_.IsSameFigureId(res.FigureId);
    /// <summary>
    /// This predicate and the next two let through board-wide party-plan broadcasts only when this
    /// figure's id matches res.FigureIds through IsSameFigureId.
    /// </summary>
    private bool isStartPartyPlanTarget(Command.StartPartyPlanResponse res) => figureData_.IsSameFigureId(res.FigureIds);
    private bool isEndPartyPlanTarget(Command.EndPartyPlanResponse res) => figureData_.IsSameFigureId(res.FigureIds);
    private bool isFinishPartyPlanTarget(Command.FinishPartyPlanResponse res) => figureData_.IsSameFigureId(res.FigureIds);
    /// <summary>
    /// Lets the collabo-end broadcast through only when this figure is named as the partner.
    /// </summary>
    private bool isCollaboPartner(Command.CollaboEndEventResponse res) => figureData_.IsSameFigureId(res.PartnerFigureId);
    private void setNavmeshCutsEnabled(bool enable)
    {
        // With no cuts in the children, nothing is changed.
        if (!navmeshCuts_.Any()) { return; }

        foreach (var c in navmeshCuts_)
        {
            c.enabled = enable;
        }
    }

    /// <summary>
    /// Sets only the component's enabled flag. Because StartWhenEnabled is false, callers that want
    /// the tree to run also call EnableBehavior or DisableBehavior.
    /// </summary>
    void setTreeActive(bool enable)
    {
        behaviorTree_.enabled = enable;
    }

    /// <summary>
    /// Base-class hook that runs after initialization and builds the tree here.
    /// </summary>
    protected override async UniTask afterInitAsync()
    {
        await BehaviorTreeInit();
    }

    /// <summary>
    /// Routes the figure's and the board's responses to the handlers below. A figure without a thinking pattern has no
    /// tree (BehaviorTreeInit returned early), so nothing is subscribed for it.
    /// </summary>
    public override void SetupSubscribe()
    {
        if (!figure_.Template.ExistAiThinking) { return; }

        var vm = figureViewModel_;
        var all = GameMaster.FigureAll;
        // If the game has already started, the tree is started now; otherwise start waits for
        // OnGameStart. AddTo(gameObject) disposes every subscription here when the GameObject is
        // destroyed.
        if (GameMaster.Instance.GameStarted) { initByGameStart(); }
        else { GameMaster.Instance.OnGameStart.Subscribe(_ => initByGameStart()).AddTo(gameObject); }
        vm.OnChangeInfightState.Subscribe(onChangeInfightState).AddTo(gameObject);
        vm.OnAiRethink.Subscribe(_ => onAiRethink()).AddTo(gameObject);
        // onChangePlan has a bool overload and a ChangePlanResponse overload, and each stream's
        // element type picks which one it reaches.
        vm.OnCanChangePlan.Subscribe(onChangePlan).AddTo(gameObject);
        vm.OnChangePlan.Subscribe(onChangePlan).AddTo(gameObject);
        vm.OnBehaviorSignal.Subscribe(onGetSignal).AddTo(gameObject);
        // FigureAll streams are broadcast to every figure, so the predicates filter them down to
        // the figures each response names.
        all.OnStartPartyPlan.Where(isStartPartyPlanTarget).Subscribe(onStartPartyPlan).AddTo(gameObject);
        all.OnEndPartyPlan.Where(isEndPartyPlanTarget).Subscribe(onEndPartyPlan).AddTo(gameObject);
        all.OnFinishPartyPlan.Where(isFinishPartyPlanTarget).Subscribe(onFinishPartyPlan).AddTo(gameObject);
        vm.OnUpdateTarget.Subscribe(onUpdateTarget).AddTo(gameObject);
        vm.OnRevive.Subscribe(_ => onRevive()).AddTo(gameObject);
        vm.OnDeath.Subscribe(onDeath).AddTo(gameObject);
        vm.OnLeaveFromWorld.Subscribe(onLeaveFromWorld).AddTo(gameObject);
        vm.OnChanceStart.Subscribe(onChanceStart).AddTo(gameObject);
        all.OnShortEventEnd.Where(isOthersShortEventEnd).Subscribe(onOthersShortEventEnd).AddTo(gameObject);
        vm.OnReceiveDamage.Subscribe(onReceiveDamage).AddTo(gameObject);
        vm.OnActionSkill.Subscribe(onActionSkill).AddTo(gameObject);
        vm.OnActionSkillCancel.Subscribe(_ => onActionSkillCancel()).AddTo(gameObject);
        vm.OnCanChangeTarget.Subscribe(onCanChangeTarget).AddTo(gameObject);
        vm.OnTargetYourselfWithNearFigure.Subscribe(onTargetYourselfWithNearFigure).AddTo(gameObject);
        vm.OnCollaboEvent.Subscribe(onCollaboStart).AddTo(gameObject);
        all.OnCollaboEnd.Where(isCollaboPartner).Subscribe(onCollaboEnd).AddTo(gameObject);
        vm.OnAlertSignal.Subscribe(onAlertSignal).AddTo(gameObject);
        vm.OnHitbackEvent.Subscribe(onHitbackEvent).AddTo(gameObject);
        // Only boss and elite death notices get through, and both send the same tree event.
        GameMaster.Instance.OnAmbientEventNotice.Where(t => t == AmbientEventType.OnDeathBoss || t == AmbientEventType.OnDeathElite)
            .Subscribe(OnDeathEliteOrBoss).AddTo(gameObject);
        // Animation frame events switch the NavmeshCut components on or off.
        figure_.OnAnimationFrameEvent.Subscribe(onAnimationFrameEvent).AddTo(gameObject);
    }

    public async UniTask BehaviorTreeInit()
    {
        // A figure without a thinking pattern logs the error and returns, so behaviorTree_,
        // AiActionInput, MoveController and navmeshCuts_ stay unset.
        if (!figure_.Template.ExistAiThinking)
        {
            var key = figure_.Template.AiTreeId;
            Logger.LogError($"key={key},AIのマスタデータにデータがあります。", null);
            return;
        }

        // Sibling components are cached here for tree tasks to use through the public properties.
        AiActionInput = GetComponent<AiActionInput>();
        MoveController = GetComponent<FigureMover>();
        this.EnvQuery = GetComponent<EnvQuery>();
        navmeshCuts_ = GetComponentsInChildren<Pathfinding.NavmeshCut>();

        behaviorTree_ = gameObject.AddComponentSingle<BehaviorTree>();
        // The tree does not start when its component is enabled. It starts only through
        // EnableBehavior, which initByGameStart, onRevive, onCollaboEnd and OnEnable call.
        behaviorTree_.StartWhenEnabled = false;

        // Both loads are cancelled by the token tied to this component's destruction.
        if (figure_.Data.IsPlayer)
        {
            behaviorTree_.ExternalBehavior = await Toybox.Instance.LoadBehaviorTree("PlayerAi", this.GetCancellationTokenOnDestroy());
        }
        else
        {
            behaviorTree_.ExternalBehavior = await Toybox.Instance.LoadBehaviorTree(figure_.Template.AiThinking.Id, this.GetCancellationTokenOnDestroy());
        }
        // Variables are seeded after the external tree is assigned because they are set on that
        // tree. The tree is then kept inactive until game start.
        setVariableValue();
        setTreeActive(false);
        setupDropPartsModule();

        // FindTaskWithName returns null when the tree has no task with that name, and then the
        // debug flag is skipped.
        var DebugBehaviorTree = behaviorTree_.FindTaskWithName("DebugBehaviorTreeReference");
        if (DebugBehaviorTree != null)
        {
            DebugBehaviorTree.Disabled = !UseDebugBehaviorTree;
        }

        // The tree's debug label (if the model carries one) names its figure.
        GetComponentInChildren<Quabetro.BehaviorDesigner.Debug.NameLabel>(true)?.SetName(figure_.FigureId);
    }

    /// <summary>
    /// パーツドロップに関するデリゲートの登録
    /// </summary>
    void setupDropPartsModule()
    {
        // Earlier subscriptions are disposed first, so running this again does not subscribe
        // twice.
        foreach (var a in onDropPartsDisposables_)
        {
            a.Dispose();
        }
        onDropPartsDisposables_.Clear();

        // Each DropPartsModule found among active children adds two subscriptions: drops write to
        // BlackBoard.DropParts and pick-ups remove from it.
        foreach (var component in GetComponentsInChildren<DropPartsModule>())
        {
            onDropPartsDisposables_.Add(
                component.OnDrop.Subscribe(onDrop).AddTo(gameObject));

            onDropPartsDisposables_.Add(
                component.OnPickUp.Subscribe(onPickUp).AddTo(gameObject));
        }
    }

    void setVariableValue()
    {
        // Registers this component under Name so tree tasks can reach it, then copies four
        // distances from the thinking pattern. ChangeExternalTree calls this again because a new
        // tree brings its own variables.
        behaviorTree_.SetVariableValue(Name, this);

        behaviorTree_.SetVariableValue("InitCloseDistance", figure_.Template.AiThinking.CloseDistance);
        behaviorTree_.SetVariableValue("InitAttackableDistance", figure_.Template.AiThinking.AttackableDistance);
        behaviorTree_.SetVariableValue("InitLostTargetDistance", figure_.Template.AiThinking.LostTargetDistance);
        behaviorTree_.SetVariableValue("InitWalkToTargetDistance", figure_.Template.AiThinking.WalkToTargetDistance);
    }

    void initByGameStart()
    {
        // Player figures and the EnabledAll-off case never start here, and isPrepared_ stays false
        // for them.
        if (EnabledAll && !figure_.Data.IsPlayer)
        {
            isPrepared_ = true;
            behaviorTree_.EnableBehavior();
            // Only started trees subscribe to performance changes, so a performance pauses and
            // resumes only those.
            figureViewModel_.OnChangeInPerformance.Subscribe(onChangeInPerformance).AddTo(gameObject);
        }
    }

    #region Event

    public void InitBlackBoard(string behaviorType, string patrolWayName, Vector3 spawnPosition, Quaternion spawnRotation
        , int patrolPoints, string defaultIdleAnimation)
    {
        // A null behaviorType is stored as an empty string; the other strings are stored as given,
        // null included.
        BlackBoard.BehaviorType = behaviorType ?? "";
        BlackBoard.PatrolWayName = patrolWayName;
        BlackBoard.SpawnPosition = spawnPosition;
        BlackBoard.SpawnRotation = spawnRotation;

        BlackBoard.DefaultIdleAnimation = defaultIdleAnimation;
        // patrolPoints is a Unity instance ID, with 0 meaning none. The scene's PatrolWay objects
        // are searched for a matching GetInstanceID, and no match stores null.
        if (patrolPoints != 0)
        {
            BlackBoard.PatrolPoints = FindObjectsOfType<PatrolWay>().FirstOrDefault(v => v.GetInstanceID().Equals(patrolPoints));
        }
    }

    private void onChangeInfightState(bool isInfight)
    {
        // true becomes InfightStart and false becomes InfightEnd. The send itself is delayed and
        // not awaited.
        EventName eventName = isInfight ? EventName.InfightStart : EventName.InfightEnd;
        doOnChangeInfightState(eventName).Forget();
    }

    /// <summary>
    /// UniTask.Delay takes milliseconds, so the event goes out about 100 ms after the state change.
    /// </summary>
    async UniTaskVoid doOnChangeInfightState(EventName eventName)
    {
        // これがないと正しくEventが発生しないみたい。
        await UniTask.Delay(100);

        behaviorTree_.SendEvent(EventNames.GetName(eventName));
    }

    /// <summary>
    /// 再認識イベント
    /// </summary>
    private void onAiRethink()
    {
        // Sends ReThink with no state change.
        behaviorTree_.SendEvent(EventNames.GetName(EventName.ReThink));
    }

    /// <summary>
    /// 戦略が変更されたので、ビヘイビアツリーを再評価する
    /// </summary>
    /// <param name="a">bool 与えたければ適当に bool を与えてくだされ。勝手に消す。</param>
    private void onChangePlan(bool a)
    {
        // Sends ChangeModeStandBy and does not touch tactics.
        behaviorTree_.SendEvent(EventNames.GetName(EventName.ChangeModeStandBy));
    }

    /// <summary>
    /// Team-scope update (isToOne false). ChangePlan is sent only if the tactics accepted the key.
    /// </summary>
    private void onChangePlan(Command.ChangePlanResponse res)
    {
        Logger.Log($"{figureData_.LogHeader} ChangePlanEvent. PlanKey: {res.PlanKey}", "FigureAI");

        if (updateTactics(res.PlanKey, false))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.ChangePlan));
        }
    }

    /// <summary>
    /// Same team-scope path as ChangeTactics, but it also hands the signal's position to the tree.
    /// </summary>
    private void onGetSignal(Command.BehaviorSignalResponse res)
    {
        if (updateTactics(res.SignalKey, false))
        {
            // The position is converted to a Unity vector and wrapped in a SharedVector3 for the
            // tree variable MovePosition. It is set only when the key was accepted.
            var pos = new SharedVector3 { Value = res.Position.ToUnity() };
            behaviorTree_.SetVariableSafe("MovePosition", pos);
            behaviorTree_.SendEvent(EventNames.GetName(EventName.TacticsInstruction));

        }
    }

    /// <summary>
    /// 開幕作戦発動。
    /// 作戦をリセットし、最初のビヘイビアツリーを実行させる
    /// </summary>
    private void onStartPartyPlan(Command.StartPartyPlanResponse res)
    {
        // Self-scope update. StartPartyPlan is sent only on success.
        if(updateTactics(res.PartyPlanKey, true))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.StartPartyPlan));
        }
    }

    private void onEndPartyPlan(Command.EndPartyPlanResponse res)
    {
        // Passes an empty key to the self-scope update. Whether ChangePartyPlan goes out depends
        // on what UpdateSelfCommand returns for that key.
        if (updateTactics(string.Empty, true))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.ChangePartyPlan));
        }
    }

    private void onFinishPartyPlan(Command.FinishPartyPlanResponse res)
    {
        // Self-scope like onStartPartyPlan, but on success it sends ChangePartyPlan.
        if(updateTactics(res.PartyPlanKey, true))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.ChangePartyPlan));
        }
    }

    /// <summary>
    /// LS状態(敵モブ解拘束)から別の指示へ変更
    /// </summary>
    public void UpdateTactics(string tacticsCode)
    {
        // Public entry to the same self-scope path that sends ChangePartyPlan.
        if (updateTactics(tacticsCode, true))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.ChangePartyPlan));
        }
    }

    /// <summary>
    /// 戦術が更新された場合 trueを返却する。（自身の戦術の更新, 外部からの戦術更新, 開幕戦術の終了、の通知 によって戦術の更新を行う）
    /// </summary>
    /// <param name="tacticsKey">更新する戦術のキー</param>
    /// <param name="target">更新する対象。味方へのオーダーであれば 味方のFigureだったりする</param>
    private bool updateTactics(string tacticsKey, bool isToOne, int target = 0)
    {
        // 全てのイベントは戦術の更新 として扱われているので、以下のようにキーを設定する
        behaviorTree_.SendEvent($"{tacticsKey.ToPascal()}");
        // The tree gets the key, run through ToPascal, as an event before the tactics are checked.
        // So an unaccepted key is still sent as an event.
        var tactics = BlackBoard.Tactics;
        bool updated = false;
        // isToOne picks the self command and false picks the team command. The target parameter is
        // not read.
        if (isToOne)
        {
            updated = tactics.UpdateSelfCommand(tacticsKey);
        }
        else
        {
            updated = tactics.UpdateTeamCommand(tacticsKey);
        }

        // Tactics behavior starts only on success; a rejected key is only logged.
        if (updated)
        {
            figureViewModel_.StartTacticsBehavior();
        }
        else
        {
            Logger.Log($"[{name}] 指示:\"{tacticsKey}\"はビヘイビアツリーに存在しない", "CharacterAi");
        }

        return updated;
    }


    /// <summary>
    /// 戦術の指示を受けた場合にビヘイビアツリーを更新する
    /// </summary>
    public void ChangeTactics(string tacticsCode)
    {
        // Team-scope update, then TacticsInstruction, the same as onGetSignal without a move
        // position.
        if (updateTactics(tacticsCode, false))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.TacticsInstruction));
        }
    }

    /// <summary>
    /// ターゲット変更信号
    /// </summary>
    private void onUpdateTarget(Command.UpdateTargetResponse res)
    {
        // The response body is ignored; only the event is sent.
        behaviorTree_.SendEvent(EventNames.GetName(EventName.UpdateTarget));
    }

    /// <summary>
    /// リバイブ
    /// </summary>
    void onRevive()
    {
        // Players keep their tree stopped. Other figures restart theirs and get the literal event
        // "IsRevive", which does not come from EventNames.
        if (figure_.Data.IsPlayer)
        {
            return;
        }
        behaviorTree_.EnableBehavior();
        behaviorTree_.SendEvent("IsRevive");
    }

    /// <summary>
    /// 死亡
    /// </summary>
    private void onDeath(int count)
    {
        // The count is ignored; the tree stops without a pause, for players as well.
        behaviorTree_.DisableBehavior();
    }

    /// <summary>
    /// エリアから除外された際のイベントハンドラ
    /// </summary>
    private void onLeaveFromWorld(Command.LeaveFromWorldResponse res)
    {
        // Stops the tree the same way onDeath does.
        behaviorTree_.DisableBehavior();
    }

    /// <summary>
    /// チャンス瞬間
    /// </summary>
    private void onChanceStart(Command.ChanceStartResponse res)
    {
        // Stops the tree too; nothing in this class restarts it afterward.
        behaviorTree_.DisableBehavior();
    }

    /// <summary>
    /// ほか人のロケーションショートイベントが終了した
    /// </summary>
    private void onOthersShortEventEnd(Command.ShortEventEndCommand cmd)
    {
        behaviorTree_.SendEvent(EventNames.GetName(EventName.ShortEventEnd));
    }

    /// <summary>
    /// ダメージを受けた
    /// </summary>
    /// <param name="res">AtackerFigureId情報も含んでいる</param>
    void onReceiveDamage(Command.DamageResponse res)
    {
        // A response that did not cause damage sends no events and leaves BeHitDirection
        // unchanged.
        if (!res.Damaged)
        {
            return;
        }

        IReadOnlyFigure attackFigure;
        // When the attacker can't be found on the board, BeHitDirection keeps the value from the
        // previous hit.
        if (gameBoard_.TryGetFigure(res.OwnerFigureId, out attackFigure))
        {
            // The vector points from this figure to the attacker and is sorted into one of four
            // directions relative to the figure's forward.
            var dir = attackFigure.Transform.position - base.transform.position;
            BlackBoard.BeHitDirection = Direction.GetFourDirection(figureData_.Forward, new QuabetroVector3(dir));
        }

        Logger.Log(string.Format("[{0}] On Hit. Attack by {1}, Direction from = {2}", figureData_.LogHeader, res.OwnerFigureId, BlackBoard.BeHitDirection), "Damaged");
        behaviorTree_.SendEvent(EventNames.GetName(EventName.Damaged));

        // A hit from a player sends Damaged first and then DamagedByPlayer, so the tree sees both
        // events.
        if (attackFigure != null && attackFigure.Data.IsPlayer)
        {
            Logger.Log(string.Format("[{0}] On Hit. Attack by 【Player】{1}, Direction from = {2}", figureData_.LogHeader, res.OwnerFigureId, BlackBoard.BeHitDirection), "Damaged");
            behaviorTree_.SendEvent(EventNames.GetName(EventName.DamagedByPlayer));
        }
    }

    private void onActionSkill(Command.ActionSkillResponse res)
    {
        // This is a substring match, so any skill id that contains "HumanGrabRelease" sends
        // GrabRelease.
        if (res.SkillContext.ActionSkillId.Contains("HumanGrabRelease"))
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.GrabRelease));
        }
    }

    private void onActionSkillCancel()
    {
        // Returns when the figure has no thinking pattern, because behaviorTree_ is never created
        // in that case.
        if (!figure_.Template.ExistAiThinking) { return; }

        behaviorTree_.SendEvent(EventNames.GetName(EventName.AbortSkill));
    }

    /// <summary>
    /// ターゲットが変更可能になった（スキルを発動し終わる。腕を振り終えた、など）
    /// </summary>
    /// <param name="canChangeTarget"></param>
    private void onCanChangeTarget(bool canChangeTarget)
    {
        // The flag is only logged; the event is sent for both true and false.
        Logger.Log($"{figureData_.LogHeader} ターゲットが変更できる通知。 {canChangeTarget}", "onCanChangeTarget");
        behaviorTree_.SendEvent(EventNames.GetName(EventName.CanChangeTarget));
    }

    /// <summary>
    /// 近くにいるエネミーがプレイヤーをターゲットしたので、戦たたかわないといけねになった
    /// </summary>
    /// <param name="isTargeted"></param>
    private void onTargetYourselfWithNearFigure(bool isTargeted)
    {
        Logger.Log($"{figureData_.LogHeader} onInRangedAndTargeted {isTargeted}", "onTargetedStatusChanged");
        // true sends DefenseModeStart and false sends DefenseModeEnd.
        if (isTargeted)
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.DefenseModeStart));
        }
        else
        {
            behaviorTree_.SendEvent(EventNames.GetName(EventName.DefenseModeEnd));
        }
    }

    /// <summary>
    /// コラボ開始
    /// </summary>
    private void onCollaboStart(Command.CollaboStartEventResponse res)
    {
        // For players, or while EnabledAll is off, only the tree component is switched off and the
        // session is not looked up.
        if (!EnabledAll || figure_.Data.IsPlayer)
        {
            setTreeActive(false);
            return;
        }
        CollaboSession session;
        // The session is looked up by the broadcasting figure's id. This figure's tree stops only
        // if it is that session's partner.
        if (GameMaster.ReadField.TryGetCollaboSession(res.FigureId, out session))
        {
            if (figureData_.IsSameFigureId(session.FigureInfo.PartnerId))
            {
                //プレイヤーと戦うゲストのAIを停止
                behaviorTree_.DisableBehavior();
            }
        }
    }

    /// <summary>
    /// コラボ終了
    /// </summary>
    private void onCollaboEnd(Command.CollaboEndEventResponse res)
    {
        // Collabo end is filtered to the partner, and the tree is restarted whether or not
        // onCollaboStart stopped it.
        if (!EnabledAll || figure_.Data.IsPlayer)
        {
            setTreeActive(false);
            return;
        }
        behaviorTree_.EnableBehavior();
    }

    /// <summary>
    /// アラートシグナル受信。
    /// 警戒状態に移行する
    /// </summary>
    private void onAlertSignal(Command.AlertSignalResponse res)
    {
        behaviorTree_.SendEvent(EventNames.GetName(EventName.AlertSignal));
    }

    /// <summary>
    /// ヒットバックイベント
    /// </summary>
    private void onHitbackEvent(Command.HitbackEventResponse res)
    {
        behaviorTree_.SendEvent(EventNames.GetName(EventName.Hitback));
    }

    /// <summary>
    /// The type was already filtered in SetupSubscribe.
    /// </summary>
    private void OnDeathEliteOrBoss(AmbientEventType type)
    {
        behaviorTree_.SendEvent(EventNames.GetName(EventName.DeathEliteOrBoss));
    }

    private void onChangeInPerformance(bool isPerformanceStart)
    {
        if (isPerformanceStart)
        {
            // Passing true pauses the tree, so EnableBehavior can resume it when the performance
            // ends.
            behaviorTree_.DisableBehavior(true);
        }
        else
        {
            behaviorTree_.EnableBehavior();
        }
    }

    private void onAnimationFrameEvent(AnimationFrameEvent ev)
    {
        // Only the two NavmeshCut event types are handled; other frame events are ignored.
        switch(ev.Event)
        {
            case AnimationFrameEvent.EventType.ActiveNavmeshCut:
                setNavmeshCutsEnabled(true);
                break;
            case AnimationFrameEvent.EventType.InactiveNavmeshCut:
                setNavmeshCutsEnabled(false);
                break;
        }
    }


    // BlackBoradにパーツの情報を更新
    void onDrop(DropPartsModule.DropPartInfo info)
    {
        // Keeps BlackBoard.DropParts keyed by each part's Key, pointing at the dropped part's
        // transform.
        BlackBoard.DropParts[info.Key] = info.Transform;
    }

    void onPickUp(DropPartsModule.DropPartInfo info)
    {
        // Removes the picked-up part's entry by the same key.
        BlackBoard.DropParts.Remove(info.Key);
    }

    #endregion


    #region CharacterAiics

    /// <summary>
    /// （やさしく）聞いてなくても見てればそのうち分かる信号
    /// </summary>
    public enum TargetType
    {
        Target,                         //　今のターゲット（ターゲットだけはプレイヤーのTargetだから通常のTargetと違います!!）
        None,                           //　必ず非nullを返す
        Player,                         //　プレイヤー
        PlayerTarget,                   //　プレイヤーのターゲットしてる者
        Friend,                         //　プリティア
        MainCharacterOfTactics,         // 戦術の目標となるキャラクター(Playerが開始させた戦術の指示ならPlayer、そうでないなら他人）
        NearestMapObjectInSearchRange,  // 周囲の範囲内の最も近いMapObject
        NearestDeathParty,              // 最も近い死亡しているプレイヤー
        NearestEnemy,                   // 最も近い敵
        NearestDeathFigure,             // 最も近い死亡しているフィギュア（死体除く）
        NearestDeathHumanoid,           // 最も近い死亡しているヒューマノイド（死体除く）
        NearestDeathHumanCorpseStripping,    // 死体剥ぎTone
        NearestBoss,                    // 最も近いボス
        PartyLeader,                    // パーティーのリーダー（団長かボス）
    }

    /// <summary>
    /// どいつをターゲットにするかを Target で返す
    /// </summary>
    public IReadOnlyFigure Target => GetFigure(TargetType.Target);

    /// <summary>
    /// Looks the figure up on the board by id.
    /// </summary>
    public IReadOnlyFigure GetFigure(int figureId) => gameBoard_.GetFigure(figureId);

    /// <summary>
    /// Every case except None and PartyLeader fills model through GetFigureWithScope. The scope,
    /// the near-distance sort and the pattern string select the model, and the result is then
    /// looked up on the board by model.Id.
    /// </summary>
    public IReadOnlyFigure GetFigure(TargetType type)
    {
        IReadOnlyFigureModel model;
        switch (type)
        {
            case TargetType.None: return null;
            case TargetType.Target:                         figureData_.GetFigureWithScope(ScopeType.TargetFigure, out model); break;
            case TargetType.Player:                         figureData_.GetFigureWithScope(ScopeType.PlayerFigure, out model); break;
            // Reads the player figure's current target, not this figure's target.
            case TargetType.PlayerTarget:                   GameMaster.Player.Figure.GetFigureWithScope(ScopeType.TargetFigure, out model); break;
            case TargetType.Friend:                         figureData_.GetFigureWithScope(ScopeType.PartyMember, out model, sortType: ScopeSortType.NearDist); break;
            case TargetType.MainCharacterOfTactics:         figureData_.GetFigureWithScope(ScopeType.MainCharacterFigure, out model); break;
            case TargetType.NearestMapObjectInSearchRange:  figureData_.GetFigureWithScope(ScopeType.AroundMapObject, out model, sortType: ScopeSortType.NearDist); break;
            case TargetType.NearestDeathParty:              figureData_.GetFigureWithScope(ScopeType.PartyMember, out model, sortType: ScopeSortType.NearDist, scopePattern: "DeathOnly"); break;
            case TargetType.NearestEnemy:                   figureData_.GetFigureWithScope(ScopeType.AroundEnemy, out model, sortType: ScopeSortType.NearDist, scopePattern: "EnemyOnly"); break;
            case TargetType.NearestDeathFigure:             figureData_.GetFigureWithScope(ScopeType.AroundFigure, out model, sortType: ScopeSortType.NearDist, scopePattern: "DeathFigureOnly"); break;
            case TargetType.NearestDeathHumanoid:           figureData_.GetFigureWithScope(ScopeType.AroundHumanoid, out model, sortType: ScopeSortType.NearDist, scopePattern: "DeathOnly"); break;
            case TargetType.NearestDeathHumanCorpseStripping:figureData_.GetFigureWithScope(ScopeType.AroundHumanoid, out model, sortType: ScopeSortType.NearDist, scopePattern: "HumanCorpseStripping"); break;
            case TargetType.NearestBoss:                    figureData_.GetFigureWithScope(ScopeType.BossFigure, out model, sortType: ScopeSortType.NearDist); break;
            // In the player region this takes the first party member that is a player; elsewhere
            // it takes the first boss or elite. Members order breaks ties.
            case TargetType.PartyLeader:
                model = figureData_.Party.Members
                    .FirstOrDefault(f => figureData_.IsSameRegion(FigureRegionType.PlayerRegion) ? f.IsPlayer : f.IsBossOrElite);
                break;

            default: return null;
        }

        // When no model was found, null is returned without a board lookup.
        if (model == null)
        {
            return null;
        }
        return gameBoard_.GetFigure(model.Id);
    }

    /// <summary>
    /// ターゲット対象の位置
    /// </summary>
    public Vector3 TargetPosition
    {
        get
        {
            // With no target this returns Vector3.zero, which looks the same as a target at the
            // origin. Callers check IsTargeting when that matters.
            return figureData_.IsTargeting ? Target.Transform.position : Vector3.zero;
        }
    }

    /// <summary>
    /// コトらとターゲットの距離
    /// </summary>
    public float ToTargetDistance
    {
        get
        {
            // With no target this logs and returns 0. Example: a target at (3,0,4) with this
            // figure at the origin gives 5.
            if (!figureData_.IsTargeting)
            {
                Logger.Log("ターゲットがいない", "BTree");
                return 0f;
            }

            return Vector3.Distance(this.TargetPosition, base.transform_.position);
        }
    }

    /// <summary>
    /// 自分と引数figureとの直線距離を計算して返す
    /// </summary>
    /// <param name="figure">計算したい対象</param>
    /// <returns>距離</returns>
    public float CalcDistance(IReadOnlyFigureModel figure)
    {
        return (base.transform_.position - figure.Position.ToUnity()).magnitude;
    }

    public float CalcDistance(Vector3 pos)
    {
        return (base.transform_.position - pos).magnitude;
    }

    /// <summary>
    /// Flips the component flag, then starts the tree or pauses it to match. Pausing also sets
    /// isStopped on the RichAI agent so path following stops.
    /// </summary>
    public void OnOffToggle()
    {
        setTreeActive(!behaviorTree_.enabled);
        UnityEngine.Debug.Log($"[{name}]: behaviorTree_.enabled: {behaviorTree_.enabled}");
        if (behaviorTree_.enabled)
        {
            behaviorTree_.EnableBehavior();
        }
        else
        {
            behaviorTree_.DisableBehavior(true);
            this.RichAIAgent.isStopped = true;
        }
    }
    /// <summary>
    /// Same as the toggle above, but it sets the state given instead of flipping it.
    /// </summary>
    public void OnOffToggle(bool isEnable)
    {
        setTreeActive(isEnable);
        UnityEngine.Debug.Log($"[{name}]: behaviorTree_.enabled: {behaviorTree_.enabled}");
        if (behaviorTree_.enabled)
        {
            behaviorTree_.EnableBehavior();
        }
        else
        {
            behaviorTree_.DisableBehavior(true);
            this.RichAIAgent.isStopped = true;
        }
    }

    /// <summary>
    /// マスタで指定したAIPATH10連番のデバック版のビヘイビアーに変更する。
    /// ただし、存在しない連番を使うと おおよそTreeName のデフォルトにセットされる.
    /// </summary>
    public void ChangeToDebugTree()
    {
        // Example: a thinking-pattern Id of "Wolf" loads the tree named "WolfDebug".
        var treeName = figure_.Template.AiThinking.Id + "Debug";
        ChangeExternalTree(treeName).Forget();
    }

    public void ChangeToSkillSetDebugTree()
    {
        var treeName = "SkillSetDebug";
        ChangeExternalTree(treeName).Forget();
    }


    /// <summary>
    /// マスタで指定したVRAIなビヘイビアーに戻す
    /// </summary>
    public void ResetToDefaultTree()
    {
        var treeName = figure_.Template.AiThinking.Id;
        ChangeExternalTree(treeName).Forget();
    }

    private async UniTaskVoid ChangeExternalTree(string treeName)
    {
        // 押しで変更できないようにしておく。
        if (!EnabledAll || figure_.Data.IsPlayer)
        {
            setTreeActive(false);
            return;
        }

        // Loaded tree assets carry a "Tree" suffix. For example, "SkillSetDebug" is skipped when
        // the current asset is named "SkillSetDebugTree".
        if (behaviorTree_.ExternalBehavior.name == treeName + "Tree")
        {
            UnityEngine.Debug.LogWarning("【" + treeName + "Tree】は設置しています。");
            return;
        }

        var newTree = await Toybox.Instance.LoadBehaviorTree(treeName, this.GetCancellationTokenOnDestroy());
        // When loading fails, the current tree keeps running unchanged.
        if (newTree == null)
        {
            UnityEngine.Debug.LogWarning("【" + treeName + "Tree】というツリーが存在していません。");
            return;
        }

        // Stop, swap, reseed variables and start, in that order. The new tree starts even if the
        // old one had been stopped by death or a performance.
        behaviorTree_.DisableBehavior();
        behaviorTree_.ExternalBehavior = newTree;
        setVariableValue();
        behaviorTree_.EnableBehavior();
    }

    #endregion

    #region DebugEvent

    /// <summary>
    /// 外部から強制的にターゲットに設定したい場合に使用する 
    /// </summary>
    /// <param name="id">FigureId</param>
    public void ForceTarget(int id)
    {
        // Hands the id to the view model's target update with its flag set to true.
        figureViewModel_.UpdateTarget(id, true);
    }

    /// <summary>
    /// NaughtyAttributes shows each method as an inspector button. Each one resolves one TargetType
    /// and logs the template name or "target Null".
    /// </summary>
    [Button("TryPlayer")]
    public void TryPlayer()
    {
        var target = GetFigure(TargetType.Player);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryFriend")]
    public void TryFriend()
    {
        var target = GetFigure(TargetType.Friend);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryTarget")]
    public void TryTarget()
    {
        var target = GetFigure(TargetType.Target);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryNearestDeathParty")]
    public void TryNearestDeathParty()
    {
        var target = GetFigure(TargetType.NearestDeathParty);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryNearestMapObjectInSearchRange")]
    public void TryNearestMapObjectInSearchRange()
    {
        var target = GetFigure(TargetType.NearestMapObjectInSearchRange);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryMainCharacterFigure")]
    public void TryMainCharacterFigure()
    {
        var target = GetFigure(TargetType.MainCharacterOfTactics);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryNearestMonster")]
    public void TryNearestMonster()
    {
        var target = GetFigure(TargetType.NearestEnemy);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryNearestDeathHumanoid")]
    public void TryNearestDeathHumanoid()
    {
        var target = GetFigure(TargetType.NearestDeathHumanoid);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryNearestDeathFigure")]
    public void TryNearestDeathFigure()
    {
        var target = GetFigure(TargetType.NearestDeathFigure);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("NearestDeathHumanCorpseStripping")]
    public void TryNearestDeathHumanCorpseStripping()
    {
        var target = GetFigure(TargetType.NearestDeathHumanCorpseStripping);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    [Button("TryNearestBoss")]
    public void TryNearestBoss()
    {
        var target = GetFigure(TargetType.NearestBoss);
        UnityEngine.Debug.Log(target != null ? target.Template.Name : "target Null");
    }

    #endregion

    #region EventFunction

    /// <summary>
    /// Unity runs Awake before BehaviorTreeInit builds the tree, so this returns early unless a
    /// tree and its external behavior already exist. Otherwise it seeds HomePosition and
    /// DefaultDirection from the transform, when the tree defines them.
    /// </summary>
    void Awake()
    {
        if (behaviorTree_ == null || behaviorTree_.ExternalBehavior == null) { return; }

        var pos = behaviorTree_.GetVariable("HomePosition");
        if (pos != null)
        {
            pos.SetValue(transform.position);
        }

        var dir = behaviorTree_.GetVariable("DefaultDirection");
        if (dir != null)
        {
            dir.SetValue(transform.rotation);
        }
    }

    /// <summary>
    /// 数字キー1～0に対応した処理を行います。
    /// </summary>
    void Update()
    {
        // Only the figure whose id matches GameManager.DebugControlFigureId reacts to keys.
        if (!figureData_.IsSameFigureId(GameManager.DebugControlFigureId))
        {
            return;
        }
        for (int i = 0; i < 10; i++)
        {
            // Example: i = 0 maps to Alpha1 and sends "key1", i = 8 maps to Alpha9 and sends
            // "key9", and i = 9 maps to Alpha0 and sends "key0".
            var keyCode = i < 9 ? (KeyCode)((int)KeyCode.Alpha1 + i) : KeyCode.Alpha0;
            if (Input.GetKeyDown(keyCode))
            {
                behaviorTree_.SendEvent(string.Format("key{0}", (i + 1) < 10 ? i + 1 : 0));
            }
        }
    }

    /// <summary>
    /// The checks run in order: no thinking pattern, player (tree off), dead (left as is), then
    /// prepared (tree on and started). Before game start isPrepared_ is false, so nothing happens.
    /// </summary>
    void OnEnable()
    {
        if (!figure_.Template.ExistAiThinking) { return; }

        // ビヘイビアツリー―有無になるので、onEnableがうまく動かない　仕方ないのでここにまとめる
        if (figure_.Data.IsPlayer)
        {
            setTreeActive(false);
            return;
        }

        if (figure_.Data.IsDeath) { return; }

        if (isPrepared_)
        {
            setTreeActive(true);
            behaviorTree_.EnableBehavior();
        }
    }

    /// <summary>
    /// Once prepared, disabling the figure pauses the tree and stops the RichAI agent when one
    /// exists.
    /// </summary>
    void OnDisable()
    {
        if (!figure_.Template.ExistAiThinking) { return; }

        if (isPrepared_)
        {
            setTreeActive(false);
            behaviorTree_.DisableBehavior(true);
            if (this.RichAIAgent != null)
            {
                this.RichAIAgent.isStopped = true;
            }
        }
    }

    #endregion
}
