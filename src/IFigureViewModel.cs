/*
 * Sets the view-facing contract for one figure: observable streams for the view controller or AI
 * to subscribe to, and commands for input, items, skill slots, targeting, movement and scenario
 * control. FigureViewModel implements it. Disposal, command execution, the observable figure
 * interface and the skill event interface come in through inheritance.
 */
using System;
using System.Collections.Generic;
using Command;
using Game;
using Quabetro.Scenario;
using UniRx;
using UnityEngine;
using Google.ProtocolBuffers;

/// <summary>
/// Disposing a FigureViewModel cancels its pending action waits and delayed skill events.
/// </summary>
public interface IFigureViewModel : IDisposable, ICommandExecuter, IObservableFigureViewModel, ISkillEventViewModel
{
    #region 操作系統
    IObservable<ActionSkillResponse> OnActionSkill { get; }
    IObservable<Unit> OnActionSkillCancel { get; }
    IObservable<BeSkillHitResponse> OnBeSkillHit { get; }

    IObservable<DamageResponse> OnReceiveDamage { get; }
    IObservable<DamageResponse> OnDamage { get; }
    IObservable<DebuffStackResponse> OnDebuffStack { get; }

    /// <summary>
    /// 対話情報の更新
    /// </summary>
    bool UpdateInteraction(string key, int mapId, string text, float distance);

    /// <summary>
    /// 対話情報のキーが対象のキャラクターのIDとなっているもの
    /// </summary>
    bool UpdateInteraction(int figureId, float distance);

    /// <summary>
    /// 対話情報の消去を行う
    /// </summary>
    void ClearInteraction();
    #endregion

    #region アイテム/スキルスロット
    /// <summary>
    /// 所持しているアイテムを捨てる
    /// </summary>
    void DropItemFromInventory(int itemId, int count = 1);

    /// <summary>
    /// 道具スロットのアイテムを使用する際に使われるメソッド(F操作)
    /// </summary>
    void UseItem(IReadOnlyItemData item);
    void NextItemSlot();
    void PrevItemSlot();
    /// <summary>
    /// Emits the item instance id before the item's action is reserved.
    /// </summary>
    IObservable<int> OnUseItem { get; }

    /// <summary>
    /// スキルスロットを使用する際に使われるメソッド(1,2,3,4,5操作とLR操作)
    /// </summary>
    void UseSkillSlot(int index);
    void NextSkillSlot();
    void PrevSkillSlot();
    #endregion

    #region フィールド攻撃
    /// <summary>
    /// partyIndex is 0-based; with direct true the skill fires at once unless the member's
    /// common-skill cooldown is running.
    /// </summary>
    void UseActionSlotByParty(int partyIndex, ItemType itemType, bool direct = false);
    void ActionByWeapon(string actionType, ActionInputType inputType, int index);
    #endregion

    #region Action
    /// <summary>
    /// forceAction skips the can-act check and uses an immediate reservation.
    /// </summary>
    void Action(string actionSkillId, bool forceAction = false);
    int CreateSkillContext(string actionSkillId);
    #endregion

    #region ヒット・当たり判定
    IObservable<int> OnChangeMaxHealth { get; }
    #endregion

    IObservable<bool> OnChangeDying { get; }
    IObservable<PlaySoundResponse> OnPlaySound { get; }
    IObservable<bool> OnChangeInPerformance { get; }
    #region 運搬
    #endregion

    #region 計画システム
    IObservable<bool> OnCanChangePlan { get; }
    IObservable<ChangePlanResponse> OnChangePlan { get; }
    #endregion

    #region Animation
    #endregion

    #region コミュニケーション
    #endregion

    #region Ai制御用

    IObservable<Unit> OnAiRethink { get; }
    void StartTacticsBehavior();

    // 絶対に使わないで BeSignal を発行するのは自分です。
    // だから SendCancelBehaviorSignal() で作るべきです
    void SendCancelBehaviorSignal();
    #endregion

    #region 自キャラ特殊動作
    IObservable<Unit> OnChanceEnd { get; }

    IObservable<ChanceStartResponse> OnChanceStart { get; }
    IObservable<LoseLifeResponse> OnLoseLife { get; }
    #endregion

