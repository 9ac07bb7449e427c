/*
 * Runs one figure's combat and field behavior. Input calls, responses from the board and skill
 * event lists become changes on the wrapped FigureModel, plus response messages that go out
 * through send and the matching getResponseObservable streams. Input methods reserve an action on
 * the model, then share one play pipeline: PreAction, an optional wait for the next action frame,
 * doAction, and finally the action skill's event list. execSkillEvent dispatches that list by
 * event type, and many handlers first wait StartF frames on the current action's cancellation
 * source. Most model changes sit between statusSkillEventIfNeeded and inactiveStatusByEvent, so
 * status-triggered events run before the change and expiring statuses reset after it, with a flag
 * that stops nesting. The constructor and init subscribe to board-wide streams filtered to this
 * figure. FixedUpdate polls for gauge edges, infight changes, death, revive and chance time.
 */
using System;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using RenriRia;
using Google.ProtocolBuffers;
using Game;
using Master;
using Command;
using Quabetro.Middleware;
using Quabetro.Scenario;
using static Quabetro.Middleware.GameMaster;
using EventCondType = Game.EventCondType;
using UnityEngine.Profiling;
using Option = Game.DamageOption;

/// <summary>
/// Wraps the FigureModel given to the constructor and keeps it as figure_. Everything the view sees
/// goes out through the observables below, either filtered out of the shared FigureAll streams or
/// sent locally by this instance.
/// </summary>
public class FigureViewModel : BaseViewModel, IFigureViewModel
{
    /// <summary>
    /// Read-only view of the wrapped model; callers can inspect state but must go through the
    /// methods below to change it.
    /// </summary>
    public IReadOnlyFigureModel Figure => figure_;    
    /// <summary>
    /// Shortcut to the board-wide hub; most board observables below are its streams narrowed to
    /// this figure by id.
    /// </summary>
    static FigureAll FigureAll => GameMaster.FigureAll;

    #region Property
    // 攻撃命令
    public IObservable<ActionSkillResponse> OnActionSkill 
        => getResponseObservable<ActionSkillResponse>();

    /// <summary>
    /// Fires when this figure's own skill lands on another figure: the filter matches the skill
    /// context's owner, not the figure that was hit; init routes it to doHitSkill.
    /// </summary>
    public IObservable<BeSkillHitResponse> OnBeSkillHit 
        => FigureAll.OnBeSkillHit.Where(res => res.SkillContext.IsSameOwnerFigureId(figure_.Id));
    
    /// <summary>
    /// Damage where this figure is the receiver (FigureId), as opposed to OnDamage, which matches
    /// the figure that dealt it (OwnerFigureId).
    /// </summary>
    public IObservable<DamageResponse> OnReceiveDamage
        => FigureAll.OnDamage.Where(res => figure_.IsSameFigureId(res.FigureId));

    /// <summary>
    /// Damage dealt by this figure to anyone; the same owner match is what hasDamage uses to feed
    /// doInflictDamage.
    /// </summary>
    public IObservable<DamageResponse> OnDamage 
        => FigureAll.OnDamage.Where(res => figure_.IsSameFigureId(res.OwnerFigureId));

    public IObservable<DebuffStackResponse> OnDebuffStack
        => getResponseObservable<DebuffStackResponse>();

    /// <summary>
    /// Derived from eventSubject_, so it fires whenever cancelActionSkill raises OnActionCancel
    /// with notification on.
    /// </summary>
    public IObservable<Unit> OnActionSkillCancel
        => eventSubject_.Where(t => t == EventCondType.OnActionCancel)
            .Select(_ => Unit.Default);

    /// <summary>
    /// Skip(1) drops the current value that a ReactiveProperty replays on subscribe, so subscribers
    /// only see later changes.
    /// </summary>
    public IObservable<int> OnChangePartyActionSlot
        => currentPartyActionSlot_.Skip(1);

    public IObservable<StartSkillEventResponse> OnStartSkillEvent
        => getResponseObservable<StartSkillEventResponse>();

    public IObservable<ActGimmickEventResponse> OnActGimmickEvent
        => getResponseObservable<ActGimmickEventResponse>();

    public IObservable<MoveSkillEventResponse> OnMoveSkillEvent
        => getResponseObservable<MoveSkillEventResponse>();

    public IObservable<RotateSkillEventResponse> OnRotateSkillEvent
        => getResponseObservable<RotateSkillEventResponse>();

    public IObservable<HitbackEventResponse> OnHitbackEvent
        => getResponseObservable<HitbackEventResponse>();

    public IObservable<EffectEventResponse> OnEffectEvent
        => getResponseObservable<EffectEventResponse>();

    public IObservable<CollaboStartEventResponse> OnCollaboEvent
        => getResponseObservable<CollaboStartEventResponse>();

    public IObservable<SetActiveModelEventResponse> OnSetActiveModelEvent
        => getResponseObservable<SetActiveModelEventResponse>();

    public IObservable<SetActiveHitBoxEventResponse> OnSetActiveHitBoxEvent
        => getResponseObservable<SetActiveHitBoxEventResponse>();

    public IObservable<SetActiveHurtBoxEventResponse> OnSetActiveHurtBoxEvent
        => getResponseObservable<SetActiveHurtBoxEventResponse>();

    public IObservable<ChangeIdleEventResponse> OnSetAnimLayerEvent
        => getResponseObservable<ChangeIdleEventResponse>();

    public IObservable<StopAnimEventResponse> OnStopAnimEvent
        => getResponseObservable<StopAnimEventResponse>();

    public IObservable<MaterialSettingEventResponse> OnMaterialSettingEvent
        => getResponseObservable<MaterialSettingEventResponse>();

    public IObservable<RangeSkillEventResponse> OnRangeSkillEvent
        => getResponseObservable<RangeSkillEventResponse>();

    public IObservable<RemoveRangeSkillEventResponse> OnRemoveRangeSkillEvent
        => getResponseObservable<RemoveRangeSkillEventResponse>();

    public IObservable<HealEventResponse> OnHealEvent
        => getResponseObservable<HealEventResponse>();

    public IObservable<CooldownResponse> OnUpdateCooldown
        => getResponseObservable<CooldownResponse>();

    /// <summary>
    /// Emits the item's instance id from UseItem, before the action is reserved, so it fires even
    /// when the reservation is refused.
    /// </summary>
    public IObservable<int> OnUseItem => onUseItemSubject_;

    #region IFigureViewModel members
    /// <summary>
    /// Builds an interaction context for a non-figure target (gimmick or map link) and lets the
    /// model decide whether it replaces the current one. Only an accepted context pushes fresh
    /// display text through noticeUpdateInteraction; the model's verdict is returned unchanged.
    /// </summary>
    public bool UpdateInteraction(string key, int mapId, string text, float distance)
    {
        var context = new InteractionContext
        {
            InteractionKey = key,
            MapId = mapId,
            Text = text,
            Distance = distance,
        };

        var result = figure_.UpdateInteraction(context);
        if (result)
        {
            noticeUpdateInteraction();
        }

        return result;
    }

    /// <summary>
    /// Interaction aimed at another figure: the key comes from the target, asked with this figure's
    /// id, so the target picks the key. This lookup needs figureId to exist on the field.
    /// </summary>
    public bool UpdateInteraction(int figureId, float distance)
    {
        var target = Game.Field.Instance.GetFigure(figureId);
        var context = new InteractionContext
        {
            InteractionKey = target.GetInteractionKey(figure_.Id),
            FigureId = figureId,
            Distance = distance,
        };

        var result = figure_.UpdateInteraction(context);
        if (result)
        {
            // On acceptance the player-level reactive value records which figure is the current
            // interaction target; ClearInteraction resets it to 0.
            GameMaster.Player.OnInteractionTargetFigure.Value = figureId;
            noticeUpdateInteraction();
        }        
        return result;
    }

    /// <summary>
    /// Does nothing when no interaction is held, so repeated clears neither touch the player's
    /// target nor emit an empty text.
    /// </summary>
    public void ClearInteraction()
    {
        if (figure_.FoundInteraction)
        {
            GameMaster.Player.OnInteractionTargetFigure.Value = 0;
            figure_.ClearInteractionContext();
            // Notifies after the clear, so noticeUpdateInteraction reads the cleared context and
            // emits an empty string if the model no longer reports FoundInteraction.
            noticeUpdateInteraction();
        }
    }

    /// <summary>
    /// Resolves the prompt text. The info's DisplayName is the default, a non-empty context Text
    /// overrides it, and when MapId &gt; 0 the literal "{MapName}" placeholder is replaced by that
    /// map's name. For example, Text "Go to {MapName}" with MapId 5 becomes the text with map 5's
    /// name inserted. Without an interaction an empty string is emitted instead.
    /// </summary>
    void noticeUpdateInteraction()
    {
        if (figure_.FoundInteraction)
        {
            var text = figure_.InteractionContext.Info.DisplayName;
            if (!string.IsNullOrEmpty(figure_.InteractionContext.Text))
            {
                text = figure_.InteractionContext.Text;
            }
            if (figure_.InteractionContext.MapId > 0)
            {
                var map = G.FindMapTemplateById(figure_.InteractionContext.MapId, true);
                text = text.Replace("{MapName}", map.Name);
            }                
            updateInteractionSubject_.OnNext(text);
        }
        else updateInteractionSubject_.OnNext(string.Empty);
    }

    /// <summary>
    /// Resolves the instance by its id in the item box and hands it to the overload that consumes
    /// and drops it.
    /// </summary>
    public void DropItemFromInventory(int itemId, int count = 1)
    {
        var item = figure_.Inventory.ItemBox.GetItemById(itemId);        
        DropItemFromInventory(item, count);
    }
    #endregion

    /// <summary>
    /// Both indexes are 1-based and 0 means "not given". index selects from CurrentByRange,
    /// fixedIndex selects a fixed slot, and with neither the current slot is used; index wins when
    /// both are set. For example, index 2 reads CurrentByRange[1]. The item's UseConsumeCount is
    /// consumed first, and UseItem runs only when the tuple's second element reports success.
    /// </summary>
    void useItemSlot(int index = 0, int fixedIndex = 0)
    {
        var item = figure_.Inventory.ItemSlot.Current;
        if (index > 0)
        {
            item = figure_.Inventory.ItemSlot.CurrentByRange[index - 1];
        }
        else if (fixedIndex > 0)
        {
            item = figure_.Inventory.ItemSlot[fixedIndex - 1];
        }
        var result = figure_.Inventory.ItemBox.ConsumeItem(item.TemplateId, item.Template.UseConsumeCount);
        var isSuccess = result.Item2;
        if (isSuccess)
        {
            UseItem(item);
        }
    }

    /// <summary>
    /// Announces the use, then looks up the template's on-use action skill and plays it only if the
    /// model accepts it as a sequence reservation.
    /// </summary>
    public void UseItem(IReadOnlyItemData item)
    {
        onUseItemSubject_.OnNext(item.Id);
        var actionSkill = G.FindActionSkillById(item.Template.ActionSkillIdOnUse, true);
        if (figure_.SequenceActionReserve(actionSkill))
        {
            playAction();
        }
    }

    public void NextItemSlot()
    {
        figure_.Inventory.ItemSlot.Next();
    }
    public void PrevItemSlot()
    {
        figure_.Inventory.ItemSlot.Prev();
    }

    /// <summary>
    /// index 0 uses the current skill slot; otherwise index - 1 picks the slot, e.g. 1 is the first
    /// slot. An empty slot is ignored. The action skill comes from the figure's current skill tree
    /// node for the equipped item, so upgrades to the tree change what the slot plays.
    /// </summary>
    public void UseSkillSlot(int index)
    {
        var slot = figure_.Inventory.SkillSlot.Current;
        if (index > 0)
        {
            slot = figure_.Inventory.SkillSlot.Get(index - 1);
        }

        if (!slot.Equipped)
        {
            // No operation
            return;
        }
        
        var skillTreeNode = figure_.GetCurrentSkillTreeNode(slot.Item);

        if (figure_.SequenceActionReserve(skillTreeNode.ActionSkill))
        {
            playAction();
        }
    }

    public void NextSkillSlot()
    {
        figure_.Inventory.SkillSlot.Next();
    }
    public void PrevSkillSlot()
    {
        figure_.Inventory.SkillSlot.Prev();
    }

    /// <summary>
    /// Fires a party member's equipped active skill. partyIndex is 0-based into PartyMembers, so 0
    /// is the first member, and out-of-range or dead members are ignored. The item must sit in the
    /// slot type derived from itemType and report CanUse. The action and its context run on this
    /// figure (figure_), not on the member; the member only supplies the skill.
    /// </summary>
    public void UseActionSlotByParty(int partyIndex, ItemType itemType, bool direct = false)
    {
        if (figure_.PartyMembers.Count() <= partyIndex) return;

        var character = figure_.PartyMembers.ElementAt(partyIndex);

        if (character.IsDeath) return; // No operation after death

        var slotType = SkillSlotData.ItemTypeToSlotType(itemType);

        // TryGetEquipItem fails when nothing is equipped in that slot type, which ends the call
        // silently.
        var result = character.Inventory.SkillSlot.TryGetEquipItem(slotType, out IReadOnlyItemData item);

        if (!result)
        {
            //実行権無し
            return;
        }

        if (!item.CanUse)
        {
            // 実行失敗
            return;
        }

        var skillTreeNode = character.GetCurrentSkillTreeNode(item);
        var actionSkill = skillTreeNode.ActionSkill;

        if (direct)
        {
            // The direct path skips reservation entirely and refuses to fire while the member's
            // common-skill cooldown is running, playing the UI error sound instead and returning
            // before the broadcast below.
            if (!character.CooldownSlot.IsEmptyCommonSkill) // MP消費クールタイムがある状態
            {
                MonoSingleton<AudioSystem>.Instance.PlayGameUI( "091_Error");
                return;
            }
            // A fresh skill context owned by this figure lets the play events and any later hits
            // trace back to it.
            var sctx = Game.Field.Instance.CreateSkillContext(actionSkill.Id,figure_.Id);
            var opt = new SkillEventOption()
            {
                SkillForward = figure_.Forward,
                SkillPosition = figure_.Position,
                SkillContextId = sctx.Id,
            };
            execActionSkillEvent(actionSkill, SkillEventCodeType.PlaySkillEventCode, opt);
        }
        else
        {
            // The second argument false is passed instead of the one-argument overload the other
            // sequence reservations use; a refused reservation returns before the broadcast.
            if (!figure_.SequenceActionReserve(actionSkill, false)) return;
            playAction();
        }
        
        // Reached only when one of the two paths actually started the skill; the board's resulting
        // UseActiveSkillResponse is what onReceiveUseActiveSkill handles on the figure it names as
        // target.
        FigureAll.UseActiveSkillResponse(figure_.Id,character.Id, slotType);
    }

    /// <summary>
    /// 武器アクション
    /// </summary>
    public void ActionByWeapon(string actionType, ActionInputType inputType, int index)
    {
        // Weapon input is ignored while a performance plays. The combat action is looked up by
        // actionType and input type, and when index > 0 the combo key "actionType+index" replaces
        // it. For example, "Attack" with index 2 looks up "Attack+2" and the plain lookup is
        // discarded.
        if (figure_.IsInPerformance)
        {
            return;
        }

        logByActionVm($"WeaponAction Execute. ActionType: {actionType}, index: {index}");
        var result = figure_.GetCombatAction(actionType, inputType);
        if (index > 0)
        {
            result = figure_.GetCombatAction($"{actionType}+{index}", inputType);    
        }

        // An invalid result means no node for this input. Skills with the ImmediateAction
        // attribute take the immediate standard reservation; the rest take a standard one. Both
        // pass the node's ActionKey, which later keys the cooldown.
        if (result.IsValid)
        {
            bool exec;
            if (result.ActionSkill.ContainsSkillAttribute(SkillAttributeType.ImmediateAction))
            {
                exec = figure_.ImmediateStandardActionReserve(result.ActionSkill, result.Node.ActionKey);
            }
            else
            {
                exec = figure_.ActionReserve(result.ActionSkill, ActionReserveType.Standard, result.Node.ActionKey);
            }

            if (exec)
            {
                // Fire-and-forget: the cooldown is applied after the play pipeline finishes
                // waiting, not here.
                doActionByWeapon(result).Forget();
            }
        }
    }

    /// <summary>
    /// Sets the node's cooldown only when doPlayAction succeeded, so an action that PreAction
    /// rejected or whose wait was cancelled leaves no cooldown behind.
    /// </summary>
    async UniTaskVoid doActionByWeapon(CombatActionResult result)
    {
        var success = await doPlayAction();

        if (!success) return;
        
        setCooldown(result.Node.Context.CooldownFrame, result.Node.ActionKey);

        logByActionVm("Action. ActionSkillId: " + result.ActionSkill.Id);
    }

    /// <summary>
    /// The static InvalidCooldown switch or a zero frame count skips cooldown entirely. A positive
    /// static FixedCooldownFrame replaces the action's own frames for every figure: cooldownFrame
    /// 60 with FixedCooldownFrame 10 sets 10. The slot returns the frame actually set, which is
    /// what the view receives.
    /// </summary>
    void setCooldown(int cooldownFrame, string actionKey)
    {
        if (InvalidCooldown || cooldownFrame == 0)
        {
            return;
        }

        if (FixedCooldownFrame > 0)
        {
            cooldownFrame = FixedCooldownFrame > 0 ? FixedCooldownFrame : 0;
        }

        var activeFrame = figure_.CooldownSlot.Set(actionKey, cooldownFrame);

        send(new CooldownResponse()
        {
            ActionKey = actionKey,
            ActiveFrame = activeFrame,
        });
    }

    /// <summary>
    /// アクションスキル実行
    /// </summary>
    public void Action(string actionSkillId, bool force = false)
    {
        // Ignored during a performance. Without force the model must report CanAction and a
        // standard reservation is used. With force CanAction is bypassed and the immediate
        // standard reservation is used. Both pass an empty action key, so no weapon cooldown key
        // is involved.
        if (figure_.IsInPerformance) return;

        logByActionVm($"ActionSkill Execute. ActionSkillId: {actionSkillId}, ForceAction: {force}");
        
        if (figure_.CanAction || force)
        {
            var actionSkillTemplate = G.FindActionSkillById(actionSkillId, true);
            
            bool exec;
            if(force)
            {
                exec = figure_.ImmediateStandardActionReserve(actionSkillTemplate, "");
            }
            else
            {
                exec = figure_.ActionReserve(actionSkillTemplate, ActionReserveType.Standard, "");
            }

            if (exec)
            {
                playAction();
            }
        }
    }

