/*
 * Builds figure messages, hands them to the base class's send, and exposes typed streams of them
 * from the base class's getResponseObservable. Some streams are derived: the boss and elite death
 * streams filter death messages by looking up each figure in Field when a message arrives,
 * OnUpdateHp is the same stream as OnDamage, and OnChanceEnd emits once per chance start after
 * that start's ChanceFrame fixed-update frames. Sync animation start and end bypass send and are
 * pushed on two local subjects. Each observable property is re-evaluated on every read, so derived
 * streams are rebuilt for each subscriber.
 */
using System;
using System.Collections.Generic;
using Command;
using Game;
using Google.ProtocolBuffers;
using UniRx;

/// <summary>
///     フィギュアを管理（生成、破棄）する
/// </summary>
public class FigureAll : BaseViewModel
{
    /// <summary>
    /// Local subject behind OnStartSyncAnimation; as a plain Subject it does not replay, so only
    /// observers already subscribed receive a value.
    /// </summary>
    private Subject<SyncAnimationPacket> startSyncAnimationSubject_ = new Subject<SyncAnimationPacket>();
    /// <summary>
    /// Carries only the figure id, since ending a sync animation needs no animation types.
    /// </summary>
    private Subject<int> endSyncAnimationSubject_ = new Subject<int>();
    /// <summary>
    ///     ２フィギュアの同期アニメーション開始リクエスト
    /// </summary>
    public IObservable<SyncAnimationPacket> OnStartSyncAnimation => startSyncAnimationSubject_;
    /// <summary>
    ///     同期アニメーション終了リクエスト
    /// </summary>
    public IObservable<int> OnEndSyncAnimation => endSyncAnimationSubject_;

    /// <summary>
    /// Typed stream of LeaveFromWorldResponse messages taken from the base class.
    /// </summary>
    public IObservable<LeaveFromWorldResponse> OnLeaveFromWorld => getResponseObservable<LeaveFromWorldResponse>();

    /// <summary>
    ///     フィギュア復活リクエスト
    /// </summary>
    public IObservable<ReviveResponse> OnRevive => getResponseObservable<ReviveResponse>();

    /// <summary>
    ///     死亡リクエスト
    /// </summary>
    public IObservable<DeathResponse> OnDeath => getResponseObservable<DeathResponse>();

    /// <summary>
    ///     ボスの死亡リクエスト
    /// </summary>
    public IObservable<DeathResponse> OnDeathBoss => OnDeath.Where(res => Field.Instance.GetFigure(res.FigureId).IsBoss);

    /// <summary>
    ///     エリート種の死亡リクエスト
    /// </summary>
    public IObservable<DeathResponse> OnDeathElite => OnDeath.Where(res => Field.Instance.GetFigure(res.FigureId).IsElite);

    /// <summary>
    ///     ターゲット更新リクエスト
    /// </summary>
    public IObservable<UpdateTargetResponse> OnUpdateTarget => getResponseObservable<UpdateTargetResponse>();

    /// <summary>
    ///     索敵消去リクエスト
    /// </summary>
    public IObservable<VanishFromSearchResponse> OnVanishFromSearch => getResponseObservable<VanishFromSearchResponse>();

    /// <summary>
    ///     フィギュアの直接攻撃ヒットの通知
    /// </summary>
    public IObservable<BeHitCommand> OnBeHitByDirectAttack => getResponseObservable<BeHitCommand>();

    /// <summary>
    ///     フィギュアへのスキルヒットのリクエスト
    /// </summary>
    public IObservable<BeSkillHitResponse> OnBeSkillHit => getResponseObservable<BeSkillHitResponse>();

    /// <summary>
    ///     ダメージ通知
    /// </summary>
    public IObservable<DamageResponse> OnDamage => getResponseObservable<DamageResponse>();

    /// <summary>
    ///     HPの更新（ダメージ）
    /// </summary>
    public IObservable<DamageResponse> OnUpdateHp => OnDamage;

    /// <summary>
    ///     チャンス開始
    /// </summary>
    public IObservable<ChanceStartResponse> OnChanceStart => getResponseObservable<ChanceStartResponse>();