    #region 地面状態
    IObservable<UpdateOnGroundResult> OnUpdateOnGround { get; }
    #endregion

    #region Player Input / Animation
    void UpdateVelocity(float x, float z, float value);
    void UpdateForceFacePosWhenWalk(float x, float z);
    void UpdatePosition(UnityEngine.Vector3 position, UnityEngine.Vector3 forward);
    void ResetFallPosition();
    void UpdateOnGround(bool onGround);
    void UpdateRun(bool isRun);
    #endregion

    void EnterDeathZone();

    void Warp(QuabetroVector3 pos, bool useVisibleFade = true);

    void ClashToWall();

    #region 装備・スキルスロット
    void ChangeEquipment(int itemId);
    /// <summary>
    /// Index 0 toggles the slot matching the item's slot type; a non-zero 1-based index moves the
    /// item there or takes it off if it already sits there.
    /// </summary>
    void EquipSkillSlot(int itemId, int index = 0);
    void UnequipSkillSlot(int index);
    IObservable<ChangeEquipmentResponse> OnChangeEquipment { get; }
    #endregion

    IObservable<bool> OnTargetedBySomeone { get; }

    #region ターゲット
    IObservable<UpdateTargetResponse> OnUpdateTarget { get; }
    IObservable<bool> OnCanChangeTarget { get; }
    IObservable<bool> OnTargetExitRange { get; }
    IObservable<bool> OnUpdateCanTalk { get; }
    IObservable<bool> OnTargetYourselfWithNearFigure { get; }
    IObservable<SetLookAtResponse> OnLookAt { get; }
    #endregion

    #region 戦闘状態
    IObservable<bool> OnChangeInfightState { get; }
    #endregion

    #region Search
    void UpdateSearchedFigure(IEnumerable<AroundSearchData> figureSearchData);

    /// <summary>
    /// Id 0 clears and returns false; false also when the model refuses the target.
    /// </summary>
    bool UpdateTarget(int targetFigureId, bool fixedTarget = false);
    void ClearTarget();
    //ターゲットのON/OFFスイッチ
    bool ToggleTarget(bool clearIfTargeted = true);

    void SwitchTargetByDirection(Directions direction);

    //カメラから近い順ソートに寄って、ターゲットキャラクターを制御する
    bool SetTargetByNearestEnemy();
    //タゲ切りされた時などに、ターゲットの再選択を行うヘイトが高い順ソートによって、ターゲットキャラクターを制御する
    bool SetTargetByHate(bool exceptedPoint = false);

    //プレイヤーをターゲットに入れる
    bool SetTargetByPlayer();

    //ターゲットがいない場合は何もしない
    bool SetTargetByPlayerTarget();

    bool SetTargetByPlayerNearestEnemy();

    //ターゲットがいない場合は何もしない
    bool SetTargetByNearestBoss();

    /// <summary>
    /// Switches to another living member of the current target's party; false when not targeting.
    /// </summary>
    bool SetTargetByRandom();

    //ボスをターゲットに入れる
    bool SetTargetByBoss();

    //攻撃者をターゲットに入れる
    bool SetTargetByAttacker();

    //カメラの中心から距離が近い順にソートして、ターゲットにしてくれる
    void SetTargetByNearAngle();

    //指定した距離以内にいるキャラの検索
    IEnumerable<IReadOnlyFigureModel> FigureWithInRange(float range);
    #endregion

    void UpdateLookAtTarget(int id, SetLookAtResponse.Types.LookAtSetting mode);

    #region Const Property
    IReadOnlyFigureModel Figure { get; }
    #endregion

    #region For鑑賞モード
    IObservable<ShortEventStartCommand> OnShortEventStart { get; }
    IObservable<ShortEventEndCommand> OnShortEventEnd { get; }
    #endregion

    IObservable<ScenarioActorCommand> OnScenarioCommand { get; }

    #region シナリオイベント
    void Revive();

    /// <summary>
    /// 離脱。
    /// </summary>
    void LeaveFromWorld(string key);
    #endregion

    #region デバッグ用
    /// <summary>
    /// リアクションで使用される動作を真似できる。
    /// </summary>
    void DebugReaction(string reactionKey);
    #endregion

    void DebugExecute(Message message);
}