    /// <summary>
    /// Returns true only when the model has a reaction under this key and accepts reserving it;
    /// GuardBreak handling in execEventHitback relies on that result to skip the normal hitback
    /// response.
    /// </summary>
    bool reactionReserveAndPlayIfNeeded(string reactionKey)
    {
        FigureReaction reaction; 
        var exist = figure_.TryGetReaction(reactionKey, out reaction);

        if(exist && figure_.ActionReserve(reaction))
        {
            playAction();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the pipeline without awaiting it; the success flag is dropped, which is why
    /// doActionByWeapon calls doPlayAction directly when it needs it.
    /// </summary>
    void playAction() => doPlayAction().Forget();

    /// <summary>
    /// Returns false when PreAction rejects the plan, which also drops the planned context, or when
    /// the wait is cancelled.
    /// </summary>
    async UniTask<bool> doPlayAction()
    {
        // NextActionContext is read again after PreAction, and the second read is the one that
        // waits and runs. Any replacement of the next context during PreAction is therefore
        // honored, while the first read is only used for the log and the PreAction check.
        var plannedActionContext = figure_.NextActionContext;
        logByAction("Play Action. ActionSkill: " + plannedActionContext.ActionSkillId);

        var execute = figure_.PreAction(plannedActionContext);
        if (!execute)
        {
            figure_.ClearNextActionContext();
            return false;
        }
        
        var nextActionContext = figure_.NextActionContext;
        var executeAction = await waitForAction(nextActionContext);
        if(!executeAction) return false;
        doAction(nextActionContext);
        return true;
    }

    /// <summary>
    /// Cancelling nextActionCts_ first aborts any earlier action still waiting here; that waiter
    /// clears the next context and returns false. Immediate actions, or a figure already past its
    /// next-action frame, skip the wait.
    /// </summary>
    async UniTask<bool> waitForAction(ActionContext actionContext)
    {
        var actionSkillId = actionContext.ActionSkillId;
        logByAction("Wait Action. ActionSkill: " + actionSkillId);

        nextActionCts_.Cancel();        
        if (!actionContext.Option.UseImmediateAction && !figure_.IsNextActionFrameOver)
        {
            logByAction("DoAction Wait. ActionSkill: " + actionSkillId);

            nextActionCts_ = new CancellationTokenSource();
            // Linking with actionCts_ means cancelActionCts (for example from a hitback or skill
            // cancel) also aborts this wait, not only a newer waitForAction call.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(nextActionCts_.Token, actionCts_.Token);
            // Polls on FixedUpdate until the context turns immediate or the next-action frame
            // passes; SuppressCancellationThrow turns cancellation into a true flag instead of an
            // exception.
            var cancel = await UniTask.WaitUntil(() => actionContext.Option.UseImmediateAction || figure_.IsNextActionFrameOver, PlayerLoopTiming.FixedUpdate, cts.Token).SuppressCancellationThrow();
            if (cancel)
            {
                figure_.ClearNextActionContext();
                return false;
            }
        }

        // パフォーマンス中であれば再生を開始したタイミングまで待機する。
        if (figure_.IsInPerformance)
        {
            // Waiting out the performance uses only the dispose token, so action cancels do not
            // stop this part of the wait.
            await UniTask.WaitWhile(() => figure_.IsInPerformance, PlayerLoopTiming.FixedUpdate, viewModelDisposeCts_.Token);
        }

        return true;
    }

    /// <summary>
    /// Runs a reserved action. The status events are raised around the model's Action call, then a
    /// skill context owned by this figure is created and the skill's PlaySkillEventCode list runs
    /// with the figure's current forward and position. The ActionSkillResponse is sent only if no
    /// other action took over while those events ran and no collabo partner session is active.
    /// </summary>
    void doAction(ActionContext actionContext)
    {
        var actionSkillId = actionContext.ActionSkillId;
        var actionSkillTemplate = actionContext.ActionSkill;
        // Cancelling before the events run drops the previous action's pending delayed events. The
        // events started below pick up the fresh token that cancelActionCts installs.
        cancelActionCts("doAction from " + actionSkillId);
        logByAction("Do Action. ActionSkill: " + actionSkillId);

        statusSkillEventIfNeeded(EventCondType.OnAction);
        figure_.Action(actionContext);
        inactiveStatusByEvent(EventCondType.OnAction);
        
        var sctx = Game.Field.Instance.CreateSkillContext(actionSkillId, figure_.Id);

        var opt = new SkillEventOption()
        {
            SkillForward = figure_.Forward,
            SkillPosition = figure_.Position,
            SkillContextId = sctx.Id,
        };
        execActionSkillEvent(actionSkillTemplate, SkillEventCodeType.PlaySkillEventCode, opt);

        var currentAction = figure_.GetCurrentActionContext();
        // An event in the list may reserve and start another action; when the current context is
        // valid and differs from this one, this action is treated as interrupted and the view is
        // not told to play it.
        if (currentAction.IsValid && !actionContext.IsSame(currentAction))
        {
            logByAction("Interrupt Action. ActionSkill: " + actionSkillId);
            return;
        }

        logByAction("Send Action. ActionSkill: " + actionSkillId);
        // While this figure is a partner in an active collabo session, the ActionSkillResponse is
        // withheld.
        var isCollaboServer = Game.Field.Instance.IsCollaboSessionActiveByPartner(figure_.Id);
        if (!isCollaboServer)
        {
            send(new ActionSkillResponse()
            {
                SkillContextId = sctx.Id
            });
        }
    }

    void logByAction(string value)
    {
        log(value, "Action");
    }

    /// <summary>
    /// [For Operations]
    /// </summary>
    public int CreateSkillContext(string actionSkillId)
    {
        // Creates a context owned by this figure for an outside caller and returns only its id,
        // which can later be resolved through the field.
        var sctx = Game.Field.Instance.CreateSkillContext(actionSkillId, figure_.Id);
        return sctx.Id;
    }

    /// <summary>
    /// Cancel then replace: every DelayFrame still awaiting the old token stops with a
    /// cancellation, and events started afterwards capture the new source. Dispose cancels the
    /// current one too.
    /// </summary>
    void cancelActionCts(string reason)
    {
        logByActionVm("Cancel actionCts_ by " + reason);
        actionCts_.Cancel();
        actionCts_ = new CancellationTokenSource();
    }

    /// <summary>
    /// スキルにヒットしたときの処理
    /// 参照用のデータを作る目的または、被ターゲットの発生遷移を行う目的
    /// </summary>
    void doHitSkill(BeSkillHitResponse res)
    {
        // Handles this figure's skill landing on someone, via OnBeSkillHit. A parrying opponent
        // turns the hit into this figure's OnReceiveParry reaction and returns before any hit
        // status events or on-hit play events, unless this figure is Immovable or the skill has
        // AttackParryInvalid. Otherwise hit status events run, the model records the hit, and the
        // skill's OnHitPlaySkillEventCode list runs from this figure's own position.
        var context = Game.Field.Instance.GetSkillContext(res.SkillContextId);
        log($"On Hit Skill !! ActionSkillId: {context.ActionSkill.Id}, EntryId: {context.Id}, Opponent:{res.FigureId}", "HitSkill");

        // Without a valid opponent id the parry and execution checks are skipped, but the hit
        // events below still run.
        if (res.ValidFigureId)
        {
            var opponent = Game.Field.Instance.GetFigure(res.FigureId);

            var invalid = context.ActionSkill.ContainsSkillAttribute(SkillAttributeType.AttackParryInvalid);
            if(opponent.Status.HasStatusEffectActive(StatusAttributeType.AttackParry) && !(figure_.Immovable || invalid))
            {
                reactionReserveAndPlayIfNeeded("OnReceiveParry");
                return;
            }

            // 死亡状態で処刑属性があるなら処刑のイベントムービーの再生を試みる
            var containsExecution = context.ActionSkill.ContainsSkillAttribute(SkillAttributeType.ExecutionIfNeeded);
            if (containsExecution)
            {
                // The execution short event needs all three: the opponent uses chance mode, is
                // dead, and its health gauge did not just empty in this frame. The asset comes
                // from the opponent's avatar settings, with this figure as owner and the opponent
                // as partner.
                if (opponent.UseChance && opponent.IsDeath && !opponent.HealthGauge.IsEmptyByCurrentFrame)
                {
                    var shortEventKey = opponent.Template.Avatar.ExecutionShortEvent;
                    var shortEvent = G.FindShortEventInfoByShortEventKey(shortEventKey, true);

                    sendCommandShortEvent(new ShortEventStartCommand
                    {
                        Key = shortEventKey,
                        AssetName = shortEvent.AssetName,
                        OwnerFigureId = figure_.Id,
                        PartnerFigureId = opponent.Id,
                    });
                }
            }
        }

        statusSkillEventIfNeeded(EventCondType.OnHitSkill);
        figure_.HitSkill(res.FigureId);
        inactiveStatusByEvent(EventCondType.OnHitSkill);

        execActionSkillEvent(context.ActionSkill, SkillEventCodeType.OnHitPlaySkillEventCode,
            new SkillEventOption
            {
                SkillContextId = res.SkillContextId,
                SkillForward = figure_.Forward,
                SkillPosition = figure_.Position,
            }
        );
    }

    /// <summary>
    /// Runs for damage this figure dealt; init filters FigureAll.OnDamage by owner id. The model
    /// receives the amount together with a flag for rate-based damage, which execEventDamageByRate
    /// marks on its response, between OnInflictDamage status events.
    /// </summary>
    void doInflictDamage(DamageResponse res)
    {
        statusSkillEventIfNeeded(EventCondType.OnInflictDamage);
        
        var isRateDamage = res.DamageType == DamageResponse.Types.DamageType.RateDamage; 
        figure_.Damaged(res.Damage, isRateDamage);
        
        inactiveStatusByEvent(EventCondType.OnInflictDamage);
    }

    void doCanMoving(bool flag)
    {
        statusSkillEventIfNeeded(EventCondType.OnIdling);
        inactiveStatusByEvent(EventCondType.OnIdling);
    }

    /// <summary>
    /// Resolves one of the action skill's event lists by code type (play, on-hit play, on-hit) and
    /// runs it with the given option.
    /// </summary>
    void execActionSkillEvent(ActionSkillTemplate actionSkill, SkillEventCodeType skillEventCodeType, SkillEventOption opt)
    {
        log($"ExecSkillEvent Info. [{skillEventCodeType}] ActionSkill: {actionSkill.Id}, SkillContextId: {opt.SkillContextId}", "ActionSkillEvent");
        execSkillEvents( actionSkill.GetSkillEvents(skillEventCodeType), opt);
    }

    /// <summary>
    /// Every condition type raised through statusSkillEventIfNeeded with notification on;
    /// OnActionSkillCancel is a filtered view of this stream.
    /// </summary>
    public IObservable<EventCondType> OnEvent => eventSubject_;
    #endregion

    #region 状態変化を要因とする発動型効果

    /// <summary>
    /// 引数の状態変化を終了させ、終了時イベントを発動する。
    /// その後、特定の状態変化から派生する状態変化のイベントを発動する。
    /// どちらの処理の間にも派生イベントは発動しない。
    /// 派生した状態変化の終了条件であるタイプが引数と同じだったとしても、派生直後にはこのメソッドは呼ばれないので問題はない。
    /// また、派生した状態変化の終了イベントは通常どおり呼ばれる。
    /// </summary>
    void statusSkillEventIfNeeded(EventCondType type, bool useNotice = true)
    {
        // With useNotice false the broadcast is skipped but the status events still run; the
        // per-frame and status-change callers use this to avoid flooding OnEvent.
        if (useNotice)
        {
            eventSubject_.OnNext(type);
        }
        
        // Re-entrancy guard. A status skill event that itself damages, heals or sets a status
        // calls back in here; that nested call only notifies and does not run status events,
        // reactions or the after-event update, and inactiveStatusByEvent returns early for it as
        // well.
        if (eventProcessing_) return;

        eventProcessing_ = true;
        List<SkillEventCode> skillEvents;
        if (figure_.Status.TryGetStatusEventCode(type, out skillEvents))
        {
            execSkillEvents(skillEvents, new SkillEventOption
            {
                SkillForward = figure_.Forward,
                SkillPosition = figure_.Position
            });
        }

        // A status may carry a reaction for this condition; it is reserved and played after the
        // status events.
        if (figure_.StatusReactionReserveIfNeeded(type))
        {
            playAction();
        }
        eventProcessing_ = false;

        // Runs only for the outermost call, after the guard is released.
        figure_.Status.UpdateStatusForAfterEvent(type);
    }

    /// <summary>
    /// 引数の状態変化を終了させる。(終了時イベントも発動する。)
    /// 再計算フラグが立っている状態変化も強制的に再計算する。
    /// </summary>
    void inactiveStatusByEvent(EventCondType type)
    {
        // Skipped for nested calls like the guarded part above. Otherwise statuses that end on
        // this condition are reset, and OnInactiveStatus events fire, with notification, for
        // whatever just ended.
        if (eventProcessing_) return;

        figure_.Status.ResetStatus(type);
        statusSkillEventIfNeeded(EventCondType.OnInactiveStatus);
    }

    #endregion

    #region Skill Event
    /// <summary>
    /// SkillEventOption is a struct, so filling missing hit and hurt positions with zero changes
    /// only this call's copy. Each event then receives a copy with non-null positions. The start
    /// response is sent once per list, even for an empty one. Events start in list order, but async
    /// handlers continue later, so their effects can land out of list order.
    /// </summary>
    void execSkillEvents(List<SkillEventCode> skillEvents, SkillEventOption opt)
    {
        if (opt.HitPosition == null) opt.HitPosition = QuabetroVector3.Zero;
        if (opt.HurtPosition == null) opt.HurtPosition = QuabetroVector3.Zero;

        // アクションスキルイベントの開始を送る
        send(new StartSkillEventResponse());

        // 各イベントを実行する
        foreach (var skillEvent in skillEvents)
        {
            Profiler.BeginSample($"Event:{skillEvent.Type}");
            execSkillEvent(skillEvent, opt);
            Profiler.EndSample();
        }
    }

    /// <summary>
    /// Dispatches one event by type; types with no case are ignored. Handlers that return a task
    /// are started with Forget and continue after their StartF delay. Most of those delays use
    /// actionCts_ and are dropped when the action is cancelled or replaced, while the camera shake,
    /// material, emoticon, drop, leave and remove-range handlers ignore it.
    /// </summary>
    void execSkillEvent(SkillEventCode skillEvent, SkillEventOption opt)
    {
        switch (skillEvent.Type)
        {
            // デバッグ用のログを出力するイベント
            case SkillEventType.Log:
                // A missing Key logs as an empty string.
                log(skillEvent.Key ?? "", "SkillEvent:Log");
                break;

            // ダメージイベント
            case SkillEventType.Damage:
                execEventDamage(skillEvent, opt).Forget();
                break;

            case SkillEventType.DamageByRate:
                execEventDamageByRate(skillEvent, opt).Forget();
                break;
            
            case SkillEventType.DamageByPartyPlan:
                execEventDamageByPartyPlan(skillEvent, opt);
                break;

            case SkillEventType.DamageByParts:
                execEventDamageByParts(skillEvent, opt);
                break;
            
            case SkillEventType.DebuffDamage:
                execEventDebuffDamage(skillEvent, opt);
                break;

            case SkillEventType.Heal:
                execEventHeal(skillEvent, opt).Forget();
                break;

            case SkillEventType.AddLife:
                execEventAddLife(skillEvent, opt);
                break;

            case SkillEventType.SubLife:
                execEventSubLife(skillEvent, opt);
                break;

            case SkillEventType.SetHate:
                execEventSetHate(skillEvent, opt);
                break;

            case SkillEventType.AddHate:
                execEventAddHate(skillEvent, opt);
                break;

            case SkillEventType.SubHate:
                execEventSubHate(skillEvent, opt);
                break;
                
            // 移動イベント
            case SkillEventType.Move:
                execEventMove(skillEvent, opt).Forget();
                break;

            case SkillEventType.Rotate:
                execEventRotate(skillEvent, opt).Forget();
                break;

            case SkillEventType.Hitback:
                execEventHitback(skillEvent, opt);
                break;

            // 状態変化イベント
            case SkillEventType.SetStatus:
                execEventSetStatus(skillEvent);
                break;

            case SkillEventType.ResetStatus:
                execEventResetStatus(skillEvent).Forget();
                break;
            
            case SkillEventType.AddStatus:
                execEventAddStatus(skillEvent);
                break;
            
            case SkillEventType.SubStatus:
                execEventSubStatus(skillEvent);
                break;
            
            case SkillEventType.AdvanceStatus:
                execEventAdvanceStatus(skillEvent);
                break;

            case SkillEventType.Reaction:
                // Reaction events use Key as the reaction key; an unknown key does nothing.
                reactionReserveAndPlayIfNeeded(skillEvent.Key);
                break;

            case SkillEventType.Interaction:
                execEventInteraction(skillEvent, opt);
                break;

            case SkillEventType.UseItemSlot:
                execEventUseItemSlot(skillEvent, opt);
                break;

            case SkillEventType.UseActionSlot:
                execEventUseActionSlot(skillEvent, opt);
                break;

            case SkillEventType.ActGimmick:
                execEventActGimmick(skillEvent, opt);
                break;

            // アクションスキルイベント
            case SkillEventType.PlayAction:
                execEventPlayAction(skillEvent, opt);
                break;

            case SkillEventType.PlayActionByScope:
                execEventPlayActionByScope(skillEvent, opt);
                break;

            case SkillEventType.ActionReserve:
                execEventActionReserve(skillEvent, opt);
                break;

            case SkillEventType.SeqActionReserve:
                execEventSeqActionReserve(skillEvent, opt);
                break;
                
            case SkillEventType.ExtraHit:
                execEventExtraHit(skillEvent, opt);
                break;

            case SkillEventType.RangeSkill:
                execEventRangeSkill(skillEvent, opt).Forget();
                break;

            case SkillEventType.RoomSkill:
                execEventRoomSkill(skillEvent, opt).Forget();
                break;

            case SkillEventType.RemoveRangeSkill:
                execEventRemoveRangeSkill(skillEvent, opt).Forget();
                break;

            case SkillEventType.UpdateEventSkill:
                execEventUpdateEventSkill(skillEvent, opt);
                break;

            case SkillEventType.DirectAttack:
                execEventDirectAttack(skillEvent, opt);
                break;

            case SkillEventType.Effect:
                execEventEffect(skillEvent, opt);
                break;

            case SkillEventType.RemoveEffect:
                execEventRemoveEffect(skillEvent, opt);
                break;

            case SkillEventType.SkillCancel:
                execEventSkillCancel(skillEvent, opt);
                break;

            case SkillEventType.HitbackCancel:
                cancelHitback();
                break;

            // その他イベント
            case SkillEventType.CameraShake:
                execEventCameraShake(skillEvent, opt).Forget();
                break;

            case SkillEventType.CameraFocus:
                execEventCameraFocus(skillEvent, opt);
                break;

            case SkillEventType.TimeSpeed:
                GameMaster.Instance.SetWorldTimeSpeed(skillEvent.Pow, skillEvent.ActiveF, skillEvent.StartF);
                break;

            case SkillEventType.Summon:
                execEventSummon(skillEvent, opt).Forget();
                break;

            case SkillEventType.PlaySe:
                // StartF is handed to the view as DelayFrame instead of being awaited here, so the
                // sound is not cancelled with the action.
                var playSe = new PlaySoundResponse()
                {
                    PlayType = PlaySoundResponse.Types.PlayType.Se,
                    SoundName = skillEvent.Key,
                    DelayFrame = skillEvent.StartF,
                };
                send(playSe);
                break;

            case SkillEventType.PlayVoice:
                // Voice playback also carries the figure's avatar key so the view can pick the
                // voice set.
                var playVoice = new PlaySoundResponse()
                {
                    PlayType = PlaySoundResponse.Types.PlayType.Voice,
                    SoundName = skillEvent.Key,
                    DelayFrame = skillEvent.StartF,
                    AvatarKey = figure_.Template.Avatar.AvatarKey,
                };
                send(playVoice);
                break;

            case SkillEventType.PlayBgm:
                GameMaster.Instance.PlayBgm(skillEvent.Key, skillEvent.StartF);
                break;

            case SkillEventType.ShortEvent:
                execEventShortEvent(skillEvent, opt);
                break;

            case SkillEventType.Cutin:
                execEventCutin(skillEvent, opt).Forget();
                break;

            // AI制御イベント
            case SkillEventType.Taunt:
                execEventTaunt(skillEvent, opt);
                break;

            case SkillEventType.UpdateTargetWithRandom:
                execEventUpdateTargetWithRandom(skillEvent, opt);
                break;
            
            case SkillEventType.SyncTarget:
                execEventSyncTarget(skillEvent, opt);
                break;

            case SkillEventType.AddSearched:
                execEventAddSearched(skillEvent, opt);
                break;

            case SkillEventType.VanishFromSearch:
                execEventVanishFromSearch(skillEvent, opt);
                break;

            case SkillEventType.ChangePlan:
                execEventChangePlan(skillEvent.Key);
                break;
            
            case SkillEventType.FullExGauge:
                // Point gauges are addressed by gauge type plus Key; Add and Sub default the
                // amount to 1.
                figure_.GetPointGauge(skillEvent.GaugeType, skillEvent.Key).FullValue();
                break;

            case SkillEventType.ResetExGauge:
                figure_.GetPointGauge(skillEvent.GaugeType, skillEvent.Key).EmptyValue();
                break;

            case SkillEventType.AddExGauge:
                figure_.GetPointGauge(skillEvent.GaugeType, skillEvent.Key).Add(skillEvent.AmountOrDefault(1));
                break;
            
            case SkillEventType.SubExGauge:
                // For the target gauge the subtraction is skipped when this figure is currently
                // targeting the skill's owner. The lookup reads opt.SkillContext, so this path
                // needs the option's context id.
                if (skillEvent.GaugeType == PointGaugeType.TargetGauge)
                {
                    if (figure_.TargetFigureId.Match(opt.SkillContext.OwnerFigureId)) break;
                    figure_.GetPointGauge(skillEvent.GaugeType, skillEvent.Key).Sub(skillEvent.AmountOrDefault(1), 0);  
                }
                else figure_.GetPointGauge(skillEvent.GaugeType, skillEvent.Key).Sub(skillEvent.AmountOrDefault(1), 0);
                break;

            case SkillEventType.SubStamina:
                // Amount defaults to 1; StartF is passed through to the model.
                figure_.ConsomeStamina(skillEvent.AmountOrDefault(1), skillEvent.StartF);
                break;

            case SkillEventType.EmptyDebuffStack:
                figure_.EmptyDebuffStack(skillEvent.DmgElem);
                break;

            case SkillEventType.SetCooldown:
                execEventSetCooldown(skillEvent, opt);
                break;

            case SkillEventType.EndPartyPlan:
                GameMaster.Player.EndPartyPlan();
                break;

            case SkillEventType.ChangeIdle:
                log($"Set animator layer. Layer: {skillEvent.Key}", "SkillEvent:AnimatorLayer");
                send(new ChangeIdleEventResponse()
                {
                    Name = skillEvent.Key
                });
                break;

            case SkillEventType.StopAnim:
                execEventStopAnim(skillEvent, opt);
                break;
                
            case SkillEventType.AddMat:
                execEventAddMat(skillEvent, opt).Forget();
                break;

            case SkillEventType.RemoveMat:
                execEventRemoveMat(skillEvent, opt).Forget();
                break;

            case SkillEventType.ChangeMat:
                execEventChangeMat(skillEvent, opt).Forget();
                break;

            case SkillEventType.SetActiveModel:
                execEventSetActiveModel(skillEvent, opt).Forget();
                break;

            case SkillEventType.SetActiveHitBox:
                execEventSetActiveHitBox(skillEvent, opt).Forget();
                break;

            case SkillEventType.SetActiveHurtBox:
                execEventSetActiveHurtBox(skillEvent, opt).Forget();
                break;

            case SkillEventType.SetKeyCount:
                // SetKeyCount and IncKeyCount write the game progression counter named by Key,
                // with the amount defaulting to 1.
                Home.Instance.SetGameProgression(skillEvent.Key, skillEvent.AmountOrDefault(1));
                break;

            case SkillEventType.IncKeyCount:
                Home.Instance.IncrementGameProgression(skillEvent.Key, skillEvent.AmountOrDefault(1));
                break;

            case SkillEventType.SetPlanTask:
                log($"SetPlanTask. Id: {skillEvent.Id}, Amount: {skillEvent.Amount}", "SkillEvent:PlanTask");
                GameMaster.Player.SetPlanTask(skillEvent.Id, skillEvent.Amount);   
                break;

            case SkillEventType.SetPlanTaskWhenStatus:
                log($"SetPlanTaskWhenStatus. Id: {skillEvent.Id}, Amount: {skillEvent.Amount}, Status: {skillEvent.Status}", "SkillEvent:PlanTask");
                // Unlike SetPlanTask, this variant applies only while the named status is active
                // on this figure.
                if (figure_.Status.HasStatusActive(skillEvent.Status))
                {
                    GameMaster.Player.SetPlanTask(skillEvent.Id, skillEvent.Amount);
                }
                break;

            case SkillEventType.AddPlanTask:
                log($"AddPlanTask. Id: {skillEvent.Id}, Amount: {skillEvent.Amount}", "SkillEvent:PlanTask");
                GameMaster.Player.AddSubPlanTask(skillEvent.Id, skillEvent.AmountOrDefault(1));  
                break;

            case SkillEventType.SubPlanTask:
                log($"SubPlanTask. Id: {skillEvent.Id}, Amount: {skillEvent.Amount}", "SkillEvent:PlanTask");
                // The amount is negated before the shared add call: Amount 3 becomes -3, and an
                // unset Amount becomes -1.
                GameMaster.Player.AddSubPlanTask(skillEvent.Id, -(skillEvent.AmountOrDefault(1)));  
                break;

            case SkillEventType.Collabo:
                execEventCollabo(skillEvent, opt);
                break;

            case SkillEventType.CollaboCancel:
                execEventCollaboCancel(opt);
                break;

            case SkillEventType.CollaboEnd:
                execEventCollaboEnd(opt);
                break;

            case SkillEventType.CollaboConstraintEnd:
                execEventCollaboConstraintEnd(opt);
                break;

            case SkillEventType.AddItemNum:
                execEventAddItemNum(skillEvent, opt);
                break;

            case SkillEventType.SubItemNum:
                execEventSubItemNum(skillEvent, opt);
                break;

            case SkillEventType.BehaviorSignal:
                execEventBehaviorSignal(skillEvent, opt);
                break;
            
            case SkillEventType.AlertSignal:
                execEventAlertSignal(skillEvent, opt);
                break;

            case SkillEventType.Rethink:
                execEventRethink();
                break;

            case SkillEventType.Emoticon:
                execEventEmoticon(skillEvent, opt).Forget();
                break;

            case SkillEventType.Speak:
                execEventSpeak(skillEvent, opt);
                break;

            case SkillEventType.MoveMap:
                execEventMoveMap(skillEvent, opt);
                break;

            case SkillEventType.DropItem:
                execEventDropItem(skillEvent, opt).Forget();
                break;

            case SkillEventType.LeaveFromWorld:
                execEventLeaveFromWorld(skillEvent, opt).Forget();
                break;

        }
    }

    /// <summary>
    /// Stops the running action. Empty move and rotate responses stop those in progress, and the
    /// action token is replaced so pending delayed events drop. OnActionCancel is then raised with
    /// notification, which feeds OnActionSkillCancel. The reason only affects the log.
    /// </summary>
    void cancelActionSkill(string overwriteReason = "")
    {
        send(new MoveSkillEventResponse()); // 移動スキルイベントをキャンセルする
        send(new RotateSkillEventResponse()); // 方向転換スキルイベントをキャンセルする
        cancelActionCts(string.IsNullOrEmpty(overwriteReason) ? "ActionSkillCancel" : overwriteReason);

        statusSkillEventIfNeeded(EventCondType.OnActionCancel);
        inactiveStatusByEvent(EventCondType.OnActionCancel);
    }

    /// <summary>
    /// Ends the model's hitback frames and sends an empty HitbackEventResponse, which carries no
    /// level or displacement.
    /// </summary>
    void cancelHitback()
    {
        figure_.CancelHitbackFrame();
        send(new HitbackEventResponse());
    }

    /// <summary>
    /// Clears the model's plan and broadcasts a ChangePlanResponse without a PlanKey for this
    /// figure.
    /// </summary>
    void cancelPlan()
    {
        figure_.ClearPlan();
        FigureAll.Execute(new ChangePlanResponse()
        {
            FigureId = figure_.Id
        });
    }

    /// <summary>
    /// Sequence reservation whose force flag comes from the event and defaults to true.
    /// SeqActionReserve below uses the one-argument overload, and ActionReserve a standard
    /// reservation.
    /// </summary>
    void execEventPlayAction(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (!skillEvent.IsValidSkillId) return;

        var actionSkill = G.FindActionSkillById(skillEvent.SkillId, true);
        if (figure_.SequenceActionReserve(actionSkill, skillEvent.Force.TrueFalseOrDefault(true)))
        {
            playAction();
        }
    }

    void execEventActionReserve(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (!skillEvent.IsValidSkillId) return;
        
        var actionSkill = G.FindActionSkillById(skillEvent.SkillId, true);
        if (figure_.ActionReserve(actionSkill, ActionReserveType.Standard, ""))
        {
            playAction();
        }
    }

    void execEventSeqActionReserve(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (!skillEvent.IsValidSkillId) return;
        
        var actionSkill = G.FindActionSkillById(skillEvent.SkillId, true);
        if (figure_.SequenceActionReserve(actionSkill))
        {
            playAction();
        }
    }

    /// <summary>
    /// Plays the skill only in answer to the last hit taken. The skill needs hit scope patterns, a
    /// valid last be-hit record must exist, and the figure that hit last must match those patterns
    /// relative to this figure.
    /// </summary>
    void execEventPlayActionByScope(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (!skillEvent.IsValidSkillId) return;
        
        var actionSkill = G.FindActionSkillById(skillEvent.SkillId, true);
        if (actionSkill.HitScopePatternIds.Valid() && figure_.LastBeHitData.IsValid)
        {
            var enemy = Game.Field.Instance.GetFigure(figure_.LastBeHitData.AttackFigureId);
            if (enemy.MatchScopePattern(actionSkill.HitScopePatternIds, figure_.Id))
            {
                if (figure_.SequenceActionReserve(actionSkill))
                {
                    playAction();
                }
            }
        }
    }

    /// <summary>
    /// Sets each listed status with the event's active and delay frames, Amount as count and
    /// SkillId as source. OnActiveStatus events run once for the batch without broadcast, then
    /// statuses that end on that condition are reset.
    /// </summary>
    void execEventSetStatus(SkillEventCode skillEvent)
    {
        foreach (var targetStatus in skillEvent.Status)
        {
            figure_.Status.SetStatus(
                targetStatus, skillEvent.ActiveF, skillEvent.StartF, skillEvent.Amount, skillEvent.SkillId
            );
            log($"{targetStatus}: Active: {skillEvent.ActiveF}, Delay: {skillEvent.StartF}, Count: {skillEvent.Amount}", "SkillEvent:SetStatus");
        }
        
        statusSkillEventIfNeeded(EventCondType.OnActiveStatus, false);
        inactiveStatusByEvent(EventCondType.OnActiveStatus);
    }
    
    void execEventAddStatus(SkillEventCode skillEvent)
    {
        // Amount defaults to 1 and is added to each listed status's count, followed by the same
        // OnActiveStatus pass as SetStatus.
        var amount = skillEvent.AmountOrDefault(1);
        foreach (var targetStatus in skillEvent.Status)
        {
            figure_.Status.AddSubStatusCount(targetStatus, amount);
            log($"{targetStatus}: Count: {amount}", "SkillEvent:AddStatus");
        }
        
        statusSkillEventIfNeeded(EventCondType.OnActiveStatus, false);
        inactiveStatusByEvent(EventCondType.OnActiveStatus);
    }
    
    void execEventSubStatus(SkillEventCode skillEvent)
    {
        // Amount defaults to 1 and is negated, e.g. 2 becomes -2; no status events run afterwards.
        var amount = -(skillEvent.AmountOrDefault(1));
        foreach (var targetStatus in skillEvent.Status)
        {
            figure_.Status.AddSubStatusCount(targetStatus, amount);
            log($"{targetStatus}: Count: {amount}", "SkillEvent:SubStatus");
        }
    }

    void execEventAdvanceStatus(SkillEventCode skillEvent)
    {
        foreach (var targetStatus in skillEvent.Status)
        {
            // ActiveF is passed as the frames to advance each listed status.
            figure_.Status.AdvanceStatus(targetStatus, skillEvent.ActiveF);
            log($"{targetStatus}: Frame: {skillEvent.ActiveF}", "SkillEvent:AdvanceStatus");
        }
        
        statusSkillEventIfNeeded(EventCondType.OnActiveStatus, false);
        inactiveStatusByEvent(EventCondType.OnActiveStatus);
    }
    
    /// <summary>
    /// With StartF &gt; 0 the reset waits on the action token, so a cancelled or replaced action
    /// never resets these statuses. Both inactive conditions are raised without broadcast; no
    /// statuses are reset for those conditions.
    /// </summary>
    async UniTaskVoid execEventResetStatus(SkillEventCode skillEvent)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        foreach (var targetStatus in skillEvent.Status)
        {
            figure_.Status.ResetStatus(targetStatus);
            log(targetStatus + ": Reset.", "SkillEvent:ResetStatus");
        }

        statusSkillEventIfNeeded(EventCondType.OnInactiveStatusByReset, false);
        statusSkillEventIfNeeded(EventCondType.OnInactiveStatus, false);
    }

    /// <summary>
    /// After the optional StartF wait on the action token, an AttackInfo is built from the event's
    /// Amount, Pow, element, Backstab attribute and extra damages. When the skill context is valid
    /// and the scope resolves an attacker, that attacker's CreateAttackInfo wraps it; otherwise the
    /// raw values apply. The model takes the damage at once, and the broadcast can lag by ResDelayF
    /// frames.
    /// </summary>
    async UniTaskVoid execEventDamage(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }
        
        var skillAttackInfo = new AttackInfo(skillEvent.Amount, skillEvent.Pow, skillEvent.DmgElem,
            isBackstab: skillEvent.ContainsAttr(SkillEventAttribute.Backstab));
            
        skillAttackInfo.Params.SetExtraDamage(skillEvent.ExtraDamages);

        AttackInfo attackInfo;
        if (opt.VaildSkillContext && figure_.GetFigureWithScope(skillEvent.Scope, out var attackerFigure))
        {
            attackInfo = attackerFigure.CreateAttackInfo(skillAttackInfo);
        }
        else
        {
            attackInfo = skillAttackInfo;
        }

        var res = skillEventReceiveDamage(skillEvent, opt, attackInfo);
        if(skillEvent.ResDelayF > 0)
        {
            // This second wait has no token, so the response is still broadcast after an action
            // cancel even though the damage is already applied.
            await UniTask.DelayFrame(skillEvent.ResDelayF, PlayerLoopTiming.FixedUpdate);
        }
        FigureAll.Execute(res);
    }