    /// <summary>
    ///     チャンス終了（開始から ChanceFrame 固定フレーム後）
    /// </summary>
    public IObservable<Unit> OnChanceEnd => OnChanceStart
        .SelectMany(res => Observable.TimerFrame(res.ChanceFrame, FrameCountType.FixedUpdate)).AsUnitObservable();

    /// <summary>
    ///     ライフ減らす指令
    /// </summary>
    public IObservable<LoseLifeCommand> OnLoseLife => getResponseObservable<LoseLifeCommand>();

    /// <summary>
    ///     ビヘイビアツリーの信号変更の応答
    /// </summary>
    public IObservable<BehaviorSignalResponse> OnBehaviorSignal => getResponseObservable<BehaviorSignalResponse>();

    /// <summary>
    ///     イベント開始の指令
    /// </summary>
    public IObservable<ShortEventStartCommand> OnShortEventStart => getResponseObservable<ShortEventStartCommand>();

    /// <summary>
    ///     イベント終了のリクエスト
    /// </summary>
    public IObservable<ShortEventEndCommand> OnShortEventEnd => getResponseObservable<ShortEventEndCommand>();

    /// <summary>
    ///     プラン変更のリクエスト
    /// </summary>
    public IObservable<ChangePlanResponse> OnChangePlan => getResponseObservable<ChangePlanResponse>();

    /// <summary>
    ///     アクティブスキル方向再設定のリクエスト
    /// </summary>
    public IObservable<UseActiveSkillResponse> OnUseActiveSkill => getResponseObservable<UseActiveSkillResponse>();

    /// <summary>
    ///     パーティスキル開始のリクエスト
    /// </summary>
    public IObservable<StartPartyPlanResponse> OnStartPartyPlan => getResponseObservable<StartPartyPlanResponse>();

    /// <summary>
    ///     パーティスキル終了のリクエスト
    /// </summary>
    public IObservable<FinishPartyPlanResponse> OnFinishPartyPlan => getResponseObservable<FinishPartyPlanResponse>();

    /// <summary>
    /// A separate stream from OnFinishPartyPlan, keyed by the EndPartyPlanResponse type.
    /// </summary>
    public IObservable<EndPartyPlanResponse> OnEndPartyPlan => getResponseObservable<EndPartyPlanResponse>();

    /// <summary>
    ///     連携終了リクエスト
    /// </summary>
    public IObservable<CollaboEndEventResponse> OnCollaboEnd => getResponseObservable<CollaboEndEventResponse>();

    /// <summary>
    ///     連携条件終了リクエスト
    /// </summary>
    public IObservable<CollaboConstraintEndEventResponse> OnCollaboConstraintEnd => getResponseObservable<CollaboConstraintEndEventResponse>();

    /// <summary>
    ///    イベントスキル起動リクエスト
    /// </summary>
    public IObservable<EventSkillResponse> OnEventSkill => getResponseObservable<EventSkillResponse>();

    /// <summary>
    ///     イベント実行リクエスト
    /// </summary>
    public IObservable<ExecuteMapEventCommand> OnExecuteMapEvent => getResponseObservable<ExecuteMapEventCommand>();

    /// <summary>
    ///    フィギュアを座標にワープさせるリクエスト
    /// </summary>
    public IObservable<PositionWarpResponse> OnPositionWarp => getResponseObservable<PositionWarpResponse>();

    /// <summary>
    ///     シナリオを強制再生するリクエスト
    /// </summary>
    public IObservable<SetScenarioResponse> OnSetScenario => getResponseObservable<SetScenarioResponse>();

    /// <summary>
    ///     アラート信号送信リクエスト
    /// </summary>
    public IObservable<AlertSignalResponse> OnAlertSignal => getResponseObservable<AlertSignalResponse>();

    /// <summary>
    ///     休憩リクエスト
    /// </summary>
    public IObservable<RestResponse> OnRest => getResponseObservable<RestResponse>();

    /// <summary>
    ///     暇つぶし料理リクエスト
    /// </summary>
    public IObservable<CookingResponse> OnCooking => getResponseObservable<CookingResponse>();

    /// <summary>
    /// Passes any message to send unchanged; the Obsolete attribute flags each caller as using a
    /// deprecated member, and the typed methods below are the alternative.
    /// </summary>
    [System.Obsolete("このメソッドの使用は非推奨です")]
    public override void Execute(Message message) => send(message);

