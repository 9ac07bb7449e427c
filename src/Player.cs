/*
 * Tracks the player-controlled figure taken from the current Field and exposes its state to views
 * through Rx subjects and reactive properties. It drives the operation mode, the party-plan
 * lifecycle, retrying at the last camp with payment or debt, recipe checks, and item and
 * skill-slot actions. Those actions are forwarded to IFigureViewModel instances registered per
 * figure id. Party-plan progress is stored as game progression in Home, and StartPartyPlan
 * subscribes once to Home's notifications so later changes re-push plan task lists and completion
 * to views. Figure and the party are resolved from Field.Instance on each access, so most members
 * need a field to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using UniRx;
using UnityEngine;

/// <summary>
/// 操作キャラクター情報の管理
/// </summary>
public class Player : BaseViewModel
{
    public static bool IsBattleAlone = false;

    /// <summary>
    /// When false, PaymentForRetryIfNeeded and PaymentForRetry offer no loan if the player lacks
    /// the retry items.
    /// </summary>
    public static bool EnabledDebt = true;
    public enum ActionShortcutMode
    {
        None,
        Main,
        Sub,
        Party,
    }

    public enum OperationMode
    {
        None,
        Battle,
        Death,
        GamePause,
        UI,
        ObservationCamera,
        Menu,
        Talk,
        TurretMode,
        GameClear,
        GameOver,
        Move,
    }

    /// <summary>
    /// フローより優先されるボタン入力コード
    /// (UiInputButton内部で管理された入力フローの場合)
    /// </summary>
    public CommonButton Decide = CommonButton.Done;
    public CommonButton Cancel = CommonButton.Done;
    public CommonButton ExtraInputA = CommonButton.Done;
    public CommonButton ExtraInputB = CommonButton.Done;

    /// <summary>
    /// Keyed by figure Id; registering the same figure twice makes Dictionary.Add throw an
    /// ArgumentException.
    /// </summary>
    private Dictionary<int, IFigureViewModel> figureViewModels_ = new Dictionary<int, IFigureViewModel>();
    /// <summary>
    /// Set once StartPartyPlan has subscribed to Home's progression notifications, so later plan
    /// starts add no further subscriptions.
    /// </summary>
    private bool updateGameProgressionSetup_;

    private Subject<Unit> changeSkillSlotSubject_ = new Subject<Unit>();

    /// <summary>
    /// Starts at Battle. ReactiveProperty replays its current value to new subscribers and ignores
    /// assignments of an unchanged value, so setting the same mode again emits nothing.
    /// </summary>
    private ReactiveProperty<OperationMode> changeOperationModeSubject_ = new ReactiveProperty<OperationMode>(OperationMode.Battle);
    public ReactiveProperty<int> OnInteractionTargetFigure = new ReactiveProperty<int>();
    public ReactiveProperty<ActionShortcutMode> OnActionShortcutMode = new ReactiveProperty<ActionShortcutMode>();
    public ReactiveProperty<PartyActionSelectData> OnUpdatePartyActionSelect = new ReactiveProperty<PartyActionSelectData>();
    private Subject<PlanTaskData[]> requiredPlanTaskListSubject_ = new Subject<PlanTaskData[]>();
    private Subject<PlanTaskData[]> bonusPlanTaskListSubject_ = new Subject<PlanTaskData[]>();
    /// <summary>
    /// Starts false and is refreshed by noticeLatestPartyPlanInfo only while the plan has not
    /// finished.
    /// </summary>
    private ReactiveProperty<bool> partyPlanCompleted_ = new ReactiveProperty<bool>();

    // 操作対象
    public IReadOnlyFigureModel Figure
    {
        // NOTE: 先生方作成時に初期化で参照されるのでnull判定を挟んでいる
        get { return Field.Instance == null ? null : Field.Instance.Player; }
    }

    public IReadOnlyPartyModel Party
    {
        get { return party_; }
    }
    /// <summary>
    /// Resolved on every access from the field using the player's PartyId, so it throws when no
    /// field or player exists.
    /// </summary>
    private PartyModel party_ { get { return Field.Instance.GetParty(Figure.PartyId); } }

    // ゲームオーバー前提条件
    public bool GameOver
    {
        // True only when the player is dead and no revive event is pending, and either reviving is
        // impossible, no party member is alive, or any party member whose template IsMarcille is
        // dead.
        get
        {
            // 死亡、復活イベントが発生していない、かつ復活不可、パーティメンバーに生存がいないか、裏ボス戦
            return Figure.IsDeath && !Figure.NeedsReviveEvent && ((Figure.UnableRevive || !Figure.Party.MembersWithAlive.Any())
                // 裏ボス戦 black_ring_berry戦
                || Figure.Party.Members.Any(f => f.TemplateId.IsMarcille() && f.IsDeath));
        }
    }

    // OnXXX: プレイヤー専属のイベント通知
    public IObservable<AddItemResponse> OnAddItem { get { return getResponseObservable<AddItemResponse>(); } }
    public IObservable<Unit> OnChangeSkillSlot { get { return changeSkillSlotSubject_; } }
    /// <summary>
    /// Skip(1) drops the value replayed at subscription, so subscribers only receive later mode
    /// changes.
    /// </summary>
    public IObservable<OperationMode> OnChangeOperationMode { get { return changeOperationModeSubject_.Skip(1); } }
    /// <summary>
    ///パーティプラン計画の通知 
    /// </summary>
    public IObservable<PlanTaskData[]> OnUpdateRequiredPlanTask { get { return requiredPlanTaskListSubject_; } }
    public IObservable<PlanTaskData[]> OnUpdateBonusPlanTask { get { return bonusPlanTaskListSubject_; } }
    public IObservable<bool> OnPartyPlanCompleted { get { return partyPlanCompleted_; } }
    /// <summary>
    /// ギミック発動通知
    /// </summary>
    public IObservable<bool> OnGimmickEvent { get { return getFigureViewModel().OnGimmickEvent; } }

    /// <summary>
    /// プレイヤー用FigureViewModelの登録
    /// </summary>
    public void RegisterFigureViewModel(IFigureViewModel figureViewModel)
    {
        // Must happen before any item or skill call for that figure, since those look the view
        // model up by this id.
        figureViewModels_.Add(figureViewModel.Figure.Id, figureViewModel);
    }

    /// <summary>
    /// プレイヤー用FigureViewModelの取得
    /// </summary>
    private IFigureViewModel getFigureViewModel(int figureId = 0)
    {
        // Id 0 stands for the current player figure; an unregistered id throws
        // KeyNotFoundException.
        if (figureId == 0)
        {
            return figureViewModels_[Figure.Id];
        }

        return figureViewModels_[figureId];
    }
    
    public (int, ItemType) GetPartyActionSelectData(int index)
    {
        // Maps six UI positions to a slot and tech type. Indices 0 to 2 are attack slots 0, 1 and
        // 2, and indices 3 to 5 mirror back as support slots 2, 1 and 0, e.g. index 4 gives (1,
        // SupportTech). Any other index throws.
        switch (index)
        {
            case 0: return (0, ItemType.AttackTech);
            case 1: return (1, ItemType.AttackTech);
            case 2: return (2, ItemType.AttackTech);
            case 3: return (2, ItemType.SupportTech);
            case 4: return (1, ItemType.SupportTech);
            case 5: return (0, ItemType.SupportTech);
            default: throw new Exception();
        }
    }

    /// <summary>
    /// パーティアクションUIの発動角度設定
    /// </summary>
    public void SetPartyActionAngle(float angle = -1)
    {
        // An angle of -1, which is the default, or an active DenyInteraction effect hides the
        // party shortcut; otherwise the shortcut switches to Party and a new selection is built
        // from the angle.
        if (angle == -1 || Figure.Status.HasStatusEffectActive(StatusAttributeType.DenyInteraction))
        {
            OnActionShortcutMode.Value = ActionShortcutMode.None;
        }
        else
        {
            OnActionShortcutMode.Value = ActionShortcutMode.Party;
            OnUpdatePartyActionSelect.Value = new PartyActionSelectData(angle);
        }
    }

    /// <summary>
    /// プレイ中のキャラクター変更
    /// </summary>
    public void ChangeOperationMode(OperationMode operationMode)
    {
        changeOperationModeSubject_.Value = operationMode;
    }

    /// <summary>
    /// Player状態を参照し、バトルモードへ
    /// ゲームオーバーの場合はTit.OnPlayerDeathの挙動を元にGameOverModeへ移行
    /// </summary>
    public void ChangeOperationModeByBattle()
    {
        // GameOver is tested first because it also requires death. If the figure is neither dead
        // nor alive, the mode is left unchanged.
        if (GameOver)
        {
            ChangeOperationMode(OperationMode.GameOver);
        }
        else if (Figure.IsDeath)
        {
            ChangeOperationMode(OperationMode.Death);
        }
        else if (Figure.IsAlive)
        {
            // While a scenario is playing, a living player goes to Talk instead of Battle.
            if (GameManager.Ui.ScenarioPlayer.IsPlaying)
            {
                ChangeOperationMode(OperationMode.Talk);
            }
            else
            {
                ChangeOperationMode(OperationMode.Battle);
            }
        }
    }

    /// <summary>
    /// パーティプラン計画開始
    /// </summary>
    public bool StartPartyPlan()
    {
        // Only members whose template IsMarcille are looked at; with none in the party, the death
        // check passes and the plan can start.
        var marcille = party_.Members.FirstOrDefault(f => f.TemplateId.IsMarcille());

        //死んでいたら計画しない、または、死んだのでパーティプランを中止する。
        if (party_.PartyPlanInProgress || (marcille != null && marcille.IsDeath))
        {
            logByPartyPlan($"Start Party Plan. Failed.");
            return false;
        }

        logByPartyPlan($"Start Party Plan. Success.");

        // Battle progression flagged for reset on plan start is cleared before the new plan
        // begins. On the very first start this notification fires before the subscription below
        // exists.
        Home.Instance.ResetGameProgression(KeyAmountRecord.Types.ResetCond.OnPartyPlanStart);
        
        if (!updateGameProgressionSetup_)
        {
            // Passing planTaskId 0 makes every later progression change re-push both task lists;
            // the subscription ends with the view model's disposal token.
            Home.Instance.OnUpdateGameProgression
                .Subscribe(gameProgressionId => noticeLatestPartyPlanInfo(0, gameProgressionId))
                .AddTo(viewModelDisposeCts_.Token);
            updateGameProgressionSetup_ = true;
        }

        const int shortStoryId = 1004;
        party_.StartPartyPlan(shortStoryId);
        // Pushes the initial completion state and both task lists to views.
        noticeLatestPartyPlanInfo();
        
        // The start response targets only the IsMarcille members, while the finish and end
        // responses target every member.
        GameMaster.FigureAll.Execute(new StartPartyPlanResponse
        {
            FigureIds = party_.Members.Where(f => f.TemplateId.IsMarcille()).Select(f => f.Id).ToList(),
            PartyPlanInfoId = party_.PartyPlanInfoId,
            PartyPlanKey = party_.PlanInfo.PlanKey
        });
        
        return true;
    }

    /// <summary>
    /// パーティプラン実行
    /// </summary>
    public bool FinishPartyPlan()
    {
        // Needs a plan that is in progress, completed and not yet finished, so a second call after
        // a success returns false.
        if (!party_.PartyPlanInProgress || !party_.PartyPlanCompleted || party_.PartyPlanFinished)
        {
            logByPartyPlan($"Party Plan Execute. Failed.");
            return false;
        }
        
        logByPartyPlan($"Party Plan Execute. Success.");
        party_.FinishPartyPlan();
        // The finish response reuses the plan key with "Complete" appended to it.
        GameMaster.FigureAll.Execute(new FinishPartyPlanResponse
        {
            FigureIds = party_.MemberFigureIds,
            PartyPlanInfoId = party_.PartyPlanInfoId,
            PartyPlanKey = party_.PlanInfo.PlanKey+"Complete"
        });
        return true;

    }

    /// <summary>
    /// パーティプラン計画終了
    /// </summary>
    public bool EndPartyPlan()
    {
        // Ending only needs a plan in progress; completion is not required.
        if (!party_.PartyPlanInProgress)
        {
            logByPartyPlan($"Party Plan End. Failed.");
            return false;
        }
        
        logByPartyPlan($"Party Plan End. Success.");
        // The response is sent before EndPartyPlan runs, so its member ids come from the party as
        // it stood during the plan.
        GameMaster.FigureAll.Execute(new EndPartyPlanResponse
        {
            FigureIds = party_.MemberFigureIds,
        });
        
        party_.EndPartyPlan();
        return true;
    }

    public bool IsCompletePlanTask(int planTaskId)
    {
        var ret = false;
        
        // Checks both required and bonus tasks; an id matching no completed task yields false.
        ret |= party_.RequiredPartyPlanTasks.Any(task => task.PlanTaskId == planTaskId && task.Completed);
        ret |= party_.BonusPartyPlanTasks.Any(task => task.PlanTaskId == planTaskId && task.Completed);
        
        return ret;
    }

    /// <summary>
    /// パーティプラン計画：計画設定を直接設定する
    /// 特殊演出を行うサブプランの登録などで使用する
    /// </summary>
    /// <param name="planTaskId">計画ID</param>
    /// <param name="count">キー-バリューペアの値</param>
    public void SetPlanTask(int planTaskId, int count)
    {
        // Does nothing outside an active plan.
        if (!party_.PartyPlanInProgress) return;

        var planTask = G.FindPlanTaskById(planTaskId, true);
        // The value is stored as game progression under the task's KeyCountDatabaseId. Once
        // StartPartyPlan has subscribed, this call already triggers a full refresh through that
        // subscription, and the call below then sends a targeted one.
        Home.Instance.SetGameProgression(planTask.KeyCountDatabaseId, count);
        
        //Viewに最新の情報を通知
        noticeLatestPartyPlanInfo(planTaskId);
    }

    /// <summary>
    /// パーティプラン計画：計画項目の達成数を足すように設定
    /// 一部オウム返しにより読み取れている場合に使用する
    /// countを指定しない場合は+1
    /// </summary>
    /// <param name="planTaskId">計画ID</param>
    /// <param name="count">キー-バリューペアの値</param>
    public void AddSubPlanTask(int planTaskId, int count)
    {
        if (!party_.PartyPlanInProgress) return;

        var planTask = G.FindPlanTaskById(planTaskId, true);
        // A count of 0 becomes 1; any other value, negative ones included, is added as given.
        Home.Instance.IncrementGameProgression(planTask.KeyCountDatabaseId, count != 0 ? count : 1);
        
        //Viewに最新の情報を通知
        noticeLatestPartyPlanInfo(planTaskId);
    }

    /// <summary>
    /// プレイヤー用パーティプラン情報をビューに通知する
    /// </summary>
    /// <param name="planTaskId">計画ID</param>
    /// <param name="gameProgressionId">GameProgression変更時に対応するId</param>
    private void noticeLatestPartyPlanInfo(int planTaskId = 0, string gameProgressionId = "")
    {
        //一応最新情報を取得しておく
        var party = Field.Instance.GetFigure(Figure.Id).Party;

        // Once the plan has finished, completion and the required list are no longer pushed, but
        // the bonus list below still is.
        if (!party.PartyPlanFinished)
        {
            //完了状況
            partyPlanCompleted_.Value = party.PartyPlanCompleted;
            
            //達成条件リスト更新通知
            if (planTaskId == 0 || 
                party.RequiredPartyPlanTasks.Any(v => v.PlanTaskId == planTaskId || v.PlanTask.KeyCountDatabaseId == gameProgressionId))
            {
                // With planTaskId 0 the list is always sent; otherwise it is sent only when one of
                // its tasks matches the id or the progression key.
                requiredPlanTaskListSubject_.OnNext(party.RequiredPartyPlanTasks);
            }
        }

        //達成条件(おまけ)リスト更新通知
        if (planTaskId == 0 ||
            party.BonusPartyPlanTasks.Any(v => v.PlanTaskId == planTaskId || v.PlanTask.KeyCountDatabaseId == gameProgressionId))
        {
            bonusPlanTaskListSubject_.OnNext(party.BonusPartyPlanTasks);
        }
    }

    public void CompleteByPlanTasks(List<int> planTaskIds)
    {
        // Sets each task's progression to its RequiredCount. Unlike SetPlanTask this does not
        // check that a plan is in progress, and each set publishes its own progression
        // notification.
        foreach (var planTaskId in planTaskIds)
        {
            var planTask = G.FindPlanTaskById(planTaskId, true);
            Home.Instance.SetGameProgression(planTask.KeyCountDatabaseId, planTask.RequiredCount);
        }
    }

    /// <summary>
    /// 最後のキャンプに戻れるかどうかのチェック
    /// 所持アイテムで判定
    /// </summary>
    public bool CanRetryLastCamp => Figure.Inventory.KeyItem.Debt.IsEmpty || Figure.Inventory.KeyItem.NonDebt;


    /// <summary>
    /// 最後のキャンプに戻る
    /// </summary>
    public void RetryLastCamp()
    {
        //行動済みの場合はリスポーンしない
        if (!Figure.IsActionRecoveryFrameOver) { return; }

        // Reached only once the figure's action recovery frame is over. A Faucet respawn point
        // also sets the RespawnAtFaucet progression to 1 before warping.
        var respawnPoint = Game.Field.Instance.RespawnPointInfo;
        if (respawnPoint.PointType == RespawnPointInfo.Types.PointType.Faucet)
        {
            Home.Instance.SetGameProgression("RespawnAtFaucet");
        }
        GameMaster.FigureAll.Warp(Figure.Id, respawnPoint.Position, false);

        //仲間を半歩ずらして並ばせる
        var index = 0;
        foreach (var member in Figure.PartyMembers)
        {
            var memberGoToPos = new QuabetroVector3();
            memberGoToPos.Set(respawnPoint.Position);
            // Each member is offset diagonally by half a unit per position on X and Z, e.g. the
            // first at -0.5 and the second at -1.0, keeping Y from the respawn point.
            memberGoToPos.X += (index + 1) * -0.5f;
            memberGoToPos.Z += (index + 1) * -0.5f;
            GameMaster.FigureAll.Warp(member.Id, memberGoToPos, false);
            index++;
        }
            
        // All party members are rested after the warps, then the camera is moved to the respawn
        // point.
        GameMaster.FigureAll.Rest(party_.MemberFigureIds);
        GameMaster.Camera.SetPosition(GameMaster.ReadField.RespawnPointInfo.Position);

        // 最後のキャンプに戻ったときのイベントを通知
        GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnRetryLastCamp);
        // The notice revived the player: the pad leaves the GameOver map.
        ChangeOperationModeByBattle();
    }
    
    /// <summary>
    /// Builds the repayment message only when the key item reports repayment required and
    /// repayable, showing the debt item count as the amount. The return value tells whether a
    /// message was built.
    /// </summary>
    public bool DebtRepaymentIfNeeded(out string text)
    {
        var itemTemplate = Field.Instance.Map.LostItemOnRetry;
        text = String.Empty;
        if (Figure.Inventory.KeyItem.RepaymentRequiredAndRepayable)
        {
            var debtRepaymentAmount = Figure.Inventory.KeyItem.Debt.Count;
            text = $"貸し付け分の支払いとして\n【{itemTemplate.Name} x {debtRepaymentAmount}】を徴収致します。";
        }
        return !string.IsNullOrEmpty(text);
    }

    /// <summary>
    /// Builds a collection message when the player holds enough of the map's retry item, or a loan
    /// message when debt is enabled. Otherwise it returns false with empty text.
    /// </summary>
    public bool PaymentForRetryIfNeeded(out string text)
    {
        var itemTemplate = Field.Instance.Map.LostItemOnRetry;
        var amount = Field.Instance.Map.LostItemAmountOnRetry;
        text = String.Empty;
        if (Figure.Inventory.ItemBox.HaveEnoughItem(itemTemplate.Id, amount))
        {
            text = $"死体回収および蘇生代として\n【{itemTemplate.Name} x {amount}】を徴収致します。";
        }
        else if (EnabledDebt)
        {
            text = $"死体回収および蘇生代が不足しているため\n【{itemTemplate.Name} x {amount}】 を貸付致します。";
        }
        return !string.IsNullOrEmpty(text);
    }
    /// <summary>
    /// 貸し付け分を返済する
    /// </summary>
    public void DebtRepayment()
    {
        // Repayment consumes the retry item and the debt item in equal numbers, each equal to the
        // current debt count, e.g. a debt of 3 removes 3 of each.
        BasicRule.MapConfig.Types.LostItemOnRetry lostItemOnRetry = G.MapConfig.DefaultLostItemOnRetry;
        var itemTemplateId = lostItemOnRetry.ItemTemplateId;
        if (Figure.Inventory.KeyItem.RepaymentRequiredAndRepayable)
        {
            var debtRepaymentAmount = Figure.Inventory.KeyItem.Debt.Count;
            GameMaster.Player.ConsumeItem(itemTemplateId, debtRepaymentAmount);
            GameMaster.Player.ConsumeItem(KeyItem.DEBT_ITEM_TEMPLATE_ID, debtRepaymentAmount);
        }
    }
    /// <summary>
    /// 所持アイテム確認→消費アイテム設定
    /// </summary>
    public void PaymentForRetry()
    {
        //所持アイテムで死体回収金額を借款充当。
        BasicRule.MapConfig.Types.LostItemOnRetry lostItemOnRetry = G.MapConfig.DefaultLostItemOnRetry;
        var itemTemplateId = lostItemOnRetry.ItemTemplateId;
        var amount = lostItemOnRetry.Amount;
        // Pays with held items when there are enough. Otherwise, with debt enabled, the same
        // amount of debt items is granted as a pickup; with debt disabled nothing happens.
        if (Figure.Inventory.ItemBox.HaveEnoughItem(itemTemplateId, amount))
        {
            //所持金消費
            ConsumeItem(itemTemplateId, amount);
        }
        else if (EnabledDebt)
        {
            // 借金扱いでアイテムを獲得する
            AddItem(KeyItem.DEBT_ITEM_TEMPLATE_ID, amount, AddItemResponse.Types.AcquisitionType.PickUp);
        }
    }


    // -----------------------------------------------------
    // レシピボックス
    // -----------------------------------------------------

    public bool CanCreateItemFromRecipe(List<int> costIngredients)
    {
        // 素材アイテムを全て所持しているか確認する
        foreach (var itemTemplateId in costIngredients)
        {
            // Every listed ingredient must pass HaveEnoughItem; an empty list returns true.
            if (!Figure.Inventory.ItemBox.HaveEnoughItem(itemTemplateId))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// プレイヤーのアイテム獲得
    /// </summary>
    public void AddItem(int itemTemplateId, int num, 
        AddItemResponse.Types.AcquisitionType acquisitionType = AddItemResponse.Types.AcquisitionType.Kill, bool sendResponse = true)
    {
        // The item is added through the player's registered view model before any response is
        // sent.
        getFigureViewModel().AddItem(itemTemplateId, num);

        if (sendResponse)
        {
            // FirstAcquisition is true when the player progression holds no GetItem_ key for this
            // template id; no response is sent when sendResponse is false.
            var firstAcquisition = !Home.Info.GameProgression.PlayerProgression.ContainsKey($"GetItem_{itemTemplateId}");
            send(new AddItemResponse()
                {ItemTemplateId = itemTemplateId, Num = num, FirstAcquisition = firstAcquisition, AcquisitionType=acquisitionType});
        }

    }

    /// <summary>
    /// アイテムの消費
    /// </summary>
    public void ConsumeItem(int itemTemplateId, int num = 0)
    {
        getFigureViewModel().ConsumeItem(itemTemplateId, num);
    }

    /// <summary>
    /// プレイヤーがアイテムを使用する
    /// </summary>
    public void UseItemAction(IReadOnlyItemData item)
    {
        getFigureViewModel().UseItem(item);
    }
    
    /// <summary>
    /// プレイヤーの装備変更
    /// </summary>
    public void ChangeEquipment(int itemId)
    {
        getFigureViewModel().ChangeEquipment(itemId);
    }

    /// <summary>
    /// プレイヤーのスキルスロットに装備
    /// </summary>
    public void EquipSkillSlot(int figureId, int itemId, int index = 0)
    {
        // A figureId of 0 targets the player; the slot-change notification is raised after the
        // view model has been updated.
        getFigureViewModel(figureId).EquipSkillSlot(itemId, index);

        changeSkillSlotSubject_.OnNext(Unit.Default);
    }

    /// <summary>
    /// プレイヤーのスキルスロット解除
    /// </summary>
    public void UnequipSkillSlot(int figureId, int index)
    {
        getFigureViewModel(figureId).UnequipSkillSlot(index);

        changeSkillSlotSubject_.OnNext(Unit.Default);
    }

    /// <summary>
    /// パーティメンバーのパッシブスキル発動
    /// </summary>
    public void UsePartyMembersPassive(int itemTemplateId)
    {
        foreach (var member in Figure.PartyMembers)
        {
            // Only members whose equipped passive skill has the given template id react; each
            // sends the behavior signal of its current skill tree node, aimed at the player's
            // position.
            if (member.Inventory.SkillSlot.PassiveSkill.TemplateId == itemTemplateId)
            {
                var skillTreeNode = member.GetCurrentSkillTreeNode(member.Inventory.SkillSlot.PassiveSkill);
                GameMaster.FigureAll.BehaviorSignal(member.Id, skillTreeNode.BehaviorSignalKey, Figure.Position);
            }
        }
    }
    
    /// <summary>
    /// 自分の周辺に特定キャラがいるか判定
    /// </summary>
    public bool IsFigureExistingInAround(int figureId)
    {
        return Figure.AroundFigureIds.Contains(figureId);
    }

    /// <summary>
    /// パーティプランの通知ログ
    /// </summary>
    private void logByPartyPlan(string value)
    {
        // Tags each entry with the current GameMaster frame so party-plan log lines can be
        // ordered.
        Logger.Log(value , $"[{GameMaster.Frame}] PartyPlan");
    }
}