    /// <summary>
    /// Damage computed by the model from a base parameter and Pow at rate 1. The response is marked
    /// RateDamage so the dealer's doInflictDamage passes isRateDamage. There is no response delay,
    /// and the scope is not consulted.
    /// </summary>
    async UniTaskVoid execEventDamageByRate(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }
        
        var attackInfo = figure_.CalcDamageByRate(skillEvent.BaseParam, skillEvent.Pow, skillEvent.DmgElem, 1f);

        var res = skillEventReceiveDamage(skillEvent, opt, attackInfo);
        res.DamageType = DamageResponse.Types.DamageType.RateDamage;

        FigureAll.Execute(res);
    }
    
    /// <summary>
    /// The rate is 1 plus every bonus party plan task's Bonus; bonuses 0.2 and 0.3 give 1.5. The
    /// total damage is applied once to the model, and only the reporting is split into hits.
    /// </summary>
    void execEventDamageByPartyPlan(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var rate = 1f + Field.Instance.Player.Party.BonusPartyPlanTasks.Sum(task => task.Bonus);
        var attackInfo = figure_.CalcDamageByRate(skillEvent.BaseParam, skillEvent.Pow, skillEvent.DmgElem, rate);

        var res = skillEventReceiveDamage(skillEvent, opt, attackInfo);

        res.MultipleHits = true;

        // N hits, each reported with HitDamageRate 1/N (0.05 for 20); the split values come from
        // SplitSumToRandomAvg with a 0.5 argument.
        var N = 20;

        Profiler.BeginSample("SplitSumToRandomAvg");
        var splitted = RenriRia.Math.SplitSumToRandomAvg(res.Damage, N, 0.5f);
        Profiler.EndSample();

        Profiler.BeginSample("ReceiveDamage");

        foreach (var damage in splitted)
        {
            res.Damage = damage;
            res.HitDamageRate = 1f / N;
            // The same response object is rewritten and sent each time through the local channel,
            // not broadcast through FigureAll.
            send(res);
        }

        Profiler.EndSample();
    }
    
    /// <summary>
    /// Damages the part named by Key with Amount, default 1. A break can reserve that part's break
    /// reaction; nothing else is sent.
    /// </summary>
    void execEventDamageByParts(SkillEventCode skillEvent, SkillEventOption opt)
    {
        bool breakOccured = figure_.ReceiveDamageByBreakParts(skillEvent.AmountOrDefault(1), skillEvent.Key);
        if (breakOccured && figure_.BreakPartsReactionReserveIfNeeded(skillEvent.Key))
        {
            playAction();
        }

        log($"Parts: {skillEvent.Key}, Damage: {skillEvent.Amount}, PartsBreak: {breakOccured}", "SkillEvent:Damage");
    }

    /// <summary>
    /// 自身にダメージを要求する
    /// </summary>
    Command.DamageResponse skillEventReceiveDamage(SkillEventCode skillEvent, SkillEventOption opt, AttackInfo attackInfo)
    {
        // Applies damage to this figure. The owner is the skill context's owner or 0 without a
        // context. Hit parts come from this figure's be-hit record for the context, and
        // WhenNotDying comes from the event attribute. The resulting damage also damages those
        // parts, and a break may play a reaction. The response shows Blocked or Damaged unless
        // Show is false (default true), in which case it carries NoneDamageRep.
        log(attackInfo.ToString(), "SkillEvent:Damage");
        var ownerFigureId = 0;
        if(opt.VaildSkillContext)
        {
            ownerFigureId = opt.SkillContext.OwnerFigureId;
        }

        var dopt = new DamageOption()
        {
            HitParts = figure_.GetBeHitParts(opt.SkillContextId),
            WhenNotDying = skillEvent.ContainsAttr(SkillEventAttribute.WhenNotDying),
        };
        var damageResult = receiveDamage(attackInfo, dopt, ownerFigureId);

        // パーツ破壊
        var breakOccured = figure_.ReceiveDamageByBreakParts(damageResult.Damage, dopt.HitParts);
        if (breakOccured && figure_.BreakPartsReactionReserveIfNeeded(dopt.HitParts))
        {
            playAction();
        }
        
        log($"Damage: {damageResult.Damage}, Parts: {dopt.HitParts}, PartsBreak: {breakOccured}", "SkillEvent:Damage");

        var repType = DamageResponse.Types.DamageRepType.NoneDamageRep;
        if (skillEvent.Show.TrueFalseOrDefault(true))
        {
            if (damageResult.IsBlockedAttack)
            {
                repType = DamageResponse.Types.DamageRepType.Blocked;
            }
            else
            {
                repType = DamageResponse.Types.DamageRepType.Damaged;
            }
        }

        return new DamageResponse
        {
            FigureId = figure_.Id,
            OwnerFigureId = ownerFigureId,
            Damage = damageResult.Damage,
            HitDamageRate = attackInfo.Params.ExtraAttackDamageRate,
            HurtPosition = opt.HurtPosition,
            HitPosition = opt.HitPosition,
            DamageRep = repType,
            IsDeathMoment = damageResult.IsDeathMoment,
            IsDyingMoment = damageResult.IsDyingMoment,
        };
    }

    /// <summary>
    /// Applies damage between OnDamage status events and lets the model record the attacker. A
    /// figure without chance mode that reaches its death moment loses a life immediately.
    /// Chance-mode figures handle that later through chanceTime and onLoseLife.
    /// </summary>
    DamageResult receiveDamage(AttackInfo attackInfo, DamageOption opt, int ownerFigureId = 0)
    {
        statusSkillEventIfNeeded(EventCondType.OnDamage);
        var result = figure_.ReceiveDamage(attackInfo, opt);
        figure_.UpdateAfterReceiveDamage(result, ownerFigureId);
        inactiveStatusByEvent(EventCondType.OnDamage);

        if (!figure_.UseChance && result.IsDeathMoment)
        {
            doLoseLife(true);
        }
        return result;
    }

    /// <summary>
    /// Debuff info comes from the scope figure, or DebuffStackInfo.None when the scope resolves
    /// nothing. Element All applies the stack to every element listed in
    /// FigureModel.DebuffElements, each with the same Amount and Pow.
    /// </summary>
    void execEventDebuffDamage(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var info = DebuffStackInfo.None;
        if(figure_.GetFigureWithScope(skillEvent.Scope, out var f))
        {
            info = f.CreateDebuffDamageInfo();
        }
        
        if (skillEvent.DmgElem == SkillElement.All)
        {
            foreach (var element in FigureModel.DebuffElements)
            {
                takeDebuffStack(opt, info, element, skillEvent.Amount,skillEvent.Pow);
            }
        }
        else
        {
            takeDebuffStack(opt, info, skillEvent.DmgElem, skillEvent.Amount,skillEvent.Pow);
        }
    }

    void takeDebuffStack(SkillEventOption opt, DebuffStackInfo info,  SkillElement skillElement, int baseStackValue, float stackValueRate)
    {
        // Returns before sending when the stack value is 0 or less, so untouched elements produce
        // no response.
        var result = figure_.TakeDebuffStack(info, skillElement, baseStackValue, stackValueRate);
        
        if (result.StackValue > 0)
        {
            send(new DebuffStackResponse()
            {
                StackValue = result.StackValue,
                StackFull = result.StackFull,
                SkillElement = result.SkillElement,
                HurtPosition = opt.HurtPosition,
                HitPosition = opt.HitPosition,
            });
        }
    }

    /// <summary>
    /// After the optional StartF wait on the action token, the healer is resolved from the scope,
    /// defaulting to Self. Amount 0 means the healer computes the value from BaseParam and Pow; a
    /// non-zero Amount is used as is. This figure receives the heal, and the view gets the value
    /// the model reports back.
    /// </summary>
    async UniTaskVoid execEventHeal(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        if(figure_.GetFigureWithScope(skillEvent.Scope, out var healerFigure, ScopeType.Self))
        {
            var healValue = skillEvent.Amount;
            if (healValue == 0)
            {
                healValue = healerFigure.CalcHeal(skillEvent.BaseParam, skillEvent.Pow);
            }

            var isPotion = skillEvent.ContainsAttr(SkillEventAttribute.IsPotion);
            
            statusSkillEventIfNeeded(EventCondType.OnHeal);
            var heal = figure_.ReceiveHeal(healValue, isPotion);
            inactiveStatusByEvent(EventCondType.OnHeal);

            send(new HealEventResponse()
            {
                Heal = heal
            });
        }
    }

    /// <summary>
    /// Amount defaults to 1.
    /// </summary>
    void execEventAddLife(SkillEventCode skillEvent, SkillEventOption opt)
    {
        figure_.GiveLife(skillEvent.AmountOrDefault(1));
    }

    void execEventSubLife(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Amount defaults to 1; false is passed as the second argument, where doLoseLife passes
        // its resetActionFrame flag.
        figure_.LoseLife(skillEvent.AmountOrDefault(1), false);
    }

    /// <summary>
    /// The scope defaults to the last figure that hurt this one; SetHate uses the raw Amount, so an
    /// unset Amount passes 0.
    /// </summary>
    void execEventSetHate(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(figure_.GetFigureWithScope(skillEvent.Scope, out var f, ScopeType.LastHurtFigure))
        {
            figure_.SetHate(f.Id, skillEvent.Amount);
        }
    }

    /// <summary>
    /// Adds hate toward the scope figure (default last hurt-by figure), with Amount defaulting to
    /// 1.
    /// </summary>
    void execEventAddHate(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(figure_.GetFigureWithScope(skillEvent.Scope, out var f, ScopeType.LastHurtFigure))
        {
            figure_.AddHate(f.Id, skillEvent.AmountOrDefault(1));
        }
    }

    /// <summary>
    /// Mirror of AddHate, with Amount defaulting to 1.
    /// </summary>
    void execEventSubHate(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(figure_.GetFigureWithScope(skillEvent.Scope, out var f, ScopeType.LastHurtFigure))
        {
            figure_.SubHate(f.Id, skillEvent.AmountOrDefault(1));
        }
    }

    /// <summary>
    /// Acts only while an interaction is held. The narrative event runs first, then the interaction
    /// info's optional action skill is reserved and played.
    /// </summary>
    void execEventInteraction(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // 信頼度に応じて情報を解放し、event_keyを実行する
        if (figure_.FoundInteraction)
        {
            var info = figure_.InteractionContext.Info;

            Home.Narrative.ExecEventInteraction(figure_.InteractionContext);
            if (!string.IsNullOrEmpty(info.ActionSkillId))
            {
                var actionSkill = G.FindActionSkillById(info.ActionSkillId, true);
                if (figure_.ActionReserve(actionSkill, ActionReserveType.Standard, ""))
                {
                    playAction();
                }
            }
        }
    }

    void execEventUseItemSlot(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // The event Id is passed as the 1-based fixed slot, so Id 0 uses the current item slot.
        useItemSlot(0, skillEvent.Id);
    }

    void execEventUseActionSlot(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // With FromParty, Id is the 0-based party index and ItemType picks the slot; otherwise Id
        // goes to UseSkillSlot, where 0 means the current slot.
        if(skillEvent.ContainsAttr(SkillEventAttribute.FromParty))
        {
            UseActionSlotByParty(skillEvent.Id, skillEvent.ItemType);
        }
        else
        {
            UseSkillSlot(skillEvent.Id);
        }
    }

    void execEventActGimmick(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var key = skillEvent.Key;
        // An empty Key falls back to the held interaction's key, letting one generic event trigger
        // whatever gimmick the figure is facing.
        if (string.IsNullOrEmpty(skillEvent.Key) && figure_.FoundInteraction)
        {
            key = figure_.InteractionContext.InteractionKey;
        }

        send(new ActGimmickEventResponse()
        {
            GimmickKey = key,
            Range = skillEvent.Range,
        });
    }

    /// <summary>
    /// Raises OnCollaboStart around nothing, then branches on role. When this figure owns the skill
    /// context it plays the owner side: optional idle layer, synced animation with the figure it
    /// last hit, and a forced sequence reservation of the owner start skill. Otherwise it is the
    /// partner: it opens the session, drops its own pending action events, tells the view which
    /// owner and part to attach to, and optionally switches to the partner idle layer.
    /// </summary>
    void execEventCollabo(SkillEventCode skillEvent, SkillEventOption opt)
    {
        statusSkillEventIfNeeded(EventCondType.OnCollaboStart);
        inactiveStatusByEvent(EventCondType.OnCollaboStart);

        var collabo = G.FindCollaboInfoByCollaboKey(skillEvent.Key, true);
        if (opt.SkillContext.IsSameOwnerFigureId(figure_.Id))
        {

            log("Collabo(owner): " + skillEvent.Key + ".", "SkillEvent:CollaboEvent");
            if (!string.IsNullOrEmpty(collabo.OwnerAnimationLayer))
            {
                send(new ChangeIdleEventResponse()
                {
                    Name = collabo.OwnerAnimationLayer
                });
            }

            if (collabo.OwnerSyncAnimationType.Valid())
            {
                // The last figure this one hit is taken to be the partner; the value is read
                // directly.
                FigureAll.StartSyncAnimation(figure_.LastHitFigureId.Value, collabo.OwnerSyncAnimationType);
            }

            var actionSkill = G.FindActionSkillById(collabo.OwnerStartActionSkillId, true);
            if (figure_.SequenceActionReserve(actionSkill, true))
            {
                playAction();
            }
        }
        else
        {
            log("Collabo(partner): " + skillEvent.Key + ".", "SkillEvent:CollaboEvent");
            // Sessions are keyed by collabo key with owner and partner ids; only the partner side
            // opens one.
            Game.Field.Instance.CreateCollaboSession(skillEvent.Key, opt.SkillContext.OwnerFigureId, figure_.Id);

            cancelActionCts("CollaboStart from " + opt.SkillContext.ActionSkillId);
            send(new CollaboStartEventResponse()
            {
                FigureId = opt.SkillContext.OwnerFigureId,
                PartsName = collabo.PartName
            });
            if (!string.IsNullOrEmpty(collabo.PartnerAnimationLayer))
            {
                send(new ChangeIdleEventResponse()
                {
                    Name = collabo.PartnerAnimationLayer,
                    ToIdleState = true,
                });
            }
        }
    }

    void execEventCollaboCancel(SkillEventOption opt)
    {
        log("CollaboCancel.", "SkillEvent:CollaboEvent");
        // Cancel, end and constraint-end each hand this figure's id to the field, which resolves
        // the session.
        Game.Field.Instance.CancelCollaboSession(figure_.Id);
    }

    void execEventCollaboEnd(SkillEventOption opt)
    {
        log("CollaboEnd.", "SkillEvent:CollaboEvent");
        Game.Field.Instance.EndCollaboSession(figure_.Id);
    }

    void execEventCollaboConstraintEnd(SkillEventOption opt)
    {
        log("CollaboConstraintEnd.", "SkillEvent:CollaboEvent");
        Game.Field.Instance.CollaboConstraintEnd(figure_.Id);
    }

    void execEventAddItemNum(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // The player goes through the player-level AddItem with PickUp acquisition; other figures
        // add straight into their own item box. Amount defaults to 1 either way.
        if (figure_.IsPlayer)
        {
            GameMaster.Player.AddItem(skillEvent.Id, skillEvent.AmountOrDefault(1), AddItemResponse.Types.AcquisitionType.PickUp);
        }
        else
        {
            figure_.Inventory.ItemBox.AddItem(skillEvent.Id, skillEvent.AmountOrDefault(1));
        }
    }

    void execEventSubItemNum(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Amount defaults to 1, and the consume result is not checked.
        figure_.Inventory.ItemBox.ConsumeItem(skillEvent.Id, skillEvent.AmountOrDefault(1));
    }

    void execEventBehaviorSignal(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // With FromParty the signal is broadcast to every party member id at this figure's
        // position; otherwise it is sent locally with the skill's position.
        if(skillEvent.ContainsAttr(SkillEventAttribute.FromParty))
        {
            FigureAll.BehaviorSignal(figure_.Party.MemberFigureIds, skillEvent.Key, figure_.Position);
        }
        else send(new BehaviorSignalResponse()
        {
            SignalKey = skillEvent.Key,
            Position = opt.SkillPosition,
        });
    }
    
    void execEventAlertSignal(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Broadcast from this figure's position with the event's Range; the last argument is 0
        // here, where the infight alert passes this figure's id.
        FigureAll.SendAlertSignal(AlertSignalResponse.Types.AlertType.SkillEvent, figure_.Position, skillEvent.Range, 0);
    }

    void execEventRethink()
    {
        // Pushes a unit onto OnAiRethink so AI listeners re-evaluate.
        aiRethinkSubject_.OnNext();
    }

    /// <summary>
    /// The StartF wait has no token, so the emoticon appears even if the action is cancelled
    /// meanwhile.
    /// </summary>
    async UniTask execEventEmoticon(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        }

        GameManager.Ui.Emoticon(skillEvent.Key, figure_.Id);
    }

    void execEventSpeak(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // The Solo attribute uses a soliloquy instead of a talk, both keyed by Key with this
        // figure as speaker.
        if (skillEvent.ContainsAttr(SkillEventAttribute.Solo))
        {
            GameMaster.CasualTalkSystem.Soliloquy(skillEvent.Key, figure_.Id);
        }
        else GameMaster.CasualTalkSystem.Talk(skillEvent.Key,figure_.Id);
    }

    void execEventMoveMap(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Id 0 moves to the map of the held interaction; any other Id names the map directly.
        GameMaster.Instance.MoveMap(skillEvent.Id == 0 ? figure_.InteractionContext.MapId : skillEvent.Id);
    }

    /// <summary>
    /// Id 0 means the death drop table, switched to the stripping table by the Stripping attribute.
    /// Any other Id is a placed drop gated by chance: rand_value is 1 to 100 and Pow 0 always
    /// drops. Pow 50 drops on values 1 to 50, i.e. 50%. FromInventory drops an owned item (Amount
    /// default 1); otherwise the map draws items for lott Id at this figure's position.
    /// </summary>
    async UniTask execEventDropItem(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        }

        // 死亡時ドロップ
        if (skillEvent.Id == 0)
        {
            // 引き剥がされによるドロップか、撃破時のドロップかで分岐させる
            itemDropOnDeath(skillEvent.ContainsAttr(SkillEventAttribute.Stripping), SkillElement.All);

            return;
        }

        // 設置ドロップ
        // 発動確率判定(50のときは50%で発動)

        System.Random rand = new System.Random();
        int rand_value = rand.Next(0,100) + 1;

        var dropFlag = skillEvent.Pow == 0 || skillEvent.Pow >= rand_value;

        if(dropFlag)
        {
            if (skillEvent.ContainsAttr(SkillEventAttribute.FromInventory))
            {
                var item = figure_.Inventory.ItemBox.GetItem(skillEvent.Id, false);
                if (item != null)
                {
                    DropItemFromInventory(item, skillEvent.AmountOrDefault(1));
                }
            }
            else
            {
                // 指定した死亡時ドロップ
                GameMaster.Instance.DropItem(figure_.Position,
                GameMaster.ReadField.Map.GetDropItems(skillEvent.Id, 0, SkillElement.All),
                0, "");
            }
        }
    }

    /// <summary>
    /// Raises OnLeaveFromWorld, then picks when to leave from Key. "None" leaves at once,
    /// ActionRecoveryFrameOver polls each Update until the model reports recovery is over, and any
    /// other key leaves at once as well. Key is also passed on as the performance key.
    /// </summary>
    async UniTask execEventLeaveFromWorld(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        }

        statusSkillEventIfNeeded(EventCondType.OnLeaveFromWorld);
        inactiveStatusByEvent(EventCondType.OnLeaveFromWorld);

        switch(skillEvent.Key)
        {
            case "None":
                break;

            case LeaveFromWorldKey.ActionRecoveryFrameOver:
                await UniTask.WaitUntil(() => figure_.IsActionRecoveryFrameOver, PlayerLoopTiming.Update);
                break;
        }

        LeaveFromWorld(skillEvent.Key);
    }

    /// <summary>
    /// Resolves the move direction. InputDir with DigitalDir rotates world forward by the model's
    /// MoveDirection. Analog InputDir copies the move velocity; with no stick input it falls back
    /// to normalized forward, or to zero under NoAssist. One of the sixteen fixed directions
    /// rotates the figure's forward. Any other Dir sends zero, leaving RotateDir and MoveDir to the
    /// flags below.
    /// </summary>
    async UniTask execEventMove(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        var targetFigureId = 0;
        // The scope's default is NoneScopeType, so a target id is sent only when the event names a
        // scope; 0 means none.
        if (figure_.GetFigureWithScope(skillEvent.Scope, out var targetFigure, ScopeType.NoneScopeType))
        {
            targetFigureId = targetFigure.Id;
        }

        QuabetroVector3 direction;
        if (skillEvent.Dir == Directions.InputDir)
        {
            if (skillEvent.ContainsAttr(SkillEventAttribute.DigitalDir))
            {
                direction = Direction.GetVector3ByRotateDirection(QuabetroVector3.Forward, figure_.MoveDirection);
            }
            else
            {
                if (figure_.MoveVelocity.IsZero)
                {
                    if (skillEvent.ContainsAttr(SkillEventAttribute.NoAssist))
                    {
                        // No Assist
                        direction = QuabetroVector3.Zero;
                    }
                    else
                    {
                        // デフォルトでの前方移動
                        direction = figure_.Forward.Normalized;
                    }
                }
                else
                {
                    // スティックの動作方向での移動
                    direction = figure_.MoveVelocity.Clone;
                }
            }
        }
        else if (Direction.IsSixteenDirection(skillEvent.Dir))
        {
            direction = Direction.GetVector3ByRotateDirection(figure_.Forward, skillEvent.Dir);
        }
        else
        {
            direction = QuabetroVector3.Zero;
        }

        send(new MoveSkillEventResponse()
        {
            MoveFrame = skillEvent.ActiveF,
            MoveDistance = skillEvent.Dist,
            MoveDir = direction,
            Curve = skillEvent.Curve,
            Height = skillEvent.Height,
            Ease = skillEvent.Ease,
            TargetFigureId = targetFigureId,
            IsClashToWall = skillEvent.ContainsAttr(SkillEventAttribute.UseClashToWall),
            IsMoveInRotateDir = skillEvent.Dir == Directions.RotateDir,
            IsMoveInMoveDir = skillEvent.Dir == Directions.MoveDir,
            NoNavMesh = skillEvent.ContainsAttr(SkillEventAttribute.NoNavMesh),
        });
    }

    /// <summary>
    /// ActiveF 0 is raised to a one-frame rotation. The target is the scope figure; otherwise,
    /// unless NoAssist, the current target, or else the nearest front monster within the weapon's
    /// auto-rotate distance. A dead assisted target cancels the rotation. One Deg value is used as
    /// is, two give a random float between them (e.g. -30 and 30), and none gives 0.
    /// </summary>
    async UniTask execEventRotate(SkillEventCode skillEvent, SkillEventOption opt)
    {
        log($"start:{skillEvent.StartF}, active:{skillEvent.ActiveF}, degree:{skillEvent.Deg}, use_target:{skillEvent.Scope.Type != ScopeType.NearMonster}, force:{skillEvent.Force.TrueFalseOrDefault(false)}", "SkillEvent:Rotate");
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        var rotateFrame = skillEvent.ActiveF == 0 ? 1 : skillEvent.ActiveF;

        var targetFigureId = 0;
        if (figure_.GetFigureWithScope(skillEvent.Scope, out var targetFigure, ScopeType.NoneScopeType))
        {
            targetFigureId = targetFigure.Id;
        }
        else
        {
            if (!skillEvent.ContainsAttr(SkillEventAttribute.NoAssist))
            {
                if (figure_.IsTargeting)
                {
                    targetFigureId = figure_.TargetFigureId.Value;
                }
                else
                {
                    var autoRotateCorrectionDistance =  
                        figure_.Inventory.Equipment.Weapon.EquipmentParam.AutoRotateCorrectionDistanceOrDefault;

                    if (figure_.GetFigureWithScope(
                        ScopeType.FrontMonster, out var monsterFigure,
                        ScopeType.NoneScopeType, ScopeSortType.NearDist, "") &&
                        figure_.WithinDistance(monsterFigure.Position, autoRotateCorrectionDistance))
                    {
                        targetFigureId = monsterFigure.Id;
                    }
                }

                // The dead check applies only to the assisted target; a figure picked by an
                // explicit scope is rotated to even if dead.
                if (UniqueId.IsValid(targetFigureId) && Field.Instance.GetFigure(targetFigureId).IsDeath)
                {
                    return; 
                }
            }
        }

        float degree = 0f;
        if (skillEvent.Deg.Count == 1)
        {
            degree = skillEvent.Deg[0];
        }
        else if (skillEvent.Deg.Count == 2)
        {
            degree = UnityEngine.Random.Range(skillEvent.Deg[0], skillEvent.Deg[1]);
        }
        
        send(new RotateSkillEventResponse()
        {
            RotateFrame = rotateFrame,
            TargetFigureId = targetFigureId,
            Degree = degree,
            IsFixed = skillEvent.Force.TrueFalseOrDefault(false),
            Direction = skillEvent.Dir,
        });
    }
    
    /// <summary>
    /// Hitback runs only for a real level and when the figure is alive, or dead with a hitback info
    /// marked ActiveEvenWhenDeath. It is bracketed by OnHitback status events. A guard crush that
    /// plays the GuardBreak reaction replaces the hitback response entirely. Otherwise the response
    /// carries the four-way side the skill came from and, for a non-None pattern, per-frame
    /// displacement from the attacker's position and forward.
    /// </summary>
    void execEventHitback(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var hitbackLevel = figure_.GetHitbackLevel(skillEvent.Hblv);
        if (hitbackLevel == HitbackLevel.NoneHitbackLevel) return;
        
        var info = figure_.GetHitbackInfo(hitbackLevel);

        var conditionToBeHitback = figure_.IsAlive;
        conditionToBeHitback |= info.ActiveEvenWhenDeath && figure_.IsDeath;
        if (!conditionToBeHitback) return;

        if(info.ActionCancel)
        {
            // The cancel reason reads opt.SkillContext, so this branch needs the option's skill
            // context to resolve.
            cancelActionSkill("Hitback from " + opt.SkillContext.ActionSkillId);
        }

        statusSkillEventIfNeeded(EventCondType.OnHitback);
        var result = figure_.Hitback(info);
        inactiveStatusByEvent(EventCondType.OnHitback);

        if (result.NeedGuardCrushReaction
            && reactionReserveAndPlayIfNeeded("GuardBreak"))
        {
            return;
        }

        var response = new HitbackEventResponse()
        {
            HitbackInfoId = info.Id,
            HitbackLevel = info.HitbackLevel,
            SkillForward = opt.SkillForward,
            Dir = Direction.GetFourDirection(figure_.Position, figure_.Forward, opt.SkillPosition),
        };

        var pattern = skillEvent.Hbpt;
        if(pattern != SkillEventCode.Types.HitbackPattern.NoneHitbackPattern)
        {
            var displacementPerFrame = Hitback.CalcHitbackDisplacementPerFrame(new Hitback.HitbackParam
            {
                HitbackPattern = pattern,
                HitbackDirection = skillEvent.Dir,
                AttackerForward = opt.SkillForward,
                AttackerPosition = opt.SkillPosition,
                OpponentPosition = figure_.Position,
                MoveHorizontalDist = info.MoveHorizontalDist,
                MoveHorizontalFrame = info.MoveHorizontalFrame,
                MoveHorizontalEase = info.MoveHorizontalEase,
                MoveVerticalDist = info.MoveVerticalDist,
                MoveVerticalFrame = info.MoveVerticalFrame,
            });
            response.HitbackDisplacementPerFrame.AddRange(displacementPerFrame);
        }

        send(response);
    }

    /// <summary>
    /// DelayFrame runs even for StartF 0 and has no token, so the shake is not cancelled with the
    /// action.
    /// </summary>
    async UniTaskVoid execEventCameraShake(SkillEventCode skillEvent, SkillEventOption opt)
    {
        await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        GameMaster.Camera.Shake(skillEvent.ActiveF, skillEvent.Pow);
    }

    void execEventCameraFocus(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Focuses only while this figure has a target.
        if (figure_.IsTargeting)
        GameMaster.Camera.Focus(figure_.TargetFigureId.Value, skillEvent.ActiveF, skillEvent.StartF);
    }

    /// <summary>
    /// After the optional StartF wait on the action token, figure template Id is spawned at the
    /// skill's position and facing, in this figure's region. FromParty puts it in this figure's
    /// party group; otherwise group 0 is used. Successful spawns are recorded on this figure as
    /// summons.
    /// </summary>
    async UniTaskVoid execEventSummon(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }
        
        var cmd = new CreateFigureCommand
        {
            FigureTemplateId = skillEvent.Id,
            GroupId = skillEvent.ContainsAttr(SkillEventAttribute.FromParty) ? figure_.Party.GroupId : 0,
            RegionType = figure_.RegionType,
        };
        cmd.Position.Set(opt.SkillPosition);
        cmd.Rotation.Set(opt.SkillForward);
        
        if (skillEvent.ContainsAttr(SkillEventAttribute.LeaveFromWorldOnDeath))
        {
            cmd.Option.Add(CreateFigureOption.LeaveFromWorldOnDeath);
        }
        
        if (GameMaster.GameBoard.CreateFigure(cmd, out var createdFigure))
        {
            figure_.UpdateSummonFigureIds(createdFigure.FigureId);
        }
    }

    /// <summary>
    /// Makes this figure take an extra hit from the current skill, or from a new context for
    /// SkillId when one is set. The owner is the context owner or 0. BeHit is called directly,
    /// without the board broadcast, and only if the model allows the context to hit the recorded
    /// parts.
    /// </summary>
    void execEventExtraHit(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var ownerFigureId = 0;
        if (opt.VaildSkillContext)
        {
            ownerFigureId = opt.SkillContext.OwnerFigureId;
        }

        var context = opt.CreateOrDefaultSkillContext(ownerFigureId, skillEvent.SkillId);

        var beHitParts = figure_.GetBeHitParts(opt.SkillContextId);
        if(figure_.CanSkillHit(context.Id, beHitParts))
        {
            var cmd = new BeHitCommand();
            cmd.HitFigureIds.Add(figure_.Id);
            cmd.SkillContextId = context.Id;
            cmd.SkillForward = opt.SkillForward;
            cmd.SkillPosition = opt.SkillPosition;
            cmd.HitParts = beHitParts;
            cmd.HurtPosition = opt.HurtPosition;
            cmd.HitPosition = opt.HitPosition;
            BeHit(cmd);
        }
    }
    
    /// <summary>
    /// Starts a range skill with a context built from SkillId, or the current one. Direction
    /// defaults to RotateDir and, with assist and no scope, becomes TargetDir while targeting.
    /// Deg[0] is the horizontal angle and Deg[1], if present, the vertical one. A scope figure
    /// anchors the position. Size defaults to 1.
    /// </summary>
    async UniTask execEventRangeSkill(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }
        
        var context = opt.CreateOrDefaultSkillContext(figure_.Id, skillEvent.SkillId);

        var direction = skillEvent.DirOrDefault(Directions.RotateDir);
        if (skillEvent.ContainsAttr(SkillEventAttribute.NoAssist))
        {
            // No Assist
        }
        else
        {
            if (skillEvent.Scope.Type == ScopeType.NoneScopeType)
            {
                if (figure_.IsTargeting)
                {
                    direction = Directions.TargetDir;
                }
            }
        }

        var res = new RangeSkillEventResponse()
        {
            SkillContextId = context.Id,
            PrefabName = skillEvent.Key,
            Distance = skillEvent.Dist,
            Range = skillEvent.Range,
            ActiveFrame = skillEvent.ActiveF,
            Direction = direction,
            Scale = skillEvent.SizeOrDefault(1f),
        };

        if (skillEvent.Deg.Valid())
        {
            res.HorizontalAngle = skillEvent.Deg[0];
            if (skillEvent.Deg.Count > 1)
            {
                res.VerticalAngle = skillEvent.Deg[1];
            }
        }

        if (figure_.GetFigureWithScope(skillEvent.Scope, out var f, ScopeType.NoneScopeType))
        {
            res.PositionFigureId = f.Id;
        }
        
        send(res);
    }
    
    /// <summary>
    /// Same response type as RangeSkill, but with RoomCenter set and no direction, distance or
    /// angles.
    /// </summary>
    async UniTask execEventRoomSkill(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }
        
        var context = opt.CreateOrDefaultSkillContext(figure_.Id, skillEvent.SkillId);

        send(new RangeSkillEventResponse()
        {
            SkillContextId = context.Id,
            PrefabName = skillEvent.Key,
            Range = skillEvent.Range,
            ActiveFrame = skillEvent.ActiveF,
            Scale = skillEvent.SizeOrDefault(1f),
            RoomCenter = true,
        });
    }

    void execEventSetCooldown(SkillEventCode skillEvent, SkillEventOption opt)
    {
    }

    void execEventStopAnim(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var activeFrame = skillEvent.ActiveF;
        // Active defaults to false.
        var active = skillEvent.Active.TrueFalseOrDefault(false);
        
        send(new StopAnimEventResponse
        {
            ActiveFrame = activeFrame,
            Active = active
        });
    }
    
    async UniTaskVoid execEventAddMat(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // The three material handlers always await StartF, 0 included, with no token, so material
        // changes survive action cancels.
        await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        send(new MaterialSettingEventResponse()
        {
            Name = skillEvent.Key,
            Type = MaterialSettingEventResponse.Types.Type.Add,
        });
    }

    async UniTaskVoid execEventRemoveMat(SkillEventCode skillEvent, SkillEventOption opt)
    {      
        await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        send(new MaterialSettingEventResponse()
        {
            Name = skillEvent.Key,
            Type = MaterialSettingEventResponse.Types.Type.Remove,
            ActiveFrame = skillEvent.ActiveF,
        });
    }

    async UniTaskVoid execEventChangeMat(SkillEventCode skillEvent, SkillEventOption opt)
    {
        await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        send(new MaterialSettingEventResponse()
        {
            Name = skillEvent.Key,
            Type = MaterialSettingEventResponse.Types.Type.Change,
            ActiveFrame = skillEvent.ActiveF,
        });
    }
    
    async UniTaskVoid execEventSetActiveModel(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Active defaults to false here, while the hit and hurt box events default to true.
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        send(new SetActiveModelEventResponse()
        {
            Name = skillEvent.Key,
            Active = skillEvent.Active.TrueFalseOrDefault(false),
        });
    }

    async UniTaskVoid execEventSetActiveHitBox(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // アクションスキルの撃ち合い当たり判定が生成されるかどうかはさておいて、
        // ヒットボックスをアクティブ化させるスキルイベントを使ったら、撃ち合いがしっかり遷移する方がプレイ感として優れると考えられる。
        await UniTask.DelayFrame(skillEvent.StartF+1, PlayerLoopTiming.FixedUpdate, actionCts_.Token);

        // The wait is StartF + 1 frames on the action token, so even StartF 0 waits one fixed
        // frame. A context id is attached only when the option carries a valid context or SkillId
        // names a new one; otherwise 0 is sent.
        var skillContextId = 0;
        if (opt.VaildSkillContext || !string.IsNullOrEmpty(skillEvent.SkillId))
        {
            var context = opt.CreateOrDefaultSkillContext(figure_.Id, skillEvent.SkillId);
            skillContextId = context.Id;            
        }

        send(new SetActiveHitBoxEventResponse()
        {
            Name = skillEvent.Key,
            Active = skillEvent.Active.TrueFalseOrDefault(true),
            SkillContextId = skillContextId,
        });
    }

    async UniTaskVoid execEventSetActiveHurtBox(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        send(new SetActiveHurtBoxEventResponse()
        {
            Name = skillEvent.Key,
            Active = skillEvent.Active.TrueFalseOrDefault(true),
        });
    }

    /// <summary>
    /// Key names the range skill prefab to remove; the StartF wait has no token.
    /// </summary>
    async UniTaskVoid execEventRemoveRangeSkill(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if(skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate);
        }

        send(new RemoveRangeSkillEventResponse()
        {
            RemovePrefabName = skillEvent.Key
        });
    }

    void execEventUpdateEventSkill(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Broadcasts the event skill's key with Amount as count; Active, default false, requests
        // its destruction.
        FigureAll.Execute(new EventSkillResponse()
        {   
            Key = skillEvent.Key,
            Count = skillEvent.Amount,
            Destroy = skillEvent.Active.TrueFalseOrDefault(false),
        });
    }

    /// <summary>
    /// Hits figures directly, without a collision. With no sort, every figure of the scope type
    /// (default TargetFigure) passing the scope pattern is hit; with a sort, only the single best
    /// match. Nothing is sent when no one matched. Receivers pick the broadcast command up through
    /// hasBeHit and run BeHit themselves.
    /// </summary>
    void execEventDirectAttack(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var cmd = new BeHitCommand();

        var scope = skillEvent.Scope;

        if(scope.Sort == ScopeSortType.NoneScopeSortType)
        {
            if(figure_.GetFiguresWithScope(scope.Type, out var figures,ScopeType.TargetFigure))
            {
                cmd.HitFigureIds.AddRange
                (
                    figures.GetFigures
                    (
                        figure_, scope.Ptn, ScopeSortType.NoneScopeSortType
                    )
                    .Select(f => f.Id)
                );
            }
        }
        else//ソートタイプが指定されたとき
        {
            if(figure_.GetFigureWithScope(scope, out var f, ScopeType.TargetFigure))
            {
                cmd.HitFigureIds.Add(f.Id);
            }
        }

        if(cmd.HitFigureIds.Valid())
        {
            var context = opt.CreateOrDefaultSkillContext(figure_.Id, skillEvent.SkillId);
            logByActionVm($"Direct Attack. ActionSkill: {context.ActionSkillId} SkillContextId: {context.Id}");
            cmd.SkillContextId = context.Id;
            FigureAll.Execute(cmd);
        }
    }

    void execEventTaunt(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Sets this figure's own target to the scope figure, default the last figure that hurt it.
        if(figure_.GetFigureWithScope(skillEvent.Scope, out var f,ScopeType.LastHurtFigure))
        {
            UpdateTarget(f.Id);
        }
    }

    void execEventUpdateTargetWithRandom(SkillEventCode skillEvent, SkillEventOption opt)
    {
        SetTargetByRandom();
    }

    /// <summary>
    /// Copies the skill owner's target onto this figure and adds it to the enemy search list; an
    /// owner with no target is logged as an error and nothing changes.
    /// </summary>
    void execEventSyncTarget(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var owner = opt.SkillContext.OwnerFigure;

        if (owner.IsTargeting)
        {
            var ownerTargetFigureId = owner.TargetFigureId.Value;
            UpdateTarget(ownerTargetFigureId);
            figure_.UpdateEnemySearchData(ownerTargetFigureId);
        }
        else
        {
            Logger.LogError($"SyncTarget を行いましたが {owner.Template.Name}:{owner.Id} にターゲットがいません", null);
        }
    }

    void execEventAddSearched(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Adds the skill's owner to this figure's searched enemies, if the option carries a valid
        // context.
        if (opt.SkillContext.Valid)
        {
            var figureId = opt.SkillContext.OwnerFigureId;
            figure_.UpdateEnemySearchData(figureId);
        }
    }

    void execEventVanishFromSearch(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // The board tells the other figures to drop this one from their searches;
        // onVanishFromSearch handles it on their side.
        FigureAll.VanishFromSearch(figure_.Id);
    }

    void execEventEffect(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // Effect and RemoveEffect share one response type and differ by which field is set; StartF
        // travels as DelayFrame.
        send(new EffectEventResponse()
        {
            EffectPresetName = skillEvent.Key,
            DelayFrame = skillEvent.StartF,
        });
    }

    void execEventRemoveEffect(SkillEventCode skillEvent, SkillEventOption opt)
    {
        send(new EffectEventResponse()
        {
            RemoveActiveEntryKey = skillEvent.Key,
            DelayFrame = skillEvent.StartF,
        });
    }

    void execEventSkillCancel(SkillEventCode skillEvent, SkillEventOption opt)
    {
        // The reason names the skill when the option carries a context, and "StatusSkillEvent"
        // otherwise.
        var context = "StatusSkillEvent";
        if (opt.VaildSkillContext)
        {
            context = opt.SkillContext.ActionSkillId;
        }        

        cancelActionSkill("SkillEvent from " + context);
    }
    
    /// <summary>
    /// The partner is the figure this one last hit. For a short event flagged IsDeath, "Death" is
    /// appended to the asset name when that partner is dead, so asset "X" becomes "XDeath".
    /// </summary>
    void execEventShortEvent(SkillEventCode skillEvent, SkillEventOption opt)
    {
        var shortEventKey = skillEvent.Key;
        var shortEvent = G.FindShortEventInfoByShortEventKey(shortEventKey, true);
        var partnerFigureId = figure_.LastHitFigureId.Value;

        var assetName = shortEvent.AssetName;
        if (shortEvent.IsDeath)
        {
            var partnerFigure = Field.Instance.GetFigure(partnerFigureId);
            if (partnerFigure.IsDeath)
            {
                assetName += "Death";
            }
        }
        
        sendCommandShortEvent(new ShortEventStartCommand{
            Key = shortEventKey,
            AssetName = assetName,
            OwnerFigureId = figure_.Id,
            PartnerFigureId = partnerFigureId,
        });
    }

    /// <summary>
    /// Refuses while this figure is already in a performance, logging a warning. Otherwise the
    /// command is broadcast, and hasShortEventStart decides which figures enter the performance.
    /// </summary>
    void sendCommandShortEvent(ShortEventStartCommand cmd)
    {
        if (figure_.IsInPerformance)
        {
            Logger.LogWarning($"Play {cmd.Key} failed. (Event is playing)", "SkillEvent:ShortEvent");
            return;
        }

        log($"Key: {cmd.Key}, Owner: {cmd.OwnerFigureId}, Partner: {cmd.PartnerFigureId}", "SkillEvent:ShortEvent");
        FigureAll.Execute(cmd);
    }

    /// <summary>
    /// The cutin figure defaults to the skill owner; the Self and TargetFigure scopes override it,
    /// and Force, checked last, sets 0 over all of them.
    /// </summary>
    async UniTask execEventCutin(SkillEventCode skillEvent, SkillEventOption opt)
    {
        if (skillEvent.StartF > 0)
        {
            await UniTask.DelayFrame(skillEvent.StartF, PlayerLoopTiming.FixedUpdate, actionCts_.Token);
        }

        var figureId = opt.SkillContext.OwnerFigureId;
        switch (skillEvent.Scope.Type)
        {
            case ScopeType.Self:
                figureId = figure_.Id;
                break;
            
            case ScopeType.TargetFigure:
                figureId = figure_.TargetFigureId.Value;
                break;
        }
        
        if (skillEvent.Force.TrueFalseOrDefault(false))
        {
            figureId = 0;
        }

        GameMaster.Instance.ShowCutin(skillEvent.Key, figureId);
    }

    void execEventChangePlan(string planName)
    {
        // Updates the plan gauge for the named plan, then broadcasts the change with its key;
        // OnChangePlan filters it back per figure.
        figure_.UpdatePlanGauge(planName);
        FigureAll.Execute(new ChangePlanResponse()
        {
            FigureId = figure_.Id,
            PlanKey = planName
        });
    }
    #endregion

    #region 反応 Reaction
    public void DebugReaction(string reactionKey)
    {
        // Exercises a reaction by key through the normal reserve and play path.
        reactionReserveAndPlayIfNeeded(reactionKey);
    }
    #endregion

    #region ログ出力
    void logByActionVm(string value)
    {
        log(value, "ActionViewModel");
    }
    #endregion

    #region ViewController/Mediator から呼ばれる用
    /// <summary>
    /// ObserveEveryValueChanged polls the model every frame; only true values of "plan gauge empty"
    /// pass.
    /// </summary>
    public IObservable<bool> OnCanChangePlan
        => figure_.ObserveEveryValueChanged(f => f.PlanGauge.IsEmpty).TrueOnly();

    public IObservable<ChangePlanResponse> OnChangePlan
        => FigureAll.OnChangePlan.Where(res => figure_.IsSameFigureId(res.FigureId));

    public IObservable<Unit> OnAiRethink => aiRethinkSubject_;

    public void StartTacticsBehavior()
    {
        // Raises the tactics signal condition so statuses listening for it run and, where they end
        // on it, reset.
        statusSkillEventIfNeeded(EventCondType.OnTacticsSignal);
        inactiveStatusByEvent(EventCondType.OnTacticsSignal);
    }

    /// <summary>
    /// An empty signal response with no key or position.
    /// </summary>
    public void SendCancelBehaviorSignal() => send(new BehaviorSignalResponse());

    public IObservable<ChanceStartResponse> OnChanceStart
        => getResponseObservable<ChanceStartResponse>();

    public IObservable<Unit> OnChanceEnd => chanceEndSubject_;

    public IObservable<LoseLifeResponse> OnLoseLife
        => getResponseObservable<LoseLifeResponse>();


    /// <summary>
    /// Receives a hit on this figure, from the board's direct attacks or from execEventExtraHit.
    /// The hit is recorded, then the guard variant and the plain be-hit status events run.
    /// Toughness damage follows, then the attacking skill's OnHitSkillEventCode list runs here,
    /// which is where its damage and hitback events act on this figure. Finally BeSkillHitResponse
    /// tells the attacker, whose OnBeSkillHit leads to doHitSkill, and the brackets close in
    /// reverse order.
    /// </summary>
    public void BeHit(BeHitCommand cmd)
    {
        figure_.BeHit(
            new BeHitData()
            {
                SkillContextId = cmd.SkillContextId,
                BeHitParts = cmd.HitParts,
                SkillPosition = cmd.SkillPosition,
                SkillFoward = cmd.SkillForward,
                HitPosition = cmd.HitPosition,
                HurtPosition = cmd.HurtPosition,
            }
        );

        if (figure_.IsGuard)
        {
            statusSkillEventIfNeeded(EventCondType.OnBeHitSkillWithGuard);
        }
        
        statusSkillEventIfNeeded(EventCondType.OnBeHitSkill);

        // The context is resolved by id and its ActionSkill is used directly, so the id must name
        // a live context.
        var context = Field.Instance.GetSkillContext(cmd.SkillContextId);
        log($"BeHit. ContextId: {cmd.SkillContextId}, HitFigureIds: {cmd.HitFigureIds}, HitParts: {cmd.HitParts}", "BeHit");
        takeToughnessDamage(context);

        execActionSkillEvent(context.ActionSkill, SkillEventCodeType.OnHitSkillEventCode,
            new SkillEventOption
            {
                SkillContextId = cmd.SkillContextId,
                HurtPosition = cmd.HurtPosition,
                HitPosition = cmd.HitPosition,
                SkillForward = cmd.SkillForward,
                SkillPosition = cmd.SkillPosition,
            }
        );
        
        FigureAll.Execute(new BeSkillHitResponse()
        {
            FigureId = figure_.Id,
            SkillContextId = cmd.SkillContextId,
            HitParts = cmd.HitParts,
        });

        if (figure_.IsGuard)
        {
            inactiveStatusByEvent(EventCondType.OnBeHitSkillWithGuard);
        }
        inactiveStatusByEvent(EventCondType.OnBeHitSkill);
    }

    /// <summary>
    /// Rate 1 unless the context has a valid owner, whose CalcToughnessAttackRate scales it; the
    /// skill's ToughnessValue and that rate go to the model together.
    /// </summary>
    void takeToughnessDamage(SkillContext context)
    {
        var rate = 1f;
        if (context.ValidOwnerFigure)
        {
            rate = context.OwnerFigure.CalcToughnessAttackRate();
        }

        figure_.TakeToughnessDamage(
            context.ActionSkill.ToughnessValue,
            rate);
    }


    /// <summary>
    /// Loses one life between OnLoseLife status events and reports the model's returned count to
    /// the view.
    /// </summary>
    void doLoseLife(bool resetActionFrame = true)
    {
        statusSkillEventIfNeeded(EventCondType.OnLoseLife);
        
        // LifeGauge なので 1 しか減らない。
        var lifeCount = figure_.LoseLife(1, resetActionFrame);
        
        inactiveStatusByEvent(EventCondType.OnLoseLife);

        send(new LoseLifeResponse()
        {
            LoseLifeNum = lifeCount,
        });
    }

    /// <summary>
    /// Death sequence: cancel the action and, where the hitback info says so, the hitback. OnDeath
    /// status events run, and the model's Death returns the element that killed, which chooses the
    /// drop table. Then come the Death reaction, progression counters per figure kind, game-over
    /// handling, party annihilation, drops, target clearing, and a death notice the board uses to
    /// remove the figure.
    /// </summary>
    void doDead()
    {
        cancelActionSkill();
        if (figure_.IsHitback && figure_.LastHitbackResult.IsValid &&
            figure_.LastHitbackResult.HitbackInfo.InterruptHitbackWhenDeath)
        {
            cancelHitback();
        }
        
        statusSkillEventIfNeeded(EventCondType.OnDeath);
        var damageElement = figure_.Death();

        reactionReserveAndPlayIfNeeded("Death");

        if (figure_.IsKeyMonster)
        {
            Home.Instance.IncrementGameProgression("KilledKeyEnemy", 1);        
        }

        if(figure_.IsPlayer)
        {
            GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnDeathPlayer);
            Home.Instance.IncrementGameProgression("KilledPlayer", 1);
        }

        if (figure_.IsBoss)
        {
            GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnDeathBoss);
            Home.Instance.IncrementGameProgression("KilledBoss", 1);
        }

        if (figure_.IsElite)
        {
            GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnDeathElite);
            Home.Instance.IncrementGameProgression("KilledElite", 1);
        }

        // Checked on every figure's death, so a monster's death can also trigger the game-over
        // switch when the player-level flag is set.
        if (GameMaster.Player.GameOver)
        {
            GameMaster.Player.ChangeOperationModeByBattle();
            GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnGameOver);
        }
        
        if (figure_.Party.UpdateAnnihilatedByKeyMonster())
        {
            Home.Instance.IncrementGameProgression("PartyDefeatedKeyEnemy", 1);        
        }

        // On party annihilation, a monster party can drop the current stage's group lott. This
        // needs the map config to allow it, the map to have a non-zero StartStageId, and the lott
        // id to be non-zero.
        if(figure_.Party.UpdateAnnihilated())
        {
            // パーティ全滅時のドロップ
            if (figure_.IsMonster && G.MapConfig.DropItemWhenMonsterPartyAnnihilated)
            {
                var lottId = GameMaster.ReadField.Map.CurrentStage.GroupDropItemLottId;

                var isField = GameMaster.ReadField.Map.Template.StartStageId != 0;
                var existDrop = lottId != 0;

                if(isField && existDrop)
                GameMaster.Instance.DropItem(figure_.Position, 
                    GameMaster.ReadField.Map.GetDropItems(lottId, 0, SkillElement.All),
                    lottId, "");
            }

            Home.Instance.IncrementGameProgression("PartyDefeated", 1);
        }

        // The DropItemInvalid status suppresses both the lott drop and the drop set below.
        if (figure_.Status.HasStatusEffectActive(StatusAttributeType.DropItemInvalid))
        {
            // drop item suppress.
        }
        else
        {
            itemDropOnDeath(damageElementOnDeath: damageElement);

            if (figure_.DropItemSetId > 0)
            {
                var drops = GameMaster.ReadField.Map.GetDropItems(0, figure_.DropItemSetId, SkillElement.All);
                GameMaster.Instance.DropItem(figure_.Position, drops, 0, "");
            }
        }

        inactiveStatusByEvent(EventCondType.OnDeath);
        
        // ターゲット情報のリセット
        ClearTarget();
        
        //オブジェクトの消去を行うためのコネクト
        FigureAll.DeathNotice(figure_.Id);
    }

    /// <summary>
    /// The lott id comes from the figure, or from its template's stripping lott when stripping; 0
    /// means no drop. Elites drop amulets on the map under their lott id, add ingredients straight
    /// to the player, and drop the rest with lott 0. Other figures add every drawn item straight to
    /// the player as a Kill acquisition, so nothing lands on the map.
    /// </summary>
    void itemDropOnDeath(bool isStripping = false, SkillElement damageElementOnDeath = SkillElement.All)
    {
        var lottId = figure_.DropItemLottId;

        if (isStripping)
        {
            lottId = figure_.Template.DropItemLottIdOnStripping;
        }

        if (lottId > 0)
        {
            // ドロップアイテムのIDの配列を生成 IDをカウントでひっくるめて出力
            var items = GameMaster.ReadField.Map.GetDropItems(lottId, 0, damageElementOnDeath);

            if (figure_.IsElite)
            {
                var effectKey = "006_DropItem";
                // Two base param ids switch the drop effect key; the keys are passed as they are.
                if (figure_.Template.BaseParamId == "Golem" || figure_.Template.BaseParamId == "Dullahan") {
                    effectKey = "017_DropItem";
                }

                // drop only ammulet
                var itemsExceptAmmuletToMap = items.Where(i => G.FindItemById(i.TemplateId,true).ItemType == ItemType.Amulet).ToList();
                
                var ingredients = items.Where(i => G.FindItemById(i.TemplateId,true).IsIngredient).ToList();
            
                // Except compares the drawn item entries themselves, leaving only entries that are
                // neither amulets nor ingredients.
                var itemsExceptAmmuletToKill = items.Except(itemsExceptAmmuletToMap).Except(ingredients).ToList();

                GameMaster.Instance.DropItem(figure_.Position, itemsExceptAmmuletToMap, lottId, effectKey);
                foreach (var i in ingredients)
                {
                    GameMaster.Player.AddItem(i.TemplateId, i.Count, AddItemResponse.Types.AcquisitionType.Kill);                    
                }

                GameMaster.Instance.DropItem(figure_.Position, itemsExceptAmmuletToKill, 0, effectKey);
            }
            else
            {
                //ドロップに関連するItemのidを確認し、返して、同じIDのものを追加
                foreach (var i in items)
                {
                    GameMaster.Player.AddItem(i.TemplateId, i.Count, AddItemResponse.Types.AcquisitionType.Kill);
                }
            }
        }
    }

    /// <summary>
    /// Public entry; it revives only when the model reports a pending revive, so repeated calls are
    /// harmless.
    /// </summary>
    public void Revive()
    {
        if (figure_.NeedsReviveEvent)
        {
            doRevive();
        }
    }

    /// <summary>
    /// Revives between OnRevive status events, plays the Revive reaction, clears the plan and
    /// broadcasts the revival.
    /// </summary>
    void doRevive()
    {
        statusSkillEventIfNeeded(EventCondType.OnRevive);
        figure_.Revive();
        
        reactionReserveAndPlayIfNeeded("Revive");
        
        inactiveStatusByEvent(EventCondType.OnRevive);

        cancelPlan();

        FigureAll.Execute(new ReviveResponse()
        {
            FigureId = figure_.Id,
        });
    }

    /// <summary>
    /// Removes the figure from its party, kills it on the model and broadcasts the leave with its
    /// performance key. Other figures drop it from search and target through
    /// onLeaveFromWorldOtherFigure.
    /// </summary>
    public void LeaveFromWorld(string performanceKey = "")
    {
        figure_.Party.RemoveMember(figure_.Id);
        figure_.Kill(true,true);
        FigureAll.Execute(new LeaveFromWorldResponse { FigureId = figure_.Id, PerformanceKey = performanceKey });
    }

    /// <summary>
    /// Chance time: an active collabo is cancelled first, then the Chance reaction plays. The
    /// model's chance frame count goes to the view, and the figure waits that many fixed frames
    /// with no token. Afterwards, unless a performance started meanwhile, the figure revives and
    /// OnChanceEnd fires.
    /// </summary>
    async UniTask chanceTime()
    {
        if (Field.Instance.IsCollaboSessionActive(figure_.Id))
        {
            log($"チャンスで CollaboCancel. (owner:{figure_.Id})", "SkillEvent:CollaboEvent");
            Field.Instance.CancelCollaboSession(figure_.Id);
        }

        reactionReserveAndPlayIfNeeded("Chance");

        var chanceFrame = figure_.ChanceTime();
        send(new ChanceStartResponse()
        {
            ChanceFrame = chanceFrame,
        });

        await UniTask.DelayFrame(chanceFrame, PlayerLoopTiming.FixedUpdate);

        // A performance starting during the wait skips both the revive and the chance-end signal.
        if (figure_.IsInPerformance) return;

        doRevive();
        chanceEndSubject_.OnNext();
    }
    #endregion

    #region 指示制御
    public IObservable<ChangeEquipmentResponse> OnChangeEquipment =>
        getResponseObservable<ChangeEquipmentResponse>();


    /// <summary>
    /// Wires the inventory to the view model. Picked-up items with an on-get skill reserve and play
    /// it, and equip changes are reported to the view. In a party that contains the player, items
    /// the player gains that are exclusive to this figure's template are copied into this inventory
    /// too.
    /// </summary>
    void initByInventory()
    {
        figure_.Inventory.ItemBox.RegisterAddItemEvent(item =>
        {
            if (!string.IsNullOrEmpty(item.Template.ActionSkillIdOnGet))
            {
                var actionSkill = G.FindActionSkillById(item.Template.ActionSkillIdOnGet, true);
                if (figure_.ActionReserve(actionSkill, ActionReserveType.Standard, ""))
                {
                    playAction();
                }
            }
        });

        figure_.Inventory.Equipment.RegisterEquipEvent(item =>
        {
            send(new ChangeEquipmentResponse()
            {
                ItemId = item.Id,
                Method = ChangeEquipmentResponse.Types.MethodType.Equip,
            });
        });
        figure_.Inventory.Equipment.RegisterUnequipEvent(item =>
        {
            send(new ChangeEquipmentResponse()
            {
                ItemId = item.Id,
                Method = ChangeEquipmentResponse.Types.MethodType.Unequip,
            });
        });

        if (figure_.Party.ContainsPlayer)
        {
            GameMaster.Player.OnAddItem.Subscribe(res =>
            {
                // アイテムを稼いだ時に
                if (G.TryGetFigureExclusiveItemById(res.ItemTemplateId, out var info))
                {
                    // 専用アイテムなら、対象キャラか確認して取得させる
                    if (info.FigureTemplateIds.Contains(this.figure_.TemplateId))
                    {
                        AddItem(res.ItemTemplateId, res.Num);
                    }
                }
            }).AddTo(viewModelDisposeCts_.Token);
        }
    }

    /// <summary>
    /// Template id 0 is ignored. The player additionally bumps the "GetItem_" progression counter
    /// by num and notifies the narrative and story of the pickup.
    /// </summary>
    public void AddItem(int itemTemplateId, int num)
    {
        if (itemTemplateId == 0) return;
        
        figure_.Inventory.ItemBox.AddItem(itemTemplateId, num);

        if (figure_.IsPlayer)
        {
            Home.Instance.IncrementGameProgression($"GetItem_{itemTemplateId}", num);
            Home.Narrative.ExecuteEventOnGetItem(itemTemplateId);

            Home.Narrative.Story.OnAddItem(itemTemplateId);
        }
    }

    /// <summary>
    /// Template id 0 is ignored; progression and narrative updates happen only for the player and
    /// only when the consume succeeds.
    /// </summary>
    public void ConsumeItem(int itemTemplateId, int num = 0)
    {
        if (itemTemplateId == 0) return;

        // num items are consumed (the retry fee, a debt, a price); the default 0 consumes one.
        var (item, consumeResult) = figure_.Inventory.ItemBox.ConsumeItem(itemTemplateId, System.Math.Max(num, 1));
        void consumeProgression()
        {
            if (figure_.IsPlayer)
            {
                Home.Instance.IncrementGameProgression($"ConsumeItem_{itemTemplateId}", num);
                Home.Narrative.ExecuteEventUseItem(itemTemplateId);
                Home.Narrative.Story.OnConsumeItem(item);
            }
        }

        if (consumeResult)
        {
            consumeProgression();
        }

    }

    /// <summary>
    /// Removes num of this instance by its id, then drops a single entry with the instance's
    /// template and num at the figure's position, with lott id 0 and an empty effect key.
    /// </summary>
    public void DropItemFromInventory(IReadOnlyItemData item, int num)
    {
        figure_.Inventory.ItemBox.ConsumeItemById(item.Id, num);
        GameMaster.Instance.DropItem(figure_.Position,
        new List<DropItemResponse.Types.DropItemInfo>()
        {
            new DropItemResponse.Types.DropItemInfo()
            {
                TemplateId = item.TemplateId,
                Count = num,
            }
        }
        , 0, "");
    }

    public void ChangeEquipment(int itemId)
    {
        figure_.Inventory.Equipment.Equip(itemId);
    }

    /// <summary>
    /// argIndex 0 works on the slot that matches the item's SlotType: the same item there is
    /// removed, anything else is replaced. argIndex n works on slot n - 1 and first removes the
    /// item from every slot, so it moves. For example, an item in slot 2 with argIndex 2 is only
    /// taken off, while argIndex 3 moves it to slot 3.
    /// </summary>
    public void EquipSkillSlot(int itemId, int argIndex = 0)
    {
        if (argIndex == 0)
        {
            var itemNext = figure_.Inventory.ItemBox.GetItemById(itemId);
            var slot = figure_.Inventory.SkillSlot.Get(itemNext.Template.SlotType);

            if (slot.ItemId == itemId)
            {
                // 外すだけ
                figure_.Inventory.SkillSlot.Unequip(itemNext.Template.SlotType);
            }
            else
            {
                figure_.Inventory.SkillSlot.Equip(itemNext.Template.SlotType, itemId);
            }
        }
        else
        {
            var index = argIndex - 1;

            // Read before the item leaves every slot: the same slot again only takes it off.
            var inSlot = figure_.Inventory.SkillSlot.Get(index).ItemId == itemId;

            figure_.Inventory.SkillSlot.UnequipByItemId(itemId);
            if (inSlot)
            {
                // 外すだけ
                figure_.Inventory.SkillSlot.Unequip(index);
            }
            else
            {
                figure_.Inventory.SkillSlot.Equip(index, itemId);
            }
        }
    }

    public void UnequipSkillSlot(int index)
    {
        figure_.Inventory.SkillSlot.Unequip(index);
    }


    #region 歩行
    public IObservable<UpdateOnGroundResult> OnUpdateOnGround => onUpdateOnGroundSubject_;
    
    public void UpdateVelocity(float x, float z, float value) => figure_.UpdateVelocity(x, z, value);
    /// <summary>
    /// Ignored while dead or performing; the stored face position keeps y at 0 so only the
    /// horizontal direction counts.
    /// </summary>
    public void UpdateForceFacePosWhenWalk(float x, float z)
    {
        if (figure_.IsDeath || figure_.IsInPerformance) return;
        figure_.ForceFacePosWhenWalk.Set(x, 0f, z);
    }

    /// <summary>
    /// Unpacks Unity vectors into the model's float arguments; both position and forward are taken
    /// as given.
    /// </summary>
    public void UpdatePosition(UnityEngine.Vector3 position, UnityEngine.Vector3 forward) =>
        figure_.UpdatePosition(
            position.x, position.y, position.z,
            forward.x, forward.y, forward.z
        );

    public void ResetFallPosition()
    {
        figure_.ResetFallPosition();
    }
    
    /// <summary>
    /// Landing raises OnLanding status events unless the figure fell into a death zone, but the
    /// landing reset always runs and the death-zone flag clears. The fall height picks a reaction;
    /// a High fall applies fall damage before HeavyLanding. The ground stream only hears about real
    /// on-ground changes.
    /// </summary>
    public void UpdateOnGround(bool onGround)
    {
        var result = figure_.UpdateOnGround(onGround);
        if (result.IsLanding)
        {
            if (!isEnterDeathZone_)
            {
                statusSkillEventIfNeeded(EventCondType.OnLanding);
            }

            inactiveStatusByEvent(EventCondType.OnLanding);
            isEnterDeathZone_ = false;
        }

        switch (result.FallHeightType)
        {
            case FigureModel.FallHeightType.Low:
                reactionReserveAndPlayIfNeeded("LightLanding");
                break;
            
            case FigureModel.FallHeightType.Middle:
                reactionReserveAndPlayIfNeeded("MiddleLanding");
                break;
            
            case FigureModel.FallHeightType.High:
                receiveFallDamage(result.FallHeight);
                reactionReserveAndPlayIfNeeded("HeavyLanding");
                break;
        }

        if(result.IsOnGroundChanged)
        {
            onUpdateOnGroundSubject_.OnNext(result);
        }
    }

    /// <summary>
    /// Fall damage goes through receiveDamage with DyingInvalid set and no owner, so a lethal fall
    /// can cost a life. The response is sent through send rather than broadcast through
    /// FigureAll.Execute.
    /// </summary>
    void receiveFallDamage(float fallHeight)
    {
        var opt = new Option
        {
            DyingInvalid = true,
        };
        var attackInfo = figure_.CalcFallDamageAttackInfo(fallHeight);

        var result = receiveDamage(attackInfo, opt);
        
        send(new DamageResponse
        {
            FigureId = figure_.Id,
            Damage = result.Damage,
            DamageRep = DamageResponse.Types.DamageRepType.Damaged,
            IsDeathMoment = result.IsDeathMoment,
            IsDyingMoment = result.IsDyingMoment,
        });
    }

    public void EnterDeathZone()
    {
        // Applies fall damage for a fixed height of 2 and sets the flag that keeps the next
        // landing from raising OnLanding events.
        receiveFallDamage(2f);
        isEnterDeathZone_ = true;
    }

    /// <summary>
    /// Starting to run sets the Run status only when it is not already active, stamina is not empty
    /// and no WalkingOnly effect is active. Under the Cooking_CurseOfHorn status the CurseOfHornRun
    /// status is set instead. Stopping resets whichever variant the current horn status selects.
    /// </summary>
    public void UpdateRun(bool isRun)
    {
        if (isRun)
        {
            if (!figure_.Status.HasStatusActive("Run") &&
                !figure_.StaminaGauge.IsEmpty &&
                !figure_.Status.HasStatusEffectActive(StatusAttributeType.WalkingOnly))
            {
                if (figure_.Status.HasStatusActive("Cooking_CurseOfHorn"))
                {
                    figure_.Status.SetStatus("CurseOfHornRun", 0, 0, 0, "");
                }
                else
                    figure_.Status.SetStatus("Run", 0, 0, 0, "");
            }
        }
        else
        {
            if (figure_.Status.HasStatusActive("Cooking_CurseOfHorn"))
            {
                figure_.Status.ResetStatus("CurseOfHornRun");
            }
            else
                figure_.Status.ResetStatus("Run");
        }
    }

    public void Warp(QuabetroVector3 pos, bool useVisibleFade = true)
    {
        // Sent through the local channel; OnPositionWarp merges it with board-originated warps.
        send(new PositionWarpResponse()
        {
            FigureId = figure_.Id,
            Position = pos,
            UseVisibleFade = useVisibleFade,
        });
    }

    public void ClashToWall()
    {
        reactionReserveAndPlayIfNeeded("ClashToWall");
    }
    #endregion
    #endregion

    #region ScenarioPlayer
    public IObservable<ScenarioActorCommand> OnScenarioCommand => onScenarioCommand_;

    /// <summary>
    /// Routes scenario actor commands whose target id is this figure into execActorCommand, until
    /// dispose.
    /// </summary>
    void initByScenario()
    {
        GameManager.Ui.ScenarioPlayer.OnActorCommand
            .Where(data => figure_.IsSameFigureId(data.Item1))
            .Subscribe(data => execActorCommand(data).Forget())
            .AddTo(viewModelDisposeCts_.Token);
    }

    /// <summary>
    /// Handles scenario actor commands this view model can act on, each delay waiting on the
    /// dispose token. An emoticon optionally pauses the scenario around it and can wait for the
    /// emoticon to finish. Status set, AI signal, effect on and off, and material add map to model
    /// calls or view responses. Every other command goes to OnScenarioCommand for the view to
    /// handle.
    /// </summary>
    async UniTaskVoid execActorCommand((int, ScenarioActorCommand) data)
    {
        switch (data.Item2)
        {
            case ScenarioCommandEmoticon emoticonCmd:
                if (emoticonCmd.IsPause)
                {
                    // The pause comes before the delay, and the resume after the emoticon,
                    // including an awaited one, so the scenario stays halted for the whole
                    // command.
                    GameManager.Ui.ScenarioPlayer.Pause();
                }

                if (emoticonCmd.DelayFrame > 0)
                {
                    await UniTask.DelayFrame(emoticonCmd.DelayFrame, cancellationToken: viewModelDisposeCts_.Token);
                }

                if (emoticonCmd.IsWait)
                {
                    await GameManager.Ui.EmoticonAsync(emoticonCmd.Key, figure_.Id, viewModelDisposeCts_.Token);
                }
                else
                {
                    GameManager.Ui.Emoticon(emoticonCmd.Key, figure_.Id);
                }

                if (emoticonCmd.IsPause)
                {
                    GameManager.Ui.ScenarioPlayer.Resume();
                }

                break;

            case ScenarioCommandStatusSet statusSetCmd:
                figure_.Status.SetStatus(statusSetCmd.StatusTemplateId, statusSetCmd.ActiveFrame, 0, 0, "");
                break;

            case ScenarioCommandAiSignal aiSignalCmd:
                send(new BehaviorSignalResponse
                {
                    SignalKey = aiSignalCmd.SignalKey,
                    Position = figure_.Position,
                });
                break;
            
            case ScenarioCommandEffectActive effectActiveCmd:
                if (effectActiveCmd.DelayFrame > 0)
                {
                    await UniTask.DelayFrame(effectActiveCmd.DelayFrame, cancellationToken: viewModelDisposeCts_.Token);
                }
                
                send(new EffectEventResponse
                {
                    EffectPresetName = effectActiveCmd.EffectPresetId,
                });
                break;

            case ScenarioCommandEffectInactive effectInactiveCmd:
                if (effectInactiveCmd.DelayFrame > 0)
                {
                    await UniTask.DelayFrame(effectInactiveCmd.DelayFrame, cancellationToken: viewModelDisposeCts_.Token);
                }
                
                send(new EffectEventResponse
                {
                    RemoveActiveEntryKey = effectInactiveCmd.Key,
                });
                break;
            
            case ScenarioCommandMatAdd matAddCmd:
                if (matAddCmd.DelayFrame > 0)
                {
                    await UniTask.DelayFrame(matAddCmd.DelayFrame, cancellationToken: viewModelDisposeCts_.Token);
                }
                
                send(new MaterialSettingEventResponse
                {
                    Name = matAddCmd.Name,
                    Type = MaterialSettingEventResponse.Types.Type.Add
                });
                break;

            default:
                onScenarioCommand_.OnNext(data.Item2);
                break;
        }
    }

    #endregion

    #region ターゲッティング
    /// <summary>
    /// Polls each frame whether any figure targets this one; Skip(1) drops the first polled value,
    /// so only changes are reported.
    /// </summary>
    public IObservable<bool> OnTargetedBySomeone
        => figure_.ObserveEveryValueChanged(f => Field.Instance.HasTargeted(f.Id)).Skip(1);

    public IObservable<UpdateTargetResponse> OnUpdateTarget =>
        getResponseObservable<UpdateTargetResponse>();

    /// <summary>
    /// True once the target gauge empties, polled each frame.
    /// </summary>
    public IObservable<bool> OnCanChangeTarget =>
        figure_.ObserveEveryValueChanged(f => f.TargetGauge.IsEmpty).TrueOnly();

    /// <summary>
    /// True when the model reports the current target out of range, polled each frame.
    /// </summary>
    public IObservable<bool> OnTargetExitRange =>
        figure_.ObserveEveryValueChanged(f => f.IsCurrentTargetOutRange).TrueOnly();

    /// <summary>
    /// Polled every frame; ObserveEveryValueChanged reports the first value and then only changes.
    /// </summary>
    public IObservable<bool> OnChangeInfightState =>
        figure_.ObserveEveryValueChanged(f => f.Infight);
    public IObservable<bool> OnChangeDying =>
        figure_.ObserveEveryValueChanged(f => f.IsDying);
    public IObservable<bool> OnUpdateCanTalk =>
        figure_.ObserveEveryValueChanged(f => f.Status.CanTalk);

    /// <summary>
    /// Whether a nearby monster is targeting this figure, polled every frame.
    /// </summary>
    public IObservable<bool> OnTargetYourselfWithNearFigure
        => figure_.ObserveEveryValueChanged(f => f.HasTargetYourselfWithNearFigure(FigureType.Monster));

    public IObservable<SetLookAtResponse> OnLookAt =>
        getResponseObservable<SetLookAtResponse>();


    /// <summary>
    /// Shares enemies inside the party: when any member of this figure's party picks a target, that
    /// target joins this figure's enemy search data. Cleared targets arrive as 0 and are skipped by
    /// the validity check.
    /// </summary>
    void doUpdateTargetByAllFigure(UpdateTargetResponse res)
    {
        // プレイヤー達のターゲット更新が行われたとき、
        // 自身以外を対象に選択した場合、
        // データを消えないように補完する。

        var target = 0;
        if (figure_.Party.HasPartyMember(res.FigureId))
        {
            target = res.TargetFigureId;
        }

        if (UniqueId.IsValid(target))
        {
            figure_.UpdateEnemySearchData(target);
        }
    }


    /// <summary>
    /// Refreshes searched enemies and surrounding figures from one search pass. For the player,
    /// every surrounding figure with a nearby casual talk key gets a one-time talk attempt.
    /// </summary>
    public void UpdateSearchedFigure(IEnumerable<AroundSearchData> figureSearchData)
    {
        figure_.UpdateEnemySearchData(figureSearchData);
        figure_.UpdateAroundFigure(figureSearchData);


        if (figure_.IsPlayer)
        {
            var Field = Game.Field.Instance;
            foreach(var id in figure_.AroundFigureIds)
            {
                var f = Field.GetFigure(id);
                if(!string.IsNullOrEmpty(f.CasualTalkKeyOnPlayerNearby))
                GameMaster.CasualTalkSystem.TalkToOnce(f.CasualTalkKeyOnPlayerNearby, f.Id);
            }
        }
    }

    /// <summary>
    /// Target id 0 means clear and returns false. A target the model refuses also returns false and
    /// sends nothing. A monster-region figure that switches from one target to another shows an
    /// emoticon. The board builds the response, and this figure sends it.
    /// </summary>
    public bool UpdateTarget(int targetFigureId, bool fixedTarget = false)
    {
        if (targetFigureId == 0)
        {
            ClearTarget();
            return false;
        }

        var isTargetingBeforeUpdate = figure_.IsTargeting;


        var updateSuccess = figure_.UpdateTarget(targetFigureId, fixedTarget);
        if (!updateSuccess)
        {
            return false;
        }

        if (figure_.IsSameRegion(FigureRegionType.MonsterRegion) && isTargetingBeforeUpdate)
        {
            GameManager.Ui.Emoticon(":UpdateTargetForMonster", figure_.Id);
        }

        var response = FigureAll.UpdateTarget(figure_.Id, targetFigureId);

        send(response);
        return true;
    }

    /// <summary>
    /// Clears on the model, then sends the board-built clear response for this figure.
    /// </summary>
    public void ClearTarget()
    {
        log("ClearTarget.", "UpdateTarget");
        figure_.ClearTarget();
        var response = FigureAll.ClearTarget(figure_.Id);
        send(response);
    }

    /// <summary>
    /// While targeting, clears (returning true) or, when clearIfTargeted is false, leaves the
    /// target and returns false. Otherwise it tries to acquire the best target in search range.
    /// </summary>
    public bool ToggleTarget(bool clearIfTargeted = true)
    {
        if (figure_.IsTargeting)
        {
            // ターゲット中なので、ターゲットを解除する
            if (clearIfTargeted)
            {
                ClearTarget();
                return true;
            }

            return false;
        }

        // ターゲットしていない、なのでターゲットを取得する
        return setTarget();
    }

    /// <summary>
    /// Needs a current target and searched enemies. The candidates are searched from the current
    /// target in three passes: the input direction, then that direction converted to left or right,
    /// then the opposite direction. The first pass that finds someone wins and its first id becomes
    /// the target.
    /// </summary>
    public void SwitchTargetByDirection(Directions inputDirection)
    {
        if (!figure_.IsTargeting) return;

        if (!figure_.IsSearchedEnemy) return;

        var validFigureId = figure_.GetValidTargetIdList(figure_.SearchedEnemyFigureIds);
        if (!validFigureId.Valid()) return;

        //上下左右に入力した際は、左右移動を行うため、動的に方向を変更する

        //対象のキャラクターはカメラから見たときの左右
        var figureIds = figure_.TargetFigure.GetFiguresInDirectionRange(validFigureId, inputDirection, true);

        Logger.Log($"search with direction : {inputDirection}", "UpdateTarget");
        if (!figureIds.Valid())
        {
            //左右に入力したとき以外は、左右移動に変換して再度対象を検索する
            var leftRightDirection = Direction.DirectionToLeftRight(inputDirection);
            figureIds = figure_.TargetFigure.GetFiguresInDirectionRange(validFigureId, leftRightDirection);
            Logger.Log($"search left right direction : {leftRightDirection}", "UpdateTarget");
        }

        if (!figureIds.Valid())
        {
            //左右方向で対象が見つからない場合は、入力方向の真逆を入れる。
            //前方指定でしかターゲット変更をしない場合は、ここですべて対象外になるので問題なし
            var oppositeDirection = Direction.GetOppositeDirection(inputDirection);
            figureIds = figure_.TargetFigure.GetFiguresInDirectionRange(validFigureId, oppositeDirection, false);
            Logger.Log($"search opposite direction : {oppositeDirection}", "UpdateTarget");
        }

        if (figureIds.Valid())
        {
            var figureId = figureIds.First();
            Logger.Log($"Target to figureId {figureId}", "UpdateTarget");
            UpdateTarget(figureId);
        }
    }
    
    /// <summary>
    /// Uses the figure's own search range.
    /// </summary>
    bool setTarget()
    {
        if (getTargetFigureIdInRange(figure_.SearchInfo.Range, out var figureId))
        {
            return UpdateTarget(figureId);
        }

        return false;
    }

    /// <summary>
    /// Uses the configured auto-lock range and clears the target when nothing qualifies, so a
    /// player never keeps a dead target.
    /// </summary>
    void autoSetNextTarget()
    {
        if(getTargetFigureIdInRange(G.LockTargetConfig.AutoLockOnMaxRange, out var figureId))
        {
            UpdateTarget(figureId);
        }
        else
        {
            ClearTarget();
        }
    }

    /// <summary>
    /// figureId stays 0 and false is returned when there are no searched enemies or none is valid
    /// within range. Otherwise the calculator, which uses the DistanceThenAngle strategy, picks the
    /// highest-scoring id.
    /// </summary>
    bool getTargetFigureIdInRange(float range, out int figureId)
    {
        figureId = 0;
        if (!figure_.IsSearchedEnemy) 
        {
            return false;
        }

        var ids = figure_.GetValidTargetIdList(figure_.SearchedEnemyFigureIds, range);

        if(ids.Valid())
        {
            figureId = searchTargetCalculator_.getHighestScoreTargetId(ids, figure_, range);
        }

        return UniqueId.IsValid(figureId);
    }

    /// <summary>
    /// Switches to a random living member of the current target's party other than the current
    /// target; returns false only when not targeting.
    /// </summary>
    public bool SetTargetByRandom()
    {
        if (figure_.IsTargeting)
        {
            var targetFigure = Field.Instance.GetFigure(figure_.TargetFigureId.Value);
            var randomFigure = targetFigure.Party.MembersWithAlive
                .Where(f => f.Id != figure_.TargetFigureId.Value)
                .RandomAt();
            UpdateTarget(randomFigure.Id);
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The first id after SortByNearDistance over searched enemies becomes the target; true is
    /// returned whenever there were searched enemies.
    /// </summary>
    public bool SetTargetByNearestEnemy()
    {
        if (!figure_.IsSearchedEnemy)
        {
            return false;
        }

        var targetFigureId = figure_.SortByNearDistance(figure_.SearchedEnemyFigureIds).First();
        log($"SetTargetByNearDistance. FigureId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);

        return true;
    }

    /// <summary>
    /// The highest-hate figure becomes the target, optionally avoiding overlap with the party; true
    /// is returned whenever there were searched enemies.
    /// </summary>
    public bool SetTargetByHate(bool notOverlapWithParty = false)
    {
        if (!figure_.IsSearchedEnemy)
        {
            return false;
        }

        var targetFigureId = figure_.GetHighestHateFigure(
            notOverlapWithParty: notOverlapWithParty
        );

        log($"{figure_.LogHeader} Update target by hate. Highest FId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);
        
        return true;
    }

    /// <summary>
    /// Targets the field's player; false only when the field has no player.
    /// </summary>
    public bool SetTargetByPlayer()
    {
        if (Field.Instance.Player == null)
        {
            return false;
        }
        
        var targetFigureId = Field.Instance.Player.Id;
        log($"{figure_.LogHeader} Update target by player. Player FId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);
        
        return true;
    }

    /// <summary>
    /// Copies the player's current target; the player must exist on the field for the check to run.
    /// </summary>
    public bool SetTargetByPlayerTarget()
    {
        // ターゲットがいない時、SetTargetしない
        if (!Field.Instance.Player.IsTargeting)
        {
            return false;
        }
        
        var targetFigureId = Game.Field.Instance.Player.TargetFigureId.Value;
        log($"{figure_.LogHeader} Update target by player target. PlayerTarget FId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);
        
        return true;
    }

    /// <summary>
    /// Picks, from the player's searched enemies, the one nearest the player by distance, not the
    /// one nearest this figure.
    /// </summary>
    public bool SetTargetByPlayerNearestEnemy()
    {
        var player = Field.Instance.Player;

        if(!player.IsSearchedEnemy) return false;

        var targetFigureId =  player.SearchedEnemyFigureIds.OrderBy(id => 
            player.Position.Distance(Field.Instance.GetFigure(id).Position)).First();
        
        log($"SetTargetByNearDistance. FigureId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);

        return true;
    }

    /// <summary>
    /// Restricts this figure's searched enemies to bosses and picks the nearest; false when none of
    /// them is a boss.
    /// </summary>
    public bool SetTargetByNearestBoss()
    {
        if (!figure_.IsSearchedEnemy)
        {
            return false;
        }

        var bossFigures = figure_.SearchedEnemyFigureIds.Where(id => Field.Instance.GetFigure(id).IsBoss);

        if(!bossFigures.Any()) return false;

        var targetFigureId = bossFigures.OrderBy(id => 
            figure_.Position.Distance(Field.Instance.GetFigure(id).Position)).First();

        log($"SetTargetByNearDistance. FigureId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);

        return true;
    }

    /// <summary>
    /// Targets the field's boss; false when the field has none.
    /// </summary>
    public bool SetTargetByBoss()
    {
        if (Field.Instance.Boss == null)
        {
            return false;
        }
        
        var targetFigureId = Field.Instance.Boss.Id;
        log($"{figure_.LogHeader} Update target by player. Player FId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);

        return true;
    }

    /// <summary>
    /// Targets the figure recorded in the last be-hit data; false when no valid record exists.
    /// </summary>
    public bool SetTargetByAttacker()
    {
        if (!figure_.LastBeHitData.IsValid)
        {
            return false;
        }

        var targetFigureId = figure_.LastBeHitData.AttackFigureId;
        log($"{figure_.LogHeader} Update target by Attacker. FId: {targetFigureId}", "UpdateTarget");
        UpdateTarget(targetFigureId);

        return true;
    }

    /// <summary>
    /// The first id after the model's angle sort; nothing happens without searched enemies.
    /// </summary>
    public void SetTargetByNearAngle()
    {
        if (!figure_.IsSearchedEnemy) return;

        //ソート後に先頭を取得する
        var target = figure_.SortByNearAngle(figure_.SearchedEnemyFigureIds).First();
        log($"SetTargetByNearAngle. FigureId: {target}", "UpdateTarget");
        UpdateTarget(target);
    }

    public IEnumerable<IReadOnlyFigureModel> FigureWithInRange(float range)
    {
        // The range is truncated to an int before the field search, so 5.9 searches within 5.
        return Game.Field.Instance.GetFiguresByDistance(figure_, (int)range);
    }

    public void UpdateLookAtTarget(int id, SetLookAtResponse.Types.LookAtSetting mode)
    {
        send(new SetLookAtResponse()
        {
            FigureId = id,
            LookAtSetting = mode
        });
    }
    #endregion

    #region Short Event
    public IObservable<ShortEventStartCommand> OnShortEventStart => getResponseObservable<ShortEventStartCommand>();
    public IObservable<ShortEventEndCommand> OnShortEventEnd => getResponseObservable<ShortEventEndCommand>();
    
    /// <summary>
    /// Both short event streams are filtered to this figure and end with the view model.
    /// </summary>
    void initByShortEvent()
    {
        FigureAll.OnShortEventStart
            .Where(hasShortEventStart)
            .Subscribe(doShortEventStart)
            .AddTo(viewModelDisposeCts_.Token);
        
        FigureAll.OnShortEventEnd
            .Where(hasShortEventEnd)
            .Subscribe(doShortEventEnd)
            .AddTo(viewModelDisposeCts_.Token);
    }

    /// <summary>
    /// Concerned when this figure is the owner or the partner, or belongs to the owner's party, so
    /// a whole party enters the performance together.
    /// </summary>
    bool hasShortEventStart(ShortEventStartCommand cmd)
    {
        var concerned = false;
        concerned |= figure_.IsSameFigureId(cmd.OwnerFigureId);
        concerned |= figure_.IsSameFigureId(cmd.PartnerFigureId);
        
        var figure = Field.Instance.GetFigure(cmd.OwnerFigureId);
        concerned |= figure.Party.HasPartyMember(figure_.Id);
        
        return concerned;
    }

    /// <summary>
    /// Enters the performance on the model first; that flag freezes FixedUpdate and blocks new
    /// short events. The command then goes to the view.
    /// </summary>
    void doShortEventStart(ShortEventStartCommand cmd)
    {
        log("ShortEventStart: " + cmd.Key + ".", "ShortEvent");
        figure_.PerformanceStart();
        send(cmd);
    }

    /// <summary>
    /// Concerned when the ending figure is this one or its party includes this figure, but only
    /// while this figure is actually in a performance, so an end is not applied twice.
    /// </summary>
    bool hasShortEventEnd(ShortEventEndCommand cmd)
    {
        var concerned = false;
        concerned |= figure_.IsSameFigureId(cmd.FigureId);

        var figure = Field.Instance.GetFigure(cmd.FigureId);
        concerned |= figure.Party.HasPartyMember(figure_.Id);

        concerned &= figure_.IsInPerformance;
        return concerned;
    }

    void doShortEventEnd(ShortEventEndCommand cmd)
    {
        log("ShortEventEnd.", "ShortEvent");
        PerformanceEnd();
        send(cmd);
    }
    #endregion

    #region private
    /// <summary>
    /// Static switches shared by every figure: OnlyPlayerLog limits logging to the player,
    /// InvalidCooldown disables cooldowns, and FixedCooldownFrame overrides cooldown length when
    /// positive.
    /// </summary>
    public static bool OnlyPlayerLog;
    public static bool InvalidCooldown;
    public static int FixedCooldownFrame;
    protected FigureModel figure_;
    public FigureViewModel(FigureModel figure)
    {
        // figure_ must be set before any subscription, because every filter below reads it; init
        // runs last for the same reason.
        figure_ = figure;
        // Born on the board: the player brings its party with it (onBorn, SummonPartyFigures).
        OnBorn.Subscribe(onBorn).AddTo(viewModelDisposeCts_.Token);
        // The figure's part in a retry at the last camp (rest, then the player's revival) and in leaving the dungeon.
        FigureAll.OnRest.Where(res => res.FigureIds.Contains(figure_.Id)).Subscribe(onRest);
        GameMaster.Instance.OnAmbientEventNotice.Where(type => type == AmbientEventType.OnRetryLastCamp).Subscribe(onRetryLastCamp);
        GameMaster.Instance.OnAmbientEventNotice.Where(type => type == AmbientEventType.OnDungeonEscape).Subscribe(onDungeonEscape);
        init();
    }

    private ReactiveProperty<int> currentPartyActionSlot_ = new();
    private Subject<int> onUseItemSubject_ = new();

    /// <summary>
    /// nextActionCts_ guards the wait for the next action frame, and actionCts_ covers the running
    /// action's delayed events; cancelActionCts and waitForAction replace them after cancelling.
    /// </summary>
    CancellationTokenSource nextActionCts_ = new(), actionCts_ = new();
    Subject<EventCondType> eventSubject_ = new();
    Subject<Unit> aiRethinkSubject_ = new();
    protected Subject<Unit> chanceEndSubject_ = new();
    private Subject<UpdateOnGroundResult> onUpdateOnGroundSubject_ = new();
    /// <summary>
    /// eventProcessing_ marks a statusSkillEventIfNeeded pass in progress; isEnterDeathZone_
    /// suppresses the landing events after a death-zone fall.
    /// </summary>
    bool eventProcessing_, isEnterDeathZone_;
    Subject<ScenarioActorCommand> onScenarioCommand_ = new();


    SearchTarget.SearchTargetCalculator searchTargetCalculator_ = new(SearchTarget.SearchTargetCalculator.SearchTargetStrategyType.DistanceThenAngle);
    Subject<string> updateInteractionSubject_ = new();
    Subject<bool> gimmickEventSubject_ = new();


    /// <summary>
    /// Ends the dispose-token subscriptions and cancels both action sources, so pending waits and
    /// delayed skill events stop.
    /// </summary>
    public override void Dispose()
    {
        disposeViewModelCts();

        actionCts_.Cancel();
        nextActionCts_.Cancel();
    }
    #endregion

    #region IObservableFigureViewModel members
    /// <summary>
    /// Board births filtered to this figure's id and reduced to a unit signal.
    /// </summary>
    public IObservable<Unit> OnBorn
        => GameMaster.GameBoard.OnBorn.Where(figure_.IsSameFigureId).AsUnitObservable();

    /// <summary>
    /// Emits the figure's recorded death count at the moment the board reports its death.
    /// </summary>
    public IObservable<int> OnDeath
        => FigureAll.OnDeath.Where(res => figure_.IsSameFigureId(res.FigureId)).Select(_ => figure_.Record.DeathCount);

    public IObservable<Unit> OnRevive
        => FigureAll.OnRevive.Where(res => figure_.IsSameFigureId(res.FigureId)).Select(_ => Unit.Default);

    /// <summary>
    /// Board-originated warps for this figure merged with the ones Warp sends locally.
    /// </summary>
    public IObservable<PositionWarpResponse> OnPositionWarp
        => FigureAll.OnPositionWarp.Where(res => figure_.IsSameFigureId(res.FigureId)).Merge(
            getResponseObservable<PositionWarpResponse>());

    public IObservable<LeaveFromWorldResponse> OnLeaveFromWorld
        => FigureAll.OnLeaveFromWorld.Where(res => figure_.IsSameFigureId(res.FigureId));

    public IObservable<UseActiveSkillResponse> OnUseActiveSkill
        => FigureAll.OnUseActiveSkill.Where(res => figure_.IsSameFigureId(res.FigureId));

    /// <summary>
    /// Alerts from other figures only, kept when the model says this position and range can reach
    /// it.
    /// </summary>
    public IObservable<AlertSignalResponse> OnAlertSignal
        => FigureAll.OnAlertSignal.Where(res => !figure_.IsSameFigureId(res.FigureId) && figure_.CanReceiveAlertSignal(res.Position, res.Range)).Merge();
    /// <summary>
    /// Party signals whose id list includes this figure, merged with the signals sent locally.
    /// </summary>
    public IObservable<BehaviorSignalResponse> OnBehaviorSignal
        => FigureAll.OnBehaviorSignal.Where(res => figure_.IsSameFigureId(res.FigureIds)).Merge(getResponseObservable<BehaviorSignalResponse>());
    /// <summary>
    /// Polled every frame; it emits when the maximum health changes.
    /// </summary>
    public IObservable<int> OnChangeMaxHealth => figure_.ObserveEveryValueChanged(f => f.HealthGauge.MaxValue);

    public IObservable<PlaySoundResponse> OnPlaySound => getResponseObservable<PlaySoundResponse>();

    public IObservable<string> OnUpdateInteraction => updateInteractionSubject_;

    public IObservable<bool> OnGimmickEvent => gimmickEventSubject_;

    public IObservable<bool> OnChangeInPerformance
        => figure_.ObserveEveryValueChanged(f => f.IsInPerformance);

    /// <summary>
    /// Sends any protobuf message straight through the local channel.
    /// </summary>
    public void DebugExecute(Google.ProtocolBuffers.Message message) => send(message);

    #endregion

    #region FixedUpdate
    public void FixedUpdate()
    {
        // The whole per-frame pass is skipped during a performance, including gauge edges, status
        // updates and death or revive checks.
        if (figure_.IsInPerformance) return;

        doFixedUpdate();
    }
    // 通常時の処理
    void doFixedUpdate()
    {
        // Runs the Born reaction once per figure, guarded by a flag on the model.
        if (!figure_.IsBornActioned)
        {
            figure_.IsBornActioned = true;
            reactionReserveAndPlayIfNeeded("Born");
        }

        // IsEmptyByCurrentFrame reports only the frame the gauge emptied, so these edge events
        // fire once per emptying.
        if (figure_.StaminaGauge.IsEmptyByCurrentFrame)
        {
            statusSkillEventIfNeeded(EventCondType.OnStaminaEmpty);
            inactiveStatusByEvent(EventCondType.OnStaminaEmpty);
        }

        // Toughness breaking raises its status events, plays the ToughnessEmpty reaction and then
        // lets the model react.
        if (figure_.ToughnessGauge.IsEmptyByCurrentFrame)
        {
            statusSkillEventIfNeeded(EventCondType.OnToughnessEmpty);
            inactiveStatusByEvent(EventCondType.OnToughnessEmpty);
            reactionReserveAndPlayIfNeeded("ToughnessEmpty");
            figure_.OnToughnessEmpty();
        }

        // Fires on the first frame of movement only, comparing against the previous frame.
        if (figure_.IsMoving && !figure_.IsMovingByBeforeFrame)
        {
            statusSkillEventIfNeeded(EventCondType.OnStartMoving);
            inactiveStatusByEvent(EventCondType.OnStartMoving);
        }

        // The frame after a hitback ends raises OnAfterHitback and, for a living figure, plays the
        // reaction named by the last hitback info.
        if(figure_.IsHitbackByBeforeFrame && !figure_.IsHitback)
        {
            statusSkillEventIfNeeded(EventCondType.OnAfterHitback);
            inactiveStatusByEvent(EventCondType.OnAfterHitback);

            if(figure_.IsAlive && figure_.LastHitbackResult.IsValid)
            {
                reactionReserveAndPlayIfNeeded(figure_.LastHitbackResult.HitbackInfo.AfterHitbackReactionKey);
            }
        }

        // Entering infight announces boss or elite fights, shows an emoticon and alerts nearby
        // figures within the template's infight alert range.
        if (figure_.IsEnterInfight)
        {
            statusSkillEventIfNeeded(EventCondType.OnStartInfight);
            inactiveStatusByEvent(EventCondType.OnStartInfight);

            if (figure_.IsBoss)
            {
                GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnStartInfightBoss);
            }

            if (figure_.IsElite)
            {
                GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnStartInfightElite);
            }
            GameManager.Ui.Emoticon(":Infight", figure_.Id);

            FigureAll.SendAlertSignal(AlertSignalResponse.Types.AlertType.Infight,
                                        figure_.Position,
                                        figure_.Template.SearchInfo.AlertRangeWhenInfight,
                                        figure_.Id);
        }
        // Leaving infight sends a territory figure that is alive and outside its territory back
        // home, refills stamina, and drops target and search data. Living non-player members of
        // the player's party heal to full.
        if (figure_.IsExitInfight)
        {
            statusSkillEventIfNeeded(EventCondType.OnEndInfight);
            inactiveStatusByEvent(EventCondType.OnEndInfight);

            if (figure_.IsBoss)
            {
                GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnEndInfightBoss);
            }

            if (figure_.IsElite)
            {
                GameMaster.Instance.AmbientEventNotice(AmbientEventType.OnEndInfightElite);
            }

            if(figure_.UseTerritory && figure_.OutsideTerritory && figure_.IsAlive)
            {
                Warp(figure_.StartPosition, true);
            }
            figure_.HealStamina(figure_.StaminaGauge.MaxValue);

            ClearTarget();
            figure_.ClearEnemySearchData(); // 探知リストをクリア
            if (!figure_.IsDeath && !figure_.IsPlayer && figure_.Party.ContainsPlayer)
            {                
                figure_.ChangeCurrentHelathByRate(1f);
            }
        }

        // The model advances before health processing, so deaths and chances from this frame are
        // seen now. The status passes then run in a fixed order without broadcast: active, update,
        // ended by frame, inactive, and moving while moving.
        figure_.Update();
        healthProcessIfNeeded();

        statusSkillEventIfNeeded(EventCondType.OnActiveStatus, false);
        statusSkillEventIfNeeded(EventCondType.OnUpdate, false);
        statusSkillEventIfNeeded(EventCondType.OnInactiveStatusByFrame, false);
        statusSkillEventIfNeeded(EventCondType.OnInactiveStatus, false);

        if (figure_.IsMoving)
        {
            statusSkillEventIfNeeded(EventCondType.OnMoving, false);
        }
    }
    #endregion

    #region Update
    /// <summary>
    /// Only the player does this check each Update, clearing its target when its position and the
    /// target's, measured with the configured clear distance, pass Position.WithoutDistance.
    /// </summary>
    public void Update()
    {
        if (figure_.IsPlayer)
        {
            // targetGaugeにUpdateを入れると動的に変わるので、プレイヤーのみがUpdateするようにする。
            if (figure_.IsTargeting)
            {
                if (figure_.Position.WithoutDistance(figure_.TargetFigure.Position, G.PlayerConfig.TargetClearDistance))
                {
                    ClearTarget();
                }
            }
        }
    }
    #endregion

    #region LifeGauge or ChanceTime
    /// <summary>
    /// Chance-mode figures start chance time when the model asks. Other figures die when a death
    /// event is pending, or, for non-players only, revive when a revive is pending; players revive
    /// through Revive.
    /// </summary>
    void healthProcessIfNeeded()
    {
        if (figure_.UseChance)
        {
            if (figure_.NeedsChanceEvent)
            {
                chanceTime().Forget();
            }
        }
        else
        {
            if (figure_.NeedsDeathEvent)
            {
                doDead();
            }
            else if (!figure_.IsPlayer && figure_.NeedsReviveEvent)
            {
                doRevive();
            }
        }
    }
    #endregion

    #region Born Event
    void onBorn(Unit a)
    {
        // Only the player brings its party along on birth.
        if (figure_.IsPlayer)
        {
            GameMaster.GameBoard.SummonPartyFigures(figure_);
        }
    }
    #endregion

    #region Rest Event
    /// <summary>
    /// Rest first drops infight, then rests between OnRest status events; healing applies only if
    /// this figure is listed in HealFigureIds.
    /// </summary>
    void onRest(RestResponse res)
    {
        figure_.CancelInfight();
        statusSkillEventIfNeeded(EventCondType.OnRest);
        figure_.Rest(res.HealFigureIds.Contains(figure_.Id));
        inactiveStatusByEvent(EventCondType.OnRest);
    }
    #endregion

    #region Cooking Event
    /// <summary>
    /// Looks up growing and rise stats for the dish by this figure's Hid, lets the model compute
    /// the growth and adds its change to the stored stats.
    /// </summary>
    void onCooking(CookingResponse res)
    {
        var status = Game.Field.Instance.Cooking.GetGrowingStats(
            res.DishHistoryId,
            figure_.Hid
        );

        var rise = Game.Field.Instance.Cooking.GetRiseStats(
            figure_.Hid,
            res.DishHistoryId
        );

        var result = figure_.CalcCookingStatGrowth(status, rise);

        figure_.StatsData = figure_.StatsData.Inc(result.ChangeStatsData);
    }
    #endregion
    
    #region Wheather Event
    /// <summary>
    /// A retry at the last camp clears the target and infight for every figure, and revives the
    /// player if a revive is pending.
    /// </summary>
    void onRetryLastCamp(AmbientEventType a)
    {
        ClearTarget();
        figure_.CancelInfight();

        if (figure_.IsPlayer)
        {
            Revive();
        }
    }

    /// <summary>
    /// そのキャラクターが使用するスキルでヒットしたスキルを受け取る
    /// </summary>
    void onReceiveUseActiveSkill(UseActiveSkillResponse res)
    {
        // Runs on the figure named as target. It looks up what this figure has equipped in the
        // response's slot type, and runs that skill's on-hit events with a new context owned by
        // itself at its own position. The common-skill cooldown follows, which is what
        // UseActionSlotByParty's direct path checks.
        if (figure_.Inventory.SkillSlot.TryGetEquipItem(res.SlotType, out IReadOnlyItemData item))
        {
            var skillTreeNode = figure_.GetCurrentSkillTreeNode(item);
            var context = Field.Instance.CreateSkillContext(skillTreeNode.ActionSkillId, figure_.Id);

            SkillEventOption opt = new SkillEventOption
            {
                SkillForward = figure_.Forward,
                SkillPosition = figure_.Position,
                SkillContextId = context.Id,
            };
            execActionSkillEvent(skillTreeNode.ActionSkill, SkillEventCodeType.OnHitSkillEventCode, opt);
            setCooldown(skillTreeNode.CooldownFrame, "CommonSkillAction");
        }
    }

    /// <summary>
    /// Another figure died or left, so it is removed from this figure's search list. If it was the
    /// target, the player moves to the next target and others clear theirs.
    /// </summary>
    void leaveByOtherFigure(int figureId)
    {
        figure_.ResetEnemySearchData(figureId);

        if (figure_.IsSameTargetFigureId(figureId))
        {
            // 自分が以外のキャラクタをターゲットしていて、ターゲットをしていたキャラクタが死亡した時、
            // 自分はターゲット対象を失ってしまう状態になる。
            // これは主観的なイベントとして発生させたいので、情報を持っている自分自身で対処し、
            // ViewControllerに対応を委譲する。

            // Player Operation: PlayerOperation が自動的にターゲットを次に回したい, 
            // Monster AI: 自分が外すと指示されるのを待って欲しい
            // ということで実装の差異は担当側に逃がす
            if (figure_.IsPlayer)
            {
                autoSetNextTarget();
            }
            else
            {
                ClearTarget();
            }
        }
    }
    
    /// <summary>
    /// Drops the vanished figure from search and clears the target if it was that figure.
    /// </summary>
    void onVanishFromSearch(VanishFromSearchResponse res)
    {
        figure_.ResetEnemySearchData(res.FigureId);

        if (figure_.IsSameTargetFigureId(res.FigureId))
        {
            ClearTarget();
        }
    }    
    #endregion

    #region MapEvent
    void doUpdateGameProgression(string a)
    {
        executeMapEventIfNeeded(figure_.MapEventKey);
    }
    
    void executeMapEventIfNeeded(string mapEventKey)
    {
        if (GameMaster.Instance.HasMapEventCond(mapEventKey))
        {
            var mapEventInfo = G.FindMapEventInfoById(mapEventKey, true);

            if (mapEventInfo.ContainsEventType(MapEventInfo.Types.EventType.LeaveBattle))
            {
                reactionReserveAndPlayIfNeeded("LeaveBattle");
            }

            // 実行したマップイベントが保留中であれば削除する
            if (figure_.MapEventKey == mapEventKey)
            {
                figure_.MapEventKey = string.Empty;
            }
        }
    }
    #endregion

    /// <summary>
    /// A collabo ended: the figure is treated as airborne, synced animation stops, AI rethinks, and
    /// OnCollaboEnd status events run. If the session is still found, an empty idle change resets a
    /// layer the collabo had set, and the session's end skill for this figure plays.
    /// </summary>
    void onCollaboEnd(CollaboEndEventResponse res)
    {
        figure_.UpdateOnGround(false);

        FigureAll.EndSyncAnimation(figure_.Id);

        aiRethinkSubject_.OnNext();

        statusSkillEventIfNeeded(EventCondType.OnCollaboEnd);
        inactiveStatusByEvent(EventCondType.OnCollaboEnd);

        if (Field.Instance.TryGetCollaboSession(figure_.Id, out var collabo))
        {
            // サーバー側は session 管理によって保持されるため、削除を行わない
            var layer = collabo.GetAnimatorLayer(figure_.Id);
            if (!string.IsNullOrEmpty(layer))
            {
                send(new ChangeIdleEventResponse { });
            }

            var actionSkillId = collabo.GetEndActionSkillId(figure_.Id);
            if (!string.IsNullOrEmpty(actionSkillId))
            {
                log($"Collabo end actionSkillId: {actionSkillId}.", "CollaboEvent");
                var actionSkill = G.FindActionSkillById(actionSkillId, true);
                if (figure_.SequenceActionReserve(actionSkill))
                {
                    playAction();
                }
            }
        }
    }

    /// <summary>
    /// Loses one life, then, in chance mode at the moment of death, ends chance and either revives
    /// or dies depending on CanRevive.
    /// </summary>
    void onLoseLife(LoseLifeCommand cmd)
    {
        doLoseLife();

        if (figure_.UseChance)
        {
            if (figure_.IsDeathMoment)
            {
                chanceEndSubject_.OnNext();

                if (figure_.CanRevive)
                {
                    doRevive();
                }
                else
                {
                    doDead();
                }
            }
        }
    }

    void onDungeonEscape(AmbientEventType a)
    {
        // Escaping a dungeon discards dungeon-only items and recalculates the figure.
        figure_.Inventory.DiscardDungeonItems(true);
        figure_.RecalcByDungeonEscape();
    }

    #region ギミックイベント
    public void GimmickEventStart(string extraKey)
    {
        // The action is cancelled before the status is set, so no running action overlaps the
        // gimmick; OnGimmickEvent then reports true.
        cancelActionSkill();
        figure_.Status.SetStatus(generateGimmickEventStatusKey(extraKey), 0, 0, 0, "");
        gimmickEventSubject_.OnNext(true);
    }

    public void GimmickEventEnd(string extraKey)
    {
        // Must receive the same extraKey as the start to reset the same status.
        figure_.Status.ResetStatus(generateGimmickEventStatusKey(extraKey));
        gimmickEventSubject_.OnNext(false);
    }

    /// <summary>
    /// ギミックイベントの状態キーを生成する。
    /// </summary>
    string generateGimmickEventStatusKey(string extraKey)
    {
        // An empty extraKey gives "GimmickEvent"; "Door" gives "GimmickEvent_Door".
        var key = "GimmickEvent";
        if (!string.IsNullOrEmpty(extraKey))
        {
            key = key + "_" + extraKey;
        }
        return key;
    }
    #endregion

    #region 改修用
    public void EnabledTalk() => figure_.Status.EnabledTalk();
    public void DisableTalk() => figure_.Status.DisableTalk();
    public void CancelInfight() => figure_.CancelInfight();
    public void HostileToPlayer()
    {
        // Puts the figure into infight and marks the player's party as an attacker.
        figure_.UpdateInfight();
        // ターゲットを解除すると敵対行動を停止してしまうので別の対応
        figure_.AddAttackerPartyId(Field.Instance.Player.Party.Id);
    }

    /// <summary>
    /// Order matters: infight and target are dropped first, then the model's action frame, the
    /// action skill with its pending events and the hitback, and finally velocity.
    /// </summary>
    public void InterruptBattleState()
    {
        figure_.CancelInfight();
        ClearTarget();
        figure_.CancelActionFrame();
        cancelActionSkill("PerformanceStart");
        cancelHitback();
        figure_.ClearVelocity();
    }

    public void PerformanceStart() => figure_.PerformanceStart();
    public void PerformanceEnd() => figure_.PerformanceEnd();
    #endregion

    #region 開発用
    public void SwitchLogEnabled()
    {
        // Flips the model's log switch.
        figure_.LogEnabled = !figure_.LogEnabled;
    }

    void log(string value, string filter)
    {
        // With OnlyPlayerLog set, non-player logs are dropped; each line is prefixed with the
        // figure's log header.
        if (OnlyPlayerLog && !figure_.IsPlayer) return;

        Logger.Log($"{figure_.LogHeader} {value}", filter);
    }
    #endregion

    /// <summary>
    /// A value type passed by copy into every event, so one handler's changes never reach the next.
    /// </summary>
    public struct SkillEventOption
    {
        public int SkillContextId;
        public QuabetroVector3 HurtPosition;
        public QuabetroVector3 HitPosition;
        public QuabetroVector3 SkillForward;
        public QuabetroVector3 SkillPosition;

        /// <summary>
        /// Id validity only; the context itself is looked up again on every SkillContext read.
        /// </summary>
        public bool VaildSkillContext => UniqueId.IsValid(SkillContextId);
        public SkillContext SkillContext => Field.Instance.GetSkillContext(SkillContextId);

        /// <summary>
        /// A non-empty action skill id creates a new context owned by figureId; otherwise the
        /// option's existing context is returned, whether valid or not.
        /// </summary>
        public SkillContext CreateOrDefaultSkillContext(int figureId, string newActionSkillId)
        {
            if(!string.IsNullOrEmpty(newActionSkillId))
            {
               return Field.Instance.CreateSkillContext(newActionSkillId, figureId);
            }

            return SkillContext;
        }
    }

    #region 初期化内容
    /// <summary>Subscribes the handlers below to the board's responses that concern this figure.</summary>
    void init()
    {
        // OnBeSkillHit handles this figure's own skills landing. Damage is filtered by owner and
        // life loss by target. Death, leave, vanish and target updates are unfiltered, because
        // their handlers compare ids themselves.
        var token = viewModelDisposeCts_.Token;
        // Direct attacks reach BeHit only when this figure is listed and the hit is allowed, or
        // comes through a short event.
        FigureAll.OnBeHitByDirectAttack.Where(hasBeHit).Subscribe(BeHit).AddTo(token);
        OnBeSkillHit.Subscribe(doHitSkill).AddTo(token);
        FigureAll.OnDamage.Where(hasDamage).Subscribe(doInflictDamage).AddTo(token);
        FigureAll.OnLoseLife.Where(hasLoseLife).Subscribe(onLoseLife).AddTo(token);
        FigureAll.OnDeath.Subscribe(onDeathOtherFigure).AddTo(token);
        FigureAll.OnLeaveFromWorld.Subscribe(onLeaveFromWorldOtherFigure).AddTo(token);
        FigureAll.OnVanishFromSearch.Subscribe(onVanishFromSearch).AddTo(token);
        FigureAll.OnUpdateTarget.Subscribe(doUpdateTargetByAllFigure).AddTo(token);
        FigureAll.OnCollaboEnd.Where(hasCollaboEnd).Subscribe(onCollaboEnd).AddTo(token);
        FigureAll.OnCooking.Where(hasCooking).Subscribe(onCooking).AddTo(token);
        FigureAll.OnUseActiveSkill.Where(res => figure_.IsSameFigureId(res.TargetFigureId)).Subscribe(onReceiveUseActiveSkill).AddTo(token);
        initByShortEvent();
        initByInventory();
        initByScenario();
    }

    void onUseItem(IReadOnlyItemData item)
    {
        if (!string.IsNullOrEmpty(item.Template.ActionSkillIdOnGet))
        {
            var actionSkill = G.FindActionSkillById(item.Template.ActionSkillIdOnGet, true);
            if (figure_.ActionReserve(actionSkill, ActionReserveType.Standard, ""))
            {
                playAction();
            }
        }
    }

    void onEquipItem(IReadOnlyItemData item)
    {
        send(new ChangeEquipmentResponse()
        {
            ItemId = item.Id,
            Method = ChangeEquipmentResponse.Types.MethodType.Equip,
        });
    }

    void onUnequipItem(IReadOnlyItemData item)
    {
        send(new ChangeEquipmentResponse()
        {
            ItemId = item.Id,
            Method = ChangeEquipmentResponse.Types.MethodType.Unequip,
        });
    }

    void onAddItemByParty(AddItemResponse res)
    {
        if (G.TryGetFigureExclusiveItemById(res.ItemTemplateId, out var info))
        {
            // 専用アイテムなら、対象キャラか確認して取得させる
            if (info.FigureTemplateIds.Contains(this.figure_.TemplateId))
            {
                AddItem(res.ItemTemplateId, res.Num);
            }
        }
    }

    bool hasActorCommand((int, ScenarioActorCommand) data) => figure_.IsSameFigureId(data.Item1);

    /// <summary>
    /// Death and leaving both funnel into leaveByOtherFigure, which does nothing unless the figure
    /// was searched or targeted.
    /// </summary>
    void onDeathOtherFigure(DeathResponse res) => leaveByOtherFigure(res.FigureId);

    void onLeaveFromWorldOtherFigure(LeaveFromWorldResponse res) => leaveByOtherFigure(res.FigureId);

    bool hasDamage(DamageResponse res) => figure_.IsSameFigureId(res.OwnerFigureId);

    bool hasLoseLife(LoseLifeCommand res) => figure_.IsSameFigureId(res.FigureId);

    /// <summary>
    /// A short-event hit bypasses CanSkillHit; otherwise the check runs with no hit parts.
    /// </summary>
    bool hasBeHit(BeHitCommand res) => res.HitFigureIds.Any(figure_.IsSameFigureId)
        && (res.ViaShortEvent || figure_.CanSkillHit(res.SkillContextId, ""));

    bool hasExecuteMapEvent(ExecuteMapEventCommand res) => res.FigureId.Any(figure_.IsSameFigureId);

    void onExecuteMapEvent(ExecuteMapEventCommand res) => executeMapEventIfNeeded(res.MapEventKey);

    /// <summary>
    /// Matches when this figure is either the owner or the partner of the ended collabo.
    /// </summary>
    bool hasCollaboEnd(CollaboEndEventResponse res) => figure_.IsSameFigureId(res.OwnerFigureId, res.PartnerFigureId);

    bool hasRest(RestResponse res) => res.FigureIds.Any(figure_.IsSameFigureId);

    /// <summary>
    /// Cooking results are matched by Hid, not figure id.
    /// </summary>
    bool hasCooking(CookingResponse res) => res.FigureHids.Any(id => id == figure_.Hid);

    bool hasUseActiveSkill(UseActiveSkillResponse res) => figure_.IsSameFigureId(res.TargetFigureId);
    #endregion
}