    #region Event

    /// <summary>
    ///     フィギュアの死亡リクエストを送信する
    /// </summary>
    /// <param name="figureId">フィギュアのハッシュID</param>
    public void DeathNotice(int figureId)
    {
        // The figure's collaboration session is cancelled before the death message is built and
        // sent.
        Field.Instance.CancelCollaboSession(figureId);
        // Only FigureId is set; OnDeathBoss and OnDeathElite later use it to look up the figure in
        // Field.
        var res = new DeathResponse() { FigureId = figureId };
        send(res);
    }

    /// <summary>
    ///     フィギュアへのダメージリクエストを送信する
    /// </summary>
    /// <param name="figureId">フィギュアHash値</param>
    public void LoseLife(int figureId)
    {
        // Carries only the figure id; it reaches OnLoseLife subscribers.
        var res = new LoseLifeCommand()
        {
            FigureId = figureId,
        };
        send(res);
    }

    /// <summary>
    ///     アクティブスキル開始リクエスト送信
    /// </summary>
    /// <param name="targetFigureId"></param>
    /// <param name="slotType"></param>
    public void UseActiveSkillResponse(int figureId, int targetFigureId, SkillSlotData.Types.SlotType slotType)
    {
        // Packs figure, target and skill slot into one message that OnUseActiveSkill delivers.
        send(new UseActiveSkillResponse() { FigureId = figureId, TargetFigureId = targetFigureId, SlotType = slotType });
    }

    /// <summary>
    ///    ビヘイビアツリーの状態を変更するリクエストを送信する
    /// </summary>
    /// <param name="figureIds"></param>
    /// <param name="signalKey"></param>
    /// <param name="pos"></param>
    public void BehaviorSignal(List<int> figureIds, string signalKey, IReadOnlyQuabetroVector3 pos)
    {
        // The signal key goes in the initializer, while ids and position are filled after
        // construction through the message's own collections.
        var signal = new BehaviorSignalResponse()
        {
            SignalKey = signalKey,
        };
        // AddRange copies the ids into the message's list, so later changes to the caller's list
        // are not seen by it.
        signal.FigureIds.AddRange(figureIds);
        // Position is filled through Set on the message's existing Position rather than by
        // assigning a new object.
        signal.Position.Set(pos);
        send(signal);
    }

    /// <summary>
    ///    ビヘイビアツリーの状態を変更するリクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    /// <param name="signalKey"></param>
    /// <param name="pos"></param>
    public void BehaviorSignal(int figureId, string signalKey, IReadOnlyQuabetroVector3 pos)
    {
        var signal = new BehaviorSignalResponse()
        {
            SignalKey = signalKey,
        };
        // Single-id overload; it builds the same message as the list version with exactly one id.
        signal.FigureIds.Add(figureId);
        signal.Position.Set(pos);
        send(signal);
    }

    /// <summary>
    ///     休憩リクエストを送信する
    /// </summary>
    /// <param name="figureIds"></param>
    public void Rest(List<int> figureIds)
    {
        // The same list is passed as both FigureIds and HealFigureIds, so every figure that rests
        // is also named for healing.
        send(new RestResponse() { FigureIds = figureIds, HealFigureIds = figureIds });
    }

    /// <summary>
    ///     暇つぶし料理リクエストを送信する
    /// </summary>
    /// <param name="figureHids"></param>
    /// <param name="dishHistoryId"></param>
    public void Cooking(List<int> figureHids, int dishHistoryId)
    {
        // The figure id list and dish history id reach OnCooking subscribers as given.
        send(new CookingResponse() { FigureHids = figureHids, DishHistoryId = dishHistoryId });
    }

    /// <summary>
    ///     フィギュアを座標にワープさせるリクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    /// <param name="vec"></param>
    /// <param name="useVisibleFade"></param>
    public void Warp(int figureId, QuabetroVector3 vec, bool useVisibleFade = true)
    {
        // useVisibleFade defaults to true, so a warp uses a visible fade unless the caller passes
        // false; the position given is vec.Clone, not vec itself.
        send(new PositionWarpResponse() { FigureId = figureId, Position = vec.Clone, UseVisibleFade = useVisibleFade });
    }

