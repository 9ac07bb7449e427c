using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Game;
using Command;
using Google.ProtocolBuffers;
using Master;
using System;
using static Command.SetLookAtResponse.Types;

/// <summary>
/// View model for one figure. It runs commands, exposes state changes and skill events, and must be
/// disposed.
/// </summary>
public interface IFigureViewModel : ICommandExecuter, IObservableFigureViewModel, ISkillEventViewModel, IDisposable
{
    /// <summary>
    /// Debug entry that runs a command outside the normal path.
    /// </summary>
    public void DebugExecute(Message message);

    /// <summary>
    /// リアクションを実行
    /// </summary>
    public void DebugReaction(string reactionKey);

    /// <summary>
    /// クライアントで動くユニットの処理を固定フレーム(60FPS)で呼び出し
    /// </summary>
    public void FixedUpdate();

    /// <summary>
    /// クライアントで動くユニットの処理をフレーム毎に呼び出し
    /// </summary>
    public void Update();

    /// <summary>
    /// 被弾したときのコマンドを実行
    /// </summary>
    public void BeHit(BeHitCommand cmd);

    /// <summary>
    /// バトル中を解除
    /// </summary>
    public void InterruptBattleState();
    
    /// <summary>
    /// 演出開始
    /// </summary>
    public void PerformanceStart();
    
    /// <summary>
    /// 演出終了
    /// </summary>
    public void PerformanceEnd();

    /// <summary>
    /// 復活
    /// </summary>
    public void Revive();

    /// <summary>
    /// 離脱
    /// </summary>
    public void LeaveFromWorld(string performanceKey = ""); 
    
    /// <summary>
    /// インベントリにアイテムを追加する
    /// </summary>
    public void AddItem(int itemTemplateId, int num);
    
    /// <summary>
    /// インベントリから特定のアイテムを消費する
    /// </summary>
    public void ConsumeItem(int itemTemplateId, int num = 0);  
    
    /// <summary>
    /// インベントリからアイテムをドロップする。
    /// </summary>
    public void DropItemFromInventory(IReadOnlyItemData item, int num);

    /// <summary>
    /// 装備を変える
    /// </summary>
    public void ChangeEquipment(int itemId); 
    
    /// <summary>
    /// スキルを装備する
    /// </summary>
    public void EquipSkillSlot(int itemId, int argIndex = 0); 
    
    /// <summary>
    /// スキルを解除する。
    /// </summary>
    public void UnequipSkillSlot(int index); 
    
    /// <summary>
    /// extraKey names the gimmick event. Pair it with GimmickEventEnd using the same key.
    /// </summary>
    public void GimmickEventStart(string extraKey); 

    public void GimmickEventEnd(string extraKey);
    
    /// <summary>
    /// 話しかけを有効にする
    /// </summary>
    public void EnabledTalk();  
    
    /// <summary>
    /// 話しかけを無効にする。
    /// </summary>
    public void DisableTalk();
    
    /// <summary>
    /// プレイヤーに対して敵対的にする
    /// </summary>
    public void HostileToPlayer();
    
    /// <summary>
    /// ログの有効無効を切り換える(デバッグ用)
    /// </summary>
    public void SwitchLogEnabled();
    
    /// <summary>
    /// 視界内(FOV)に対象(Figure以外にも配置物等も含む)のサーチ結果を更新
    /// </summary>
    public void UpdateSearchedFigure(IEnumerable<AroundSearchData> figureSearchData);
    
    /// <summary>
    /// ターゲットを変更
    /// </summary>
    /// <param name="targetFigureId">nullでターゲットの解除</param>
    public bool UpdateTarget(int targetFigureId, bool fixedTarget = false);

    /// <summary>
    /// ターゲット変更を切り替える (プレイヤー用)
    /// </summary>
    /// <param name="clearIfTargeted">true = ターゲット済みならターゲットを解除する / false = 常にターゲット変更する</param>
    public bool ToggleTarget(bool clearIfTargeted = true);
    
    /// <summary>
    /// 指定した方向のターゲットに切り替え
    /// </summary>
    public void SwitchTargetByDirection(Directions inputDirection);
    
    /// <summary>
    /// ターゲット情報のクリア
    /// </summary>
    public void ClearTarget();
    
    /// <summary>
    /// 攻撃を終了して、思考箱を初期化
    /// </summary>
    public void CancelInfight();
    
    /// <summary>
    /// 指定した範囲に入っているフィギュアを探す
    /// </summary>
    public IEnumerable<IReadOnlyFigureModel> FigureWithInRange(float range);
    
    /// <summary>
    /// タクティックスを始める
    /// </summary>
    public void StartTacticsBehavior();
    
    /// <summary>
    /// 思考箱に今の思考をキャンセルするシグナルを送る
    /// </summary>
    public void SendCancelBehaviorSignal();

    /// <summary>
    /// アイテムを使用する。
    /// </summary>
    public void UseItem(IReadOnlyItemData item);

