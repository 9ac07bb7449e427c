using System;
using Command;
using Game;
using UniRx;

/// <summary>
/// Figureから内部状態が通知されてくるのを受け取るインターフェース
/// </summary>
public interface IObservableFigureViewModel : ISkillEventViewModel
{
    /// <summary>
    /// 状態と合致する、似ているなどの要素でイベントを受け取る
    /// </summary>
    /// <value></value>
    IObservable<EventCondType> OnEvent { get; }
    /// <summary>
    /// 文字通り誕生したとき
    /// </summary>
    /// <value></value>
    IObservable<Unit> OnBorn { get; }

    /// <summary>
    /// 死から生還したとき
    /// </summary>
    /// <value></value>
    IObservable<Unit> OnRevive { get; }
    /// <summary>
    /// 死亡したとき
    /// </summary>
    /// <value></value>
    IObservable<int> OnDeath { get; }
    /// <summary>
    /// 登場時・退場時に呼ばれる
    /// </summary>
    /// <value></value>
    IObservable<bool> OnChangeInPerformance { get; }
    /// <summary>
    /// ワープ命令を処理するときに発火する
    /// </summary>
    /// <value></value>
    IObservable<PositionWarpResponse> OnPositionWarp { get; }

    /// <summary>
    /// 警戒命令を処理するときに発火する
    /// </summary>
    /// <value></value>
    IObservable<AlertSignalResponse> OnAlertSignal { get; }

    /// <summary>
    /// Raised when equipment changes; the response type carries the details of the change.
    /// </summary>
    IObservable<ChangeEquipmentResponse> OnChangeEquipment { get; }

    /// <summary>
    /// Carries the new maximum health as an integer.
    /// </summary>
    IObservable<int> OnChangeMaxHealth { get; }

    /// <summary>
    /// Raised when this figure is taken out of the world, for example by the LeaveFromWorldOnDeath
    /// creation option.
    /// </summary>
    IObservable<LeaveFromWorldResponse> OnLeaveFromWorld { get; }

    /// <summary>
    /// Asks the view to play a sound described by the response.
    /// </summary>
    IObservable<PlaySoundResponse> OnPlaySound { get; }

    /// <summary>
    /// ターゲット自身を狙われたらtrueが「他に狙われる先ができたら」falseが飛んでくる
    /// </summary>
    /// <value></value>
    IObservable<bool> OnTargetYourselfWithNearFigure { get; }

    /// <summary>
    /// 自身が狙うターゲットの更新があった時に呼ばれる（活動対象があるかどうか）
    /// </summary>
    /// <value></value>
    IObservable<UpdateTargetResponse> OnUpdateTarget { get; }
    /// <summary>
    /// 自分自身が見つけ直して移動し直してもいいかどうか
    /// </summary>
    /// <value></value>
    IObservable<bool> OnCanChangeTarget { get; }
    /// <summary>
    /// ターゲットが攻撃圏外に居るかどうか
    /// </summary>
    /// <value></value>
    IObservable<bool> OnTargetExitRange { get; }

    /// <summary>
    /// ターゲットになって狙われているかどうか
    /// </summary>
    /// <value></value>
    IObservable<bool> OnTargetedBySomeone { get; }

    /// <summary>
    /// 戦闘状態が変更された時
    /// </summary>
    /// <value></value>
    IObservable<bool> OnChangeInfightState { get; }

    /// <summary>
    /// True while the figure is dying and false when that state ends.
    /// </summary>
    IObservable<bool> OnChangeDying { get; }

    /// <summary>
    /// Carries the interaction text for this figure; the string content is chosen by the sender.
    /// </summary>
    IObservable<string> OnUpdateInteraction { get; }

    /// <summary>
    /// True when a gimmick event starts and false when it ends.
    /// </summary>
    IObservable<bool> OnGimmickEvent { get; }

    #region 攻撃や被弾
    /// <summary>
    /// 自身が被弾時に呼ばれる
    /// </summary>
    /// <value></value>
    IObservable<DamageResponse> OnReceiveDamage { get; }

    /// <summary>
    /// 相手が被弾したら飛んでくる
    /// </summary>
    /// <value></value>
    IObservable<DamageResponse> OnDamage { get; }

    /// <summary>
    /// Raised when a debuff stack changes on this figure.
    /// </summary>
    IObservable<DebuffStackResponse> OnDebuffStack { get; }
    IObservable<HealEventResponse> OnHealEvent { get; }

    IObservable<LoseLifeResponse> OnLoseLife { get; }

    /// <summary>
    /// Start and end of a short event arrive as a pair on separate streams, so a subscriber should
    /// listen to both.
    /// </summary>
    IObservable<ShortEventStartCommand> OnShortEventStart { get; }

    IObservable<ShortEventEndCommand> OnShortEventEnd { get; }

    /// <summary>
    /// A chance window opens with a response, and OnChanceEnd closes it with no payload.
    /// </summary>
    IObservable<ChanceStartResponse> OnChanceStart { get; }

    IObservable<Unit> OnChanceEnd { get; }

    /// <summary>
    /// Skill action, hit, active use and cancel come on separate streams, so a subscriber must
    /// listen to each one it needs.
    /// </summary>
    IObservable<ActionSkillResponse> OnActionSkill { get; }

    IObservable<BeSkillHitResponse> OnBeSkillHit { get; }

    IObservable<UseActiveSkillResponse> OnUseActiveSkill { get; }

    IObservable<Unit> OnActionSkillCancel { get; }
    #endregion 攻撃や被弾

    #region インベントリ系
    /// <summary>
    /// アイテム使用の通知
    /// </summary>
    /// <value></value>
    IObservable<int> OnUseItem { get; }

    /// <summary>
    /// True when the figure can be talked to.
    /// </summary>
    IObservable<bool> OnUpdateCanTalk { get; }
    #endregion インベントリ系

    #region 地面
    /// <summary>
    /// 地面の状態が変更された時に呼ばれる
    /// </summary>
    /// <value></value>
    IObservable<UpdateOnGroundResult> OnUpdateOnGround { get; }
    #endregion 地面

    #region シナリオコマンド
    /// <summary>
    /// シナリオ再生時に呼ばれる
    /// </summary>
    /// <value></value>
    IObservable<Quabetro.Scenario.ScenarioActorCommand> OnScenarioCommand { get; }
    /// <summary>
    /// Sets the point this figure looks at while a scenario runs.
    /// </summary>
    IObservable<SetLookAtResponse> OnLookAt { get; }

    #region AIの操作
    /// <summary>
    /// True when the AI may change its current plan.
    /// </summary>
    IObservable<bool> OnCanChangePlan { get; }
    /// <summary>
    /// 状態が変更された時に呼ばれる
    /// </summary>
    /// <value></value>
    IObservable<ChangePlanResponse> OnChangePlan { get; }
    /// <summary>
    /// Carries a behaviour signal for the AI.
    /// </summary>
    IObservable<BehaviorSignalResponse> OnBehaviorSignal { get; }
    #endregion
    #endregion

    /// <summary>
    /// Asks the AI to rethink its plan; there is no payload.
    /// </summary>
    IObservable<Unit> OnAiRethink { get; }



}