    /// <summary>
    ///    シナリオを再生するリクエストを送信する
    /// </summary>
    /// <param name="figureParamId">フィギュアパラメータ対象</param>
    /// <param name="scenarioLabel">シナリオラベル</param>
    public void SetScenario(string figureParamId, string scenarioLabel, QuabetroVector3 pos = null)
    {
        // Figure param id and scenario label are always set; the position is optional.
        SetScenarioResponse cmd = new SetScenarioResponse() { FigureParamId = figureParamId, ScenarioLabel = scenarioLabel };
        // With a null pos, Position is left as the new message made it.
        if (pos != null)
        {
            cmd.Position.Set(pos);
        }
        send(cmd);
    }

    /// <summary>
    ///     アラートリクエストを送信する
    /// </summary>
    /// <param name="alertType">アラートタイプ</param>
    /// <param name="range">範囲</param>
    /// <param name="figureId">対象フィギュア</param>
    public void SendAlertSignal(AlertSignalResponse.Types.AlertType alertType, QuabetroVector3 pos, float range = 0, int figureId = 0)
    {
        // range and figureId default to 0, while pos has no default and is always written through
        // Position.Set.
        var alertRes = new AlertSignalResponse()
        {
            Type = alertType,
            Range = range,
            FigureId = figureId,
        };
        alertRes.Position.Set(pos);
        send(alertRes);
    }

    /// <summary>
    ///     フィギュアのターゲットを変更するリクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    /// <param name="targetFigureId"></param>
    public UpdateTargetResponse UpdateTarget(int figureId, int targetFigureId)
    {
        // The message is both sent and returned, so the caller holds the same object
        // OnUpdateTarget subscribers receive.
        var res = new UpdateTargetResponse() { FigureId = figureId, TargetFigureId = targetFigureId };
        send(res);
        return res;
    }

    /// <summary>
    ///     フィギュアのターゲットを解除するリクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    public UpdateTargetResponse ClearTarget(int figureId)
    {
        // Differs from UpdateTarget only in leaving TargetFigureId at its default value.
        var res = new UpdateTargetResponse() { FigureId = figureId };
        send(res);
        return res;
    }

    /// <summary>
    ///     索敵を消去するリクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    public void VanishFromSearch(int figureId)
    {
        // Carries only the figure id to OnVanishFromSearch subscribers.
        send(new VanishFromSearchResponse() { FigureId = figureId });
    }

    /// <summary>
    ///    イベント終了の指令を送信
    /// </summary>
    /// <param name="figureId"></param>
    public void ShortEventEnd(int figureId)
    {
        // Sent through send, so it arrives on OnShortEventEnd; nothing here sends the matching
        // start command.
        send(new ShortEventEndCommand() { FigureId = figureId });
    }

    /// <summary>
    ///     フィギュアの同期アニメーション開始リクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    /// <param name="syncAnimationTypes"></param>
    public void StartSyncAnimation(int figureId, List<Master.CollaboInfo.Types.SyncAnimationType> syncAnimationTypes)
    {
        // Pushed on the local subject, not through send, so only OnStartSyncAnimation observers
        // get it.
        startSyncAnimationSubject_.OnNext(new SyncAnimationPacket() { FigureId = figureId, SyncAnimationTypes = syncAnimationTypes });
    }

    /// <summary>
    ///     フィギュアの同期アニメーション終了リクエストを送信する
    /// </summary>
    /// <param name="figureId"></param>
    public void EndSyncAnimation(int figureId)
    {
        // Also bypasses send; only the figure id reaches OnEndSyncAnimation observers.
        endSyncAnimationSubject_.OnNext(figureId);
    }

    #endregion Event

    /// <summary>
    /// A struct, so each emission is copied, but the list field inside is still a shared reference.
    /// </summary>
    public struct SyncAnimationPacket
    {
        /// <summary>
        /// Id of the figure whose sync animation starts.
        /// </summary>
        public int FigureId;
        /// <summary>
        /// The list passed to StartSyncAnimation is stored as is, not copied.
        /// </summary>
        public List<Master.CollaboInfo.Types.SyncAnimationType> SyncAnimationTypes;
    }

}