    /// <summary>
    /// インベントリからステータスアップアイテム以外のアイテムをドロップします
    /// </summary>
    public void DropItemFromInventory(int itemId, int count = 1);
    
    /// <summary>
    /// 選択するアイテムスロットを次のスロットにする
    /// </summary>
    public void NextItemSlot();

    /// <summary>
    /// 使用するアイテムスロットを前のスロットにする
    /// </summary>
    public void PrevItemSlot();
    
    /// <summary>
    /// 使用するスキルスロットを次のスロットにする
    /// </summary>
    public void NextSkillSlot();

    /// <summary>
    /// 使用するスキルスロットを前のスロットにする
    /// </summary>
    public void PrevSkillSlot();
    
    /// <summary>
    /// 装備しているスロットを指定してスキルを発動する
    /// </summary>
    public void UseSkillSlot(int index);
    
    /// <summary>
    /// Uses the item slot of the party member at partyIndex. direct skips the usual confirmation
    /// path.
    /// </summary>
    public void UseActionSlotByParty(int partyIndex, ItemType itemType, bool direct = false);

    /// <summary>
    /// 武器アクション実行
    /// </summary>
    public void ActionByWeapon(string actionKey, ActionInputType inputType, int index);

    /// <summary>
    /// スキル使用要求
    /// </summary>
    /// <param name="force">バトル状態でないときもスキルの発動を認める</param>
    public void Action(string actionSkillId, bool force = false);

    /// <summary>
    /// スキル使用のためのスキルコンテキスト作成
    /// </summary>
    public int CreateSkillContext(string actionSkillId);
    
    /// <summary>
    /// 位置更新
    /// </summary>
    public void UpdatePosition(Vector3 position, Vector3 forward);
    
    /// <summary>
    /// 落下する前の位置にThisを戻す
    /// </summary>
    public void ResetFallPosition();

    /// <summary>
    /// 速度更新
    /// </summary>
    public void UpdateVelocity(float x, float z, float value);

    /// <summary>
    /// 移動状態を設定する
    /// </summary>
    public void UpdateRun(bool isRun);
    /// <summary>
    /// ワープ
    /// </summary>
    public void Warp(QuabetroVector3 pos, bool useVisibleFade = true);
    
    /// <summary>
    /// 壁衝突状態
    /// </summary>
    public void ClashToWall();
    
    /// <summary>
    /// 移動状態を設定します
    /// </summary>
    public void UpdateOnGround(bool onGround);
    
    /// <summary>
    /// 奈落に落ちたときの処理
    /// </summary>
    public void EnterDeathZone();
    
    /// <summary>
    /// 事前インタラクションのセットアップ
    /// </summary>
    public bool UpdateInteraction(string key, int mapId, string text, float distance);
    
    /// <summary>
    /// キャラクターをデータをもとにして事前インタラクションのセットアップ
    /// </summary>
    public bool UpdateInteraction(int figureId, float distance);

    /// <summary>
    /// 事前インタラクション状態の解除
    /// </summary>
    public void ClearInteraction();

    /// <summary>
    /// 最もヘイトの高いキャラへのロックオン
    /// </summary>
    public bool SetTargetByHate(bool notOverlapWithParty = false);
    
    /// <summary>
    /// 冒険者をターゲット
    /// </summary>
    public bool SetTargetByPlayer();
    
    /// <summary>
    /// 冒険者がターゲットした敵をターゲットする。
    /// </summary>
    public bool SetTargetByPlayerTarget();
    
    /// <summary>
    /// 冒険者が一番近い敵をターゲットする。
    /// </summary>
    public bool SetTargetByPlayerNearestEnemy();

    /// <summary>
    /// 最後に自分に対して攻撃してきたキャラへロックオン 
    /// </summary>
    public bool SetTargetByAttacker();
    
    /// <summary>
    /// 自分の仲間以外の回りにいる敵をランダムでターゲットする
    /// </summary>
    public bool SetTargetByRandom();

    /// <summary>
    /// 周囲にいる仲間以外の敵をターゲットする。
    /// </summary>
    public bool SetTargetByNearestEnemy();

    /// <summary>
    /// 周囲にいる仲間以外のボスをターゲットする。
    /// </summary>
    public bool SetTargetByNearestBoss();

    /// <summary>
    /// 周囲にいるボスをターゲットする。
    /// </summary>
    public bool SetTargetByBoss();
    
    /// <summary>
    /// ターゲットを見続けることを管理する
    /// </summary>
    public void SetTargetByNearAngle();

    /// <summary>
    /// 見る対象を更新
    /// </summary>
    public void UpdateLookAtTarget(int id, LookAtSetting mode);

    /// <summary>
    /// 目の前のFigureを管理するIReadOnlyFigureModel
    /// </summary>
    public IReadOnlyFigureModel Figure { get; }

    /// <summary>
    /// プレイヤーが歩く処理の時に、FigureThroughTransformをx, zの方向まで向かせること。
    /// </summary>
    public void UpdateForceFacePosWhenWalk(float x, float z);
}
