/*
 * Holds one game figure (a character, monster or map object) as a protocol buffer message,
 * together with the runtime state the game needs each frame. The 21 numbered wire fields are read
 * by MergeFrom, written by WriteTo and sized by CalcSerializedSize, and these three must agree
 * field by field. Other members drive actions, reactions, hitback, damage, healing, debuff stacks
 * and debug text. They share per-type frame counters, the PointGauges list, the Status wrapper
 * over Statuses, and changeParams_. Those are built by Initialize, which must run before most
 * members are read, and Update then advances them once per frame.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed partial class FigureModel : global::Google.ProtocolBuffers.Message, IReadOnlyFigureModel, IRefreshMasterData {
    /// <summary>
    /// Bucket for how far a landing figure fell; UpdateOnGround picks it by comparing the fall
    /// against three config thresholds, and it stays None when the drop does not exceed the lowest
    /// one.
    /// </summary>
    public enum FallHeightType {
      None = 0,
      Low = 1,
      Middle = 2,
      High = 3,
    }

    public FigureModel() { }
    /// <summary>
    /// Used by every ParseFrom overload, so parsed models pass through Finish (an empty override
    /// here) before any bytes are merged in.
    /// </summary>
    public static FigureModel CreateInstance() {
      var model = new FigureModel();
      model.Finish();
      return model;
    }
    /// <summary>
    /// Unlike CreateInstance, this skips Finish.
    /// </summary>
    public static FigureModel CreateEmpty() { return new FigureModel(); }
    /// <summary>
    /// One shared static instance; since every data field is a public mutable field, a write to it
    /// is seen by every reader of DefaultInstance.
    /// </summary>
    public static FigureModel DefaultInstance { get { return defaultInstance; } }
    public override void Init() { }
    public override void Finish() { }

    /// <summary>
    /// Zero-pads the frame number to five digits for LogHeader: frame 42 becomes "00042".
    /// </summary>
    private const string FRAME_FORMAT_TEXT = "{0:00000}";
    private static readonly FigureModel defaultInstance = new FigureModel();
    /// <summary>
    /// The four elements that get a tagged stack gauge in Initialize and are cleared by
    /// ClearStackGauge; their order also fixes the order of those gauges in PointGauges.
    /// </summary>
    public static SkillElement[] DebuffElements = {
      SkillElement.Fire,
      SkillElement.Frost,
      SkillElement.Lightning,
      SkillElement.Poison,
    };
    public const int COOLDOWN_SLOT_NUM = 1;

    /// <summary>
    /// Merges into a fresh instance, so any field missing from the data keeps its field initializer
    /// (0, "", an empty list or a new sub-message).
    /// </summary>
    public static FigureModel ParseFrom(byte[] data) { FigureModel model = CreateInstance(); model.MergeFrom(data); return model;}
    public static FigureModel ParseFrom(global::System.IO.Stream input) { FigureModel model = CreateInstance(); model.MergeFrom(input); return model;}
    public static FigureModel ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input) { FigureModel model = CreateInstance(); model.MergeFrom(input); return model;}

        public static string DebugPlayerStatus;
  //---ここだけProtobuf外
  #region 外部書き換えあり
  public bool IsBornActioned;
  /// <summary>
  /// Written by ReceiveDamage on the hit that empties health and read by Death to report the
  /// killing element; like IsBornActioned it is not part of the wire format.
  /// </summary>
  public DamageResult DamageResultAtDeath;
  #endregion

    /// <summary>
    /// Serialized fields follow, declared in field-number order 1 to 21; the same numbers appear in
    /// MergeFrom tags, WriteTo and CalcSerializedSize.
    /// </summary>
    public int Hid = 0;
    public int Id = 0;
    public int TemplateId = 0;
    public int Level = 0;
    public int MaxHealth = 0;
    public int MaxStamina = 0;
    public int MaxLife = 0;
    public StatsData StatsData = new StatsData();
    /// <summary>
    /// Remaining lives; GiveLife caps it at MaxLife, LoseLife floors it at 0, and CanRevive needs
    /// it above 0.
    /// </summary>
    public int Life = 0;
    public InventoryData Inventory = new InventoryData();
    /// <summary>
    /// Backing list that FigureStatusData wraps in Initialize; Update ticks each entry and the
    /// change params are aggregated from the active ones.
    /// </summary>
    public List<StatusData> Statuses = new List<StatusData>();
    /// <summary>
    /// Loaded values are only used to recover current health; Initialize replaces the whole list,
    /// and gauges are found by type and optional tag through GetPointGauge.
    /// </summary>
    public List<PointGauge> PointGauges = new List<PointGauge>();
    public FigureRecord Record = new FigureRecord();
    public int PlayerId = 0;
    public int PartyId = 0;
    public FigureType FigureType = Game.FigureType.NoneFigureType;
    public FigureAttributeType Attribute = FigureAttributeType.NoneFigureAttributeType;
    public FigureRegionType RegionType = FigureRegionType.NoneFigureRegionType;
    public string MapEventKey = "";
    public int DropItemLottId = 0;
    public int DropItemSetId = 0;

    /// <summary>
    /// Each tag is field number times 8 plus wire type, so 66 = 8 * 8 + 2 is field 8 (StatsData) as
    /// a length-delimited message and 128 = 16 * 8 + 0 is field 16 as a varint. Numeric order of
    /// the cases does not matter to a C# switch.
    /// </summary>
    public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input) {
      uint tag;
      // ReadTag returns false at the end of the input, which ends the merge normally.
      while (input.ReadTag(out tag)) {
        switch(tag) {
          case 0: {
            throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            // An end-group tag ends this message when it is parsed as a nested group.
            if (global::Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
              return;
            }

            // Unknown fields are skipped and not stored, so a parse and re-serialize drops them.
            input.SkipField();
            break;
          }
          case 8: {
            input.ReadInt32(ref Hid);
        
            break;
          }
          case 16: {
            input.ReadInt32(ref Id);
            break;
          }
          case 24: {
            input.ReadInt32(ref TemplateId);
            break;
          }
          case 32: {
            input.ReadInt32(ref Level);
            break;
          }
          case 40: {
            input.ReadInt32(ref MaxHealth);
            break;
          }
          case 48: {
            input.ReadInt32(ref MaxStamina);
            break;
          }
          case 56: {
            input.ReadInt32(ref MaxLife);
            break;
          }
          case 66: {
            // Reads into the existing StatsData object rather than assigning a new one, so a field
            // already set in it stays unless the data overwrites it.
            input.ReadMessage(StatsData);
            break;
          }
          case 72: {
            input.ReadInt32(ref Life);
            break;
          }
          case 82: {
            input.ReadMessage(Inventory);
            break;
          }
          case 90: {
            // Repeated entries are added to the list, so merging twice into one model accumulates
            // statuses; the null guard recreates the list if it was cleared to null.
            if (Statuses == null) { Statuses = new List<StatusData>(); }
            input.ReadMessageArray(tag, Statuses, StatusData.CreateInstance);
            break;
          }
          case 98: {
            if (PointGauges == null) {
              PointGauges = new List<PointGauge>();

            }
            input.ReadMessageArray(tag, PointGauges, PointGauge.CreateInstance);
            break;
          }
          case 106: {
            input.ReadMessage(Record);
            break;
          }
          case 112: {
            input.ReadInt32(ref PlayerId);
            break;
          }
          case 120: {
            input.ReadInt32(ref PartyId);
            break;
          }
          case 128: {
            // Enums travel as varints and are read straight into the enum-typed field.
            input.ReadEnum(ref FigureType);
            break;
          }
          case 136: {
            input.ReadEnum(ref Attribute);
            break;
          }
          case 144: {
            input.ReadEnum(ref RegionType);
            break;
          }
          case 154: {
            // 154 = 19 * 8 + 2: field 19 as a length-delimited UTF-8 string.
            input.ReadString(ref MapEventKey);
            break;
          }
          case 160: {
            input.ReadInt32(ref DropItemLottId);
            break;
          }

          case 168: {
            input.ReadInt32(ref DropItemSetId);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Scalars and enums are written only when they differ from their defaults (0, None, ""), so a
    /// default value costs no bytes and a reader falls back to the field initializer. Fields go out
    /// in field-number order.
    /// </summary>
    public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output) {
      if (Hid != 0) {
        output.WriteInt32(1, Hid);
      }

      if (Id != 0) {
        output.WriteInt32(2, Id);
      }

      if (TemplateId != 0) {
        output.WriteInt32(3, TemplateId);
      }

      if (Level != 0) {
        output.WriteInt32(4, Level);
      }

      if (MaxHealth != 0) {
        output.WriteInt32(5, MaxHealth);
      }

      if (MaxStamina != 0) {
        output.WriteInt32(6, MaxStamina);
      }

      if (MaxLife != 0) {
        output.WriteInt32(7, MaxLife);
      }

      // Sub-messages are written whenever the reference is non-null, even when every field inside
      // them is default.
      if (StatsData != null) {
        output.WriteMessage(8, StatsData);
      }

      if (Life != 0) {
        output.WriteInt32(9, Life);
      }

      if (Inventory != null) {
        output.WriteMessage(10, Inventory);
      }

      // Repeated messages are written one tagged entry per element; an empty list writes nothing.
      if (Statuses != null) {
        output.WriteMessageArray(11, Statuses);
      }

      if (PointGauges != null) {
        output.WriteMessageArray(12, PointGauges);
      }

      if (Record != null) {
        output.WriteMessage(13, Record);
      }

      if (PlayerId != 0) {
        output.WriteInt32(14, PlayerId);
      }

      if (PartyId != 0) {
        output.WriteInt32(15, PartyId);
      }

      if (FigureType != Game.FigureType.NoneFigureType) {
        output.WriteEnum(16, (int) FigureType, FigureType);
      }

      if (Attribute != FigureAttributeType.NoneFigureAttributeType) {
        output.WriteEnum(17, (int) Attribute, Attribute);
      }

      if (RegionType != FigureRegionType.NoneFigureRegionType) {
        output.WriteEnum(18, (int) RegionType, RegionType);
      }

      // An empty key is omitted, matching the "" initializer a reader falls back to.
      if (MapEventKey != "") {
        output.WriteString(19, MapEventKey);
      }

      if (DropItemLottId != 0) {
        output.WriteInt32(20, DropItemLottId);
      }

      if (DropItemSetId != 0) {
        output.WriteInt32(21, DropItemSetId);
      }
    }

    /// <summary>
    /// Recomputed on every read, not cached; a large Statuses or PointGauges list is walked each
    /// time.
    /// </summary>
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must mirror WriteTo condition by condition and field number by field number; a field added
    /// to one and not the other makes the computed length disagree with the bytes actually written.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Hid != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, Hid);
      }

      if (Id != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, Id);
      }

      if (TemplateId != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(3, TemplateId);
      }

      if (Level != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(4, Level);
      }

      if (MaxHealth != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(5, MaxHealth);
      }

      if (MaxStamina != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(6, MaxStamina);
      }

      if (MaxLife != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(7, MaxLife);
      }

      if (StatsData != null) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(8, StatsData);
      }

      if (Life != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(9, Life);
      }

      if (Inventory != null) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(10, Inventory);
      }

      if (Statuses != null) {
        // Each element costs its own tag plus length prefix plus body, which is why repeated
        // fields are summed element by element rather than sized once.
        foreach (StatusData element in Statuses) {
          size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(11, element);
        }

      }

      if (PointGauges != null) {
        foreach (PointGauge element in PointGauges) {
          size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(12, element);
        }

      }

      if (Record != null) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(13, Record);
      }

      if (PlayerId != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(14, PlayerId);
      }

      if (PartyId != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(15, PartyId);
      }

      if (FigureType != Game.FigureType.NoneFigureType) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(16, (int) FigureType);
      }

      if (Attribute != FigureAttributeType.NoneFigureAttributeType) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(17, (int) Attribute);
      }

      if (RegionType != FigureRegionType.NoneFigureRegionType) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(18, (int) RegionType);
      }

      if (MapEventKey != "") {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(19, MapEventKey);
      }

      if (DropItemLottId != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(20, DropItemLottId);
      }

      if (DropItemSetId != 0) {
        size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(21, DropItemSetId);
      }

      return size;
    }

    /// <summary>
    /// Explicit implementations give read-only callers the same values as the public fields without
    /// letting them assign.
    /// </summary>
    int IReadOnlyFigureModel.Hid { get => Hid; }
    int IReadOnlyFigureModel.Id { get => Id; }
    int IReadOnlyFigureModel.TemplateId { get => TemplateId; }
    int IReadOnlyFigureModel.Level { get => Level; }
    int IReadOnlyFigureModel.MaxHealth { get => MaxHealth; }
    int IReadOnlyFigureModel.MaxStamina { get => MaxStamina; }
    int IReadOnlyFigureModel.MaxLife { get => MaxLife; }
    IReadOnlyStatsData IReadOnlyFigureModel.StatsData { get => StatsData; }
    int IReadOnlyFigureModel.Life { get => Life; }
    IReadOnlyInventoryData IReadOnlyFigureModel.Inventory { get => this.Inventory; }
    /// <summary>
    /// Each read builds a new list, so adding to or removing from the returned list never changes
    /// Statuses; the two list views are O(n) per access.
    /// </summary>
    List<IReadOnlyStatusData> IReadOnlyFigureModel.Statuses { get => Statuses.Select(x => x as IReadOnlyStatusData).ToList(); }
    List<IReadOnlyPointGauge> IReadOnlyFigureModel.PointGauges { get => PointGauges.Select(x => x as IReadOnlyPointGauge).ToList(); }
    IReadOnlyFigureRecord IReadOnlyFigureModel.Record { get => Record; }
    int IReadOnlyFigureModel.PlayerId { get => PlayerId; }
    int IReadOnlyFigureModel.PartyId { get => PartyId; }
    FigureType IReadOnlyFigureModel.FigureType { get => FigureType; }
    FigureAttributeType IReadOnlyFigureModel.Attribute { get => Attribute; }
    FigureRegionType IReadOnlyFigureModel.RegionType { get => RegionType; }
    string IReadOnlyFigureModel.MapEventKey { get => MapEventKey; }
    int IReadOnlyFigureModel.DropItemLottId { get => DropItemLottId; }



        int IReadOnlyFigureModel.DropItemSetId { get => DropItemSetId; }

    /// <summary>
    /// Window length JustAfterAction uses when an action condition leaves F at 0 or below: F = 0
    /// means 4 frames, F = 7 means 7.
    /// </summary>
    public int DEFAULT_JUST_ACTION_FRAME = 4;

    #region アクション制御
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ActionContext executedActionContext_ = default;
    /// <summary>
    /// Action currently running; set only by Action, and GetCurrentActionContext decides how long
    /// it still counts as current.
    /// </summary>
    public ActionContext ExecutedActionContext { get => executedActionContext_; private set { executedActionContext_ = value; } }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ActionContext nextActionContext_ = default;
    /// <summary>
    /// Reserved action waiting to be run; ActionReserve overwrites it by reservation rules, Action
    /// and ClearNextActionContext reset it to None.
    /// </summary>
    public ActionContext NextActionContext { get => nextActionContext_; private set { nextActionContext_ = value; } }
    /// <summary>
    /// 最新のノックバックデータ
    /// </summary>
    public HitbackResult LastHitbackResult { get; private set; }
    /// <summary>
    /// One counter per FrameRecordType, created lazily by updateFrame. A type with no counter yet
    /// counts as elapsed in hasElapsed and as inactive in hasActive, so a fresh figure can act and
    /// is not in combat.
    /// </summary>
    private Dictionary<FrameRecordType, FrameCounter> frameCounters_ = new ();
    #endregion
    #region 判定

    /// <summary>
    /// Set by UpdateInteraction, cleared by ClearInteractionContext; FoundInteraction is its
    /// IsValid flag.
    /// </summary>
    public InteractionContext InteractionContext { get; private set; }
    public bool FoundInteraction { get => InteractionContext.IsValid; }

    /// <summary>
    /// These three are also true when the counter was never created, since hasElapsed defaults to
    /// true.
    /// </summary>
    public bool IsActionRecoveryFrameOver { get => hasElapsed(FrameRecordType.ActionRecovery); }
    public bool IsActionFrameOver { get => hasElapsed(FrameRecordType.Action); }
    public bool IsNextActionFrameOver { get => hasElapsed(FrameRecordType.NextActionStart); }
    /// <summary>
    /// Both evaluate a master-defined condition code through hasActionCond, so frame windows,
    /// ground, status and hitback rules all apply.
    /// </summary>
    public bool CanActionByNpc { get => hasActionCond(Master.ActionCondCode.IfCanActionByNpc); }
    public bool CanAction { get => hasActionCond(Master.ActionCondCode.IfCanAction); }

    /// <summary>
    /// Needs the interaction condition code to pass and no active DenyInteraction status effect.
    /// </summary>
    public bool CanInteraction { get => hasActionCond(Master.ActionCondCode.IfCanInteraction) && !Status.HasStatusEffectActive(StatusAttributeType.DenyInteraction); }
    public void ClearInteractionContext() => InteractionContext = InteractionContext.None;
    /// <summary>
    /// 会話やUIを操作するインタラクションを更新。
    /// </summary>
    public bool UpdateInteraction(InteractionContext context) {
      // An empty key can never match, so it is rejected before scanning the table.
      if (string.IsNullOrEmpty(context.InteractionKey)) { return false; }

      // Scans every interaction entry in table order; duplicate keys are allowed, and the first
      // entry whose key, scope pattern and distance limit all pass is stored.
      foreach (var interactionInfo in G.InteractionInfos) {
        var condKey = context.InteractionKey == interactionInfo.Key;
        if (!condKey) { continue; }

        // Entries without their own scope pattern fall back to the configured default self
        // pattern.
        var scopePatternId = G.FigureConfig.DefaultInteractionSelfScopePatternId;
        if (!string.IsNullOrEmpty(interactionInfo.ScopePatternId)) {
          scopePatternId = interactionInfo.ScopePatternId;
        }
        // The pattern is tested on this figure with the context's figure as owner, so
        // owner-relative codes such as direction or same party refer to that other figure.
        condKey &= MatchScopePattern(scopePatternId, context.FigureId);

        // A limit of 0 or less disables the distance check; with a limit of 3, a distance of
        // exactly 3 passes and 3.1 fails.
        if (interactionInfo.LimitDistance > 0) {
          condKey &= context.Distance <= interactionInfo.LimitDistance;
        }



        // condKey is true here only if key, pattern and distance all held.
        if (condKey) {
          InteractionContext = context;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Tries the custom param id, then the base param id, then the generic ":Figure" id; the first
    /// id that yields a match wins and an empty string means no interaction is offered.
    /// </summary>
    public string GetInteractionKey(int figureId) {
      string interactionKey;
      if (tryGetInteractionKey(Template.CustomParamId, figureId, out interactionKey)) { return interactionKey; }
      if (tryGetInteractionKey(Template.BaseParamId, figureId, out interactionKey)) { return interactionKey; }
      if (tryGetInteractionKey(":Figure", figureId, out interactionKey)) { return interactionKey; }
      return string.Empty;
    }

    /// <summary>
    /// Within one param id the first info whose scope pattern matches wins, tested on this figure
    /// with figureId as owner; on failure the out value is an empty string.
    /// </summary>
    private bool tryGetInteractionKey(string figureParamId, int figureId, out string interactionKey) {
      if (G.TryGetFigureInteractionInfoById(figureParamId, out var interactionInfos)) {
        for (int i = 0; i < interactionInfos.Count; i++) {
          if (MatchScopePattern(interactionInfos[i].ScopePatternId, figureId)) {
            interactionKey = interactionInfos[i].InteractionKey;
            return true;
          }
        }
      }

      interactionKey = string.Empty;
      return false;
    }

    /// <summary>
    /// インタラクションが一致するかを判別。
    /// </summary>
    /// <param name="interactionKey">インタラクションキー</param>
    /// <returns>true: データあり</returns>
    public bool IsMatchingInteractionAvailable(string interactionKey) {
      // Without a stored interaction this is always false, whatever key is passed.
      if (FoundInteraction) {
        return InteractionContext.InteractionKey == interactionKey;
      }
      return false;
    }

    /// <summary>
    /// インタラクションが一致するかを判別。
    /// </summary>
    /// <param name="figureId">フィギュアID</param>
    /// <returns>true: データあり</returns>
    public bool IsMatchingInteractionAvailable(int figureId) {
      // The stored figure id must be valid too, so an interaction stored without a figure never
      // matches, even for an invalid figureId.
      if (FoundInteraction && UniqueId.IsValid(InteractionContext.FigureId)) {
        return InteractionContext.FigureId == figureId;
      }
      return false;
    }

    /// <summary>
    /// Chooses a frame test by the code's type and then ANDs shared gates: ground contact, extra
    /// options, no DenyAction effect, and not in hitback. IncF and DecF stretch or shrink the
    /// window: a counter of 10 frames with IncF 2 and DecF 5 is tested as elapsed after 7.
    /// </summary>
    private bool hasActionCond(Master.ActionCondCode code)
    {
      bool result = false;
      switch (code.Type)
      {
        // Any skips the frame test but still has to pass every gate below.
        case Master.ActionCondCode.Types.FrameType.Any:
          result = true;
          break;
        case Master.ActionCondCode.Types.FrameType.Action:
          result = hasElapsed(FrameRecordType.Action, true, code.IncF, code.DecF);
          break;
        // Unlike the elapsed tests, Inaction is false when no Action counter exists yet.
        case Master.ActionCondCode.Types.FrameType.Inaction:
          result = hasActive(FrameRecordType.Action);
          break;
        case Master.ActionCondCode.Types.FrameType.ActionRecovery:
          result = hasElapsed(FrameRecordType.ActionRecovery, true, code.IncF, code.DecF);
          break;
        case Master.ActionCondCode.Types.FrameType.NextActionStart:
          result = hasElapsed(FrameRecordType.NextActionStart, true, code.IncF, code.DecF);
          break;
        case Master.ActionCondCode.Types.FrameType.HitbackMove:
          // Needs hitback to be in progress as well as the move window to have elapsed.
          result = IsHitback && hasElapsed(FrameRecordType.HitbackMove, true, code.IncF, code.DecF);
          break;
        case Master.ActionCondCode.Types.FrameType.JustAfterAction:
          result = false;
          // The AfterAction counter is restarted at 0 by every Action, so this tests the window
          // right after an action began; with no action recorded yet it stays false.
          if (frameCounters_.TryGetValue(FrameRecordType.AfterAction, out var afterActionCounter))
          {
            result = afterActionCounter.HasActiveFrame(code.F > 0 ? code.F : DEFAULT_JUST_ACTION_FRAME);
          }
          break;
        default:
          // A FrameType without a case throws, so a new type added to the master needs a case
          // here.
          throw new Exception($"Invalid ActionCondCode FrameType. {code.Type}");
      }
      // The ground gate applies unless the code's OnGround flag resolves to false; true is its
      // default.
      if (code.OnGround.TrueFalseOrDefault(true))
      {
        result &= OnGround;
      }
      result &= hasActionExtraCond(code.Option);
      result &= !Status.HasStatusEffectActive(StatusAttributeType.DenyAction);
      // Hitback normally blocks actions, but HitbackMove codes already demanded IsHitback above,
      // so their own hitback is not counted against them.
      var hitback = IsHitback;
      if (code.Type == Master.ActionCondCode.Types.FrameType.HitbackMove)
      {
        // ノックバック可能フレーム中は 行動制御は無視
        hitback = false;
      }
      result &= !hitback;
      return result;
    }

    /// <summary>
    /// All options must hold; an empty list yields true, and option types with no case are ignored.
    /// </summary>
    private bool hasActionExtraCond(IReadOnlyList<Master.ActionExtraCond> options)
    {
      var result = true;
      // Read once so every option checks the same current action.
      var context = GetCurrentActionContext();
      foreach (var option in options)
      {
        switch (option.Type)
        {
          // Falling means not on ground, and OnGround is also true while levitating.
          case Master.ActionExtraCond.Types.CondType.IfFalling:
            result &= !OnGround;
            break;
          case Master.ActionExtraCond.Types.CondType.IfPartyPlanInProgress:
            result &= Party.PartyPlanInProgress;
            break;
          case Master.ActionExtraCond.Types.CondType.IfCanMoving:
            result &= CanMoving;
            break;
          case Master.ActionExtraCond.Types.CondType.IfStatus:
            result &= Status.HasStatusActive(option.Key);
            break;
          case Master.ActionExtraCond.Types.CondType.IfNotStatus:
            result &= !Status.HasStatusActive(option.Key);
            break;
          case Master.ActionExtraCond.Types.CondType.IfInteraction:
            result &= FoundInteraction;
            break;
          case Master.ActionExtraCond.Types.CondType.IfAfterAvoidance:
            // After-avoidance needs a valid current action carrying the AvoidanceAction attribute;
            // the NOT variant below passes when there is no current action at all.
            result &= context.IsValid && context.ActionSkill.ContainsSkillAttribute(SkillAttributeType.AvoidanceAction);
            break;
          case Master.ActionExtraCond.Types.CondType.IfNotAfterAvoidance:
            result &= !context.IsValid || !context.ActionSkill.ContainsSkillAttribute(SkillAttributeType.AvoidanceAction);
            break;
          case Master.ActionExtraCond.Types.CondType.IfActionSkill:
            // Compared against the option's Key, so the listed skill must be the one still counted
            // as current by GetCurrentActionContext.
            result &= context.ActionSkillId == option.Key;
            break;
          case Master.ActionExtraCond.Types.CondType.IfAlive:
            result &= IsAlive;
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// OR over the list: the first passing code returns true and an empty list yields false.
    /// GetCombatAction passes this overload to TryGetActionSkill.
    /// </summary>
    private bool hasActionCond(IReadOnlyList<Master.ActionCondCode> codes)
    {
      foreach (var code in codes)
      {
        if (hasActionCond(code))
        {
          return true;
        }
      }
      return false;
    }

    private int getRemainingFrame(FrameRecordType type)
    {
      if (frameCounters_.TryGetValue(type, out var counter))
      {
        return counter.RemainingFrame;
      }
      return 0;
    }
    #endregion
    #region 行動
    // 通常のアクション
    public void CancelActionFrame()
    {
      // Cancels only counters that already exist; Hitback, HitbackMove, AfterAction and Infight
      // are left running.
      cancelFrame(FrameRecordType.Action);
      cancelFrame(FrameRecordType.ActionRecovery);
      cancelFrame(FrameRecordType.NextActionStart);
    }

    /// <summary>
    /// HitbackMove is not cancelled here, but it only counts together with IsHitback.
    /// </summary>
    public void CancelHitbackFrame()
    {
      cancelFrame(FrameRecordType.Hitback);
    }

    /// <summary>
    /// Starts the Chance status for the template's ChanceFrame and returns that length; IsChance,
    /// GetHitbackLevel and the health gauge's regen condition all read this status.
    /// </summary>
    public int ChanceTime()
    {
      var chanceFrame = Template.ChanceFrame;
      Status.SetStatus("Chance", chanceFrame, 0, 0);
      return chanceFrame;
    }

    /// <summary>
    /// Decides which executed action still counts for chaining and condition checks. Walking
    /// actions stay current until NextActionStart elapses; other actions stay current while
    /// recovery runs, and a Standard action a little longer, inside the configured chain offset
    /// after recovery. Otherwise None is returned.
    /// </summary>
    public ActionContext GetCurrentActionContext()
    {
      // Computed before the branches; only the recovery-over branch uses it.
      var isStandardAction = ExecutedActionContext.Option.ReserveType == ActionReserveType.Standard;
      if (ExecutedActionContext.IsWalkingAction)
      {
        if (IsNextActionFrameOver)
        {
          return ActionContext.None;
        }
        else
        {
          return ExecutedActionContext;
        }
      }
      else if (IsActionRecoveryFrameOver)
      {
        // Only Standard reservations get the chain offset grace; Sequence and Reaction actions
        // drop to None as soon as recovery ends.
        if (isStandardAction && frameCounters_.TryGetValue(FrameRecordType.ActionRecovery, out var frameCounter))
        {
          if (FrameRecord.HasActiveFrame(frameCounter.CurrentFrame, frameCounter.ActiveFrame, G.PlayerConfig.ChainOffsetFrame))
          {
            return ExecutedActionContext;
          }
        }
        return ActionContext.None;
      }
      else
      {
        return ExecutedActionContext;
      }
    }

    /// <summary>
    /// Picks the first combat action node, in direction priority, for which TryGetActionSkill finds
    /// a skill under the current chain count and condition codes; default when none qualifies or
    /// the key has no nodes.
    /// </summary>
    public CombatActionResult GetCombatAction(string actionKey, ActionInputType inputType)
    {
      if (CombatActionData.TryGetCombatActions(actionKey, inputType, out var actionNodes))
      {
        // Direction of travel relative to facing, from the point one velocity step ahead.
        var dir = Direction.GetFourDirection(this.Position, this.Forward, this.Position + this.MoveVelocity);
        // Scores are MoveDir 3 while moving (0 when still), the exact travel direction 2, and 1
        // for Center and all others. The sort is stable, so ties keep data order: while moving, a
        // MoveDir node is tried before a Center node, and when still the Center node comes first.
        var ordered = actionNodes.OrderByDescending(data => {
            if (data.CombatAction.Dir == Directions.Center) {
              return 1;
            }
            else if (data.CombatAction.Dir == dir) {
              return 2;
            }
            else if (data.CombatAction.Dir == Directions.MoveDir) {
              return MoveVelocity.IsZero ? 0 : 3;
            }
            else {
              return 1;
            }
          });
        foreach (var node in ordered)
        {
          // Re-read for each node, but nothing in the loop changes it.
          var chainCount = GetCurrentActionContext().ChainCount;
          if (CombatActionData.TryGetActionSkill(node, chainCount, hasActionCond, out var actionSkill))
          {
            return new CombatActionResult(actionSkill.Id, node);
          }
        }
      }
      return default;
    }

    /// <summary>
    /// Replaces NextActionContext only when the reservation rules allow. Standard overwrites a
    /// pending Standard; Sequence overwrites a pending Sequence or Standard; any other type must
    /// strictly outweigh both the current and the pending action. A reaction of weight 5 against
    /// current 3 and pending 5 is refused, since 5 &gt; 5 is false.
    /// </summary>
    public bool ActionReserve(Master.ActionSkillTemplate actionSkill, ActionReserveOption opt)
    {
      var currentActionContext = GetCurrentActionContext();
      var overwrite = false;
      switch (opt.ReserveType)
      {
        case ActionReserveType.Standard:
          overwrite |= NextActionContext.Option.ReserveType == ActionReserveType.Standard;
          break;
        case ActionReserveType.Sequence:
          overwrite |= NextActionContext.Option.ReserveType == ActionReserveType.Sequence || NextActionContext.Option.ReserveType == ActionReserveType.Standard;
          break;
        default:
          overwrite |= hasHighActionWeight(opt.ActionWeight, currentActionContext.Option.ActionWeight) && hasHighActionWeight(opt.ActionWeight, NextActionContext.Option.ActionWeight);
          break;
      }

      if (overwrite)
      {
        // Keeps the current action's additional weight when it is positive and larger: current 4
        // and requested 2 makes the new reservation carry 4.
        var currentAdditionalActionWeight = currentActionContext.Option.AdditionalActionWeight;
        if (currentAdditionalActionWeight > 0 && currentAdditionalActionWeight > opt.AdditionalActionWeight)
        {
          opt.AdditionalActionWeight = currentActionContext.Option.AdditionalActionWeight;
        }
        // The new context starts from the current chain count; Action then raises or resets it.
        NextActionContext = new ActionContext(actionSkill.Id, opt, currentActionContext.ChainCount);
        return true;
      }
      return false;
    }

    public void ClearNextActionContext() => NextActionContext = ActionContext.None;

    /// <summary>
    /// Builds the option from the reserve type and action key, then uses the rule-based overload.
    /// </summary>
    public bool ActionReserve(Master.ActionSkillTemplate actionSkill, ActionReserveType reserveType = ActionReserveType.Standard, string actionKey = "")
    {
      var opt = new ActionReserveOption(reserveType);
      opt.ActionKey = actionKey;
      return ActionReserve(actionSkill, opt);
    }

    /// <summary>
    /// Standard reservation flagged for immediate use; still subject to the Standard overwrite
    /// rule.
    /// </summary>
    public bool ImmediateStandardActionReserve(Master.ActionSkillTemplate actionSkill, string actionKey = "")
    {
      var opt = new ActionReserveOption(ActionReserveType.Standard);
      opt.UseImmediateAction = true;
      opt.ActionKey = actionKey;
      return ActionReserve(actionSkill, opt);
    }

    /// <summary>
    /// Sequence reservation; immediate only when asked.
    /// </summary>
    public bool SequenceActionReserve(Master.ActionSkillTemplate actionSkill, bool immediate = false)
    {
      var opt = new ActionReserveOption(ActionReserveType.Sequence);
      opt.UseImmediateAction = immediate;
      return ActionReserve(actionSkill, opt);
    }

    /// <summary>
    /// Strict: equal weights never win.
    /// </summary>
    private static bool hasHighActionWeight(int actionWeightA, int actionWeightB) => actionWeightA > actionWeightB;

    /// <summary>
    /// Reactions reserve with their own weight, so they pass only against lighter current and
    /// pending actions.
    /// </summary>
    public bool ActionReserve(Master.FigureReaction reaction)
    {
      var opt = new ActionReserveOption(ActionReserveType.Reaction, reaction.ActionWeight);
      return ActionReserve(reaction.ActionSkill, opt);
    }

    /// <summary>
    /// Only the first status with the event, a play-action event and a skill id is used; its
    /// reservation result is returned even if it fails, and later statuses are not tried.
    /// </summary>
    public bool StatusReactionReserveIfNeeded(EventCondType type)
    {
      foreach (var status in Statuses)
      {
        if (status.HasStatusEvent(type) && status.ContainsPlayActionEvent(type) && !string.IsNullOrEmpty(status.ActionSkillId))
        {
          var actionSkill = G.FindActionSkillById(status.ActionSkillId, true);
          return SequenceActionReserve(actionSkill, true);
        }
      }
      return false;
    }

    /// <summary>
    /// False when the hit part has no body parts entry or no on-break skill; otherwise the result
    /// of a weighted Reaction reservation.
    /// </summary>
    public bool BreakPartsReactionReserveIfNeeded(string hitParts)
    {
      if (getBodyPartsInfo(hitParts, out var bodyPartsInfo))
      {
        if (string.IsNullOrEmpty(bodyPartsInfo.OnBreakPartsActionSkillId))
        {
          return false;
        }
        var actionSkill = G.FindActionSkillById(bodyPartsInfo.OnBreakPartsActionSkillId, true);
        var opt = new ActionReserveOption(ActionReserveType.Reaction, bodyPartsInfo.ActionWeight);
        return ActionReserve(actionSkill, opt);
      }
      return false;
    }

    /// <summary>
    /// Gate run before Action. A stamina-costing skill is refused on an empty stamina gauge. A
    /// skill that needs a free cooldown slot and finds none instead reserves the BurnoutByCooldown
    /// reaction when the figure has one, and then the return value tells whether that reaction was
    /// reserved, not whether the skill may run.
    /// </summary>
    public bool PreAction(ActionContext actionContext)
    {
      var skill = actionContext.ActionSkill;
      if (skill.ConsumeStamina > 0 && staminaGauge_.IsEmpty)
      {
        return false;
      }
      if (skill.ContainsSkillAttribute(SkillAttributeType.IfCooldownSlotEmpty) && !CooldownSlot.HasEmpty(actionContext.Option.ActionKey))
      {
        if (TryGetReaction("BurnoutByCooldown", out var reaction))
        {
          return ActionReserve(reaction);
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Starts the given action: restarts the AfterAction counter at 0, updates the chain count,
    /// sets the Action, NextActionStart and ActionRecovery counters, pays stamina, applies timed
    /// statuses, then commits it as executed and clears the reservation.
    /// </summary>
    public void Action(ActionContext nextActionContext)
    {
      var context = nextActionContext;
      var actionSkill = nextActionContext.ActionSkill;
      Logger.Info($"{actionSkill.Id}:{actionSkill.Name}. ({actionSkill.ActionFrame}:{actionSkill.RecoveryFrame}:{actionSkill.NextActionStartFrame}), ChainCount: {context.ChainCount}", "Action");
      //アクションの情報を更新
      updateFrame(FrameRecordType.AfterAction, 0);
      // Skills with no action frames neither change the chain count nor restart the Action
      // counter.
      if (actionSkill.ActionFrame > 0)
      {
        // ResetChain drops the chain to 0; any other skill raises it by one, so chain 2 becomes 3.
        if (actionSkill.ContainsSkillAttribute(SkillAttributeType.ResetChain))
        {
          context.ChainCount = 0;
        }
        else
        {
          context.ChainCount++;
        }
        // updateFrame overwrites an existing counter, so a new action restarts the window instead
        // of adding to it.
        updateFrame(FrameRecordType.Action, actionSkill.ActionFrame);

        if (actionSkill.ContainsSkillAttribute(SkillAttributeType.WalkingOnlyForAction)) {
          Status.SetStatus("WalkingOnly", actionSkill.ActionFrame, 0, 0);
        }
      }
      // Written even when the skill's value is 0.
      updateFrame(FrameRecordType.NextActionStart, actionSkill.NextActionStartFrame);
      if (actionSkill.RecoveryFrame > 0)
      {
        updateFrame(FrameRecordType.ActionRecovery, actionSkill.RecoveryFrame);
        // Stamina is only paid for skills with recovery frames; passing the recovery length as
        // interval frame holds regen back during recovery.
        ConsomeStamina(actionSkill.ConsumeStamina, actionSkill.RecoveryFrame);
        if (actionSkill.ContainsSkillAttribute(SkillAttributeType.ImmovableStatus)) {
          // Immovable is granted only while toughness remains, matching the Immovable property,
          // which also needs a non-empty toughness gauge.
          if (!toughnessGauge_.IsEmpty) {
            Status.SetStatus("Immovable", actionSkill.RecoveryFrame, 0, 0);
          }
        }
        if (actionSkill.ContainsSkillAttribute(SkillAttributeType.ReactionInvalidForAction)) {
          Status.SetStatus("ReactionInvalidForAction", actionSkill.RecoveryFrame, 0, 0);
        }
      }
      // Stored after the chain count change, so the next reservation inherits the updated count.
      ExecutedActionContext = context;
      NextActionContext = ActionContext.None;
    }
    #endregion
    #region ゲージ
    public void HealStamina(int healValue) {
      staminaGauge_.Add(healValue);
    }

    /// <summary>
    /// Does nothing out of combat or under ConsumeStaminaInvalid, so stamina is free while Infight
    /// is false.
    /// </summary>
    public void ConsomeStamina(int consomeValue, int intervalFrame = 0) {
      if (!Infight || Status.HasStatusEffectActive(StatusAttributeType.ConsumeStaminaInvalid)) {
        return;
      }

      staminaGauge_.Sub(consomeValue, intervalFrame);
      // Draining the gauge to empty this frame lengthens the regen wait to the configured empty
      // wait plus the interval frame.
      if (staminaGauge_.IsEmptyByCurrentFrame) {
        staminaGauge_.UpdateIntervalFrame(G.FigureConfig.DefaultStaminaHealWaitFrameWhenEmpty + intervalFrame);
      }
    }
    #endregion
    #region リアクション
    /// <summary>
    /// Looks in the custom param id's reactions first, then the base param id's, each preferring a
    /// plan-specific key. False when the key is empty, nothing matches, or the reaction's skill id
    /// is "None"; in that last case the out value is still the reaction, so callers must rely on
    /// the return value.
    /// </summary>
    public bool TryGetReaction(string reactionKey, out Master.FigureReaction reaction)
    {
      reaction = null;
      if (string.IsNullOrEmpty(reactionKey))
      {
        return false;
      }
      // Quick exit when neither param id has any reaction data.
      var hasSkillData = G.ExistsFigureReactionById(this.Template.BaseParamId) || G.ExistsFigureReactionById(this.Template.CustomParamId);
      if (!hasSkillData)
      {
        return false;
      }
      Master.FigureReaction figureReaction = null;
      if (G.ExistsFigureReactionById(this.Template.CustomParamId))
      {
        figureReaction = findReactionSkill(G.FindFigureReactionById(this.Template.CustomParamId, true), reactionKey);
      }
      if (figureReaction == null && G.ExistsFigureReactionById(this.Template.BaseParamId))
      {
        figureReaction = findReactionSkill(G.FindFigureReactionById(this.Template.BaseParamId, true), reactionKey);
      }
      if (figureReaction != null)
      {
        reaction = figureReaction;
      }
      // A "None" skill id marks a reaction that exists but plays nothing.
      return reaction != null && reaction.ActionSkillId != "None";
    }

    /// <summary>
    /// Two passes over the list: the plan-prefixed key first, then the bare key. With plan "Rage"
    /// and key "Hit" it looks for "Rage+Hit" before "Hit"; with no plan the first pass looks for
    /// "+Hit".
    /// </summary>
    private Master.FigureReaction findReactionSkill(IReadOnlyList<Master.FigureReaction> reactionData, string reactionKey)
    {
      var planActionReactionKey = this.CurrentPlan + "+" + reactionKey;
      foreach (var reaction in reactionData)
      {
        if (reaction.ReactionKey == planActionReactionKey)
        {
          return reaction;
        }
      }
      foreach (var reaction in reactionData)
      {
        if (reaction.ReactionKey == reactionKey)
        {
          return reaction;
        }
      }
      return null;
    }

    /// <summary>
    /// Same status selection as StatusReactionReserveIfNeeded, but returns the skill instead of
    /// reserving it.
    /// </summary>
    public bool TryGetReactionByStatus(EventCondType type, out Master.ActionSkillTemplate actionSkill)
    {
      actionSkill = null;
      foreach (var status in Statuses)
      {
        if (status.HasStatusEvent(type) && status.ContainsPlayActionEvent(type) && !string.IsNullOrEmpty(status.ActionSkillId))
        {
          actionSkill = G.FindActionSkillById(status.ActionSkillId, true);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True only when the hit part has an entry with an on-break skill id and the lookup returns a
    /// skill.
    /// </summary>
    public bool TryGetReactionByBreakParts(string hitParts, out Master.ActionSkillTemplate actionSkill)
    {
      actionSkill = null;
      if (getBodyPartsInfo(hitParts, out var bodyPartsInfo))
      {
        if (string.IsNullOrEmpty(bodyPartsInfo.OnBreakPartsActionSkillId))
        {
          return false;
        }
        actionSkill = G.FindActionSkillById(bodyPartsInfo.OnBreakPartsActionSkillId, true);
      }
      return actionSkill != null;
    }
    #endregion
    #region 被ダメージ判定
    /// <summary>
    /// Only the custom param id's table is consulted, and the whole list is scanned, so with
    /// duplicate part keys the last entry wins.
    /// </summary>
    private bool getBodyPartsInfo(string hitParts, out Master.FigureBodyPartsInfo bodyPartsInfo)
    {
      bodyPartsInfo = null;
      if (string.IsNullOrEmpty(hitParts) || !G.ExistsFigureBodyPartsInfoById(Template.CustomParamId))
      {
        return false;
      }
      var bodyPartsInfoData = G.FindFigureBodyPartsInfoById(Template.CustomParamId, true);
      foreach (var info in bodyPartsInfoData)
      {
        if (info.PartsKey == hitParts)
        {
          bodyPartsInfo = info;
        }
      }
      return bodyPartsInfo != null;
    }

    /// <summary>
    /// No hitback during chance, while immovable, or under HitbackInvalid. Otherwise a non-zero
    /// change-param shift is added and clamped to 1..5: level 4 shifted by 2 gives 5, level 2
    /// shifted by -3 gives 1. A zero shift returns the level unclamped.
    /// </summary>
    public HitbackLevel GetHitbackLevel(HitbackLevel hitbackLevel)
    {
      var enableHitback = !this.IsChance && !this.Immovable && !Status.HasStatusEffectActive(StatusAttributeType.HitbackInvalid);
      if (!enableHitback)
      {
        return HitbackLevel.NoneHitbackLevel;
      }
      if (changeParams_.HitbackLevel.Value != 0)
      {
        // Shifted as an integer first, so the clamp bounds the result to the level values 1 to 5.
        hitbackLevel = (HitbackLevel)((int)hitbackLevel + changeParams_.HitbackLevel.Value);
        hitbackLevel = (HitbackLevel)Math.Clamp((int)hitbackLevel, 1, 5);
      }
      return hitbackLevel;
    }

    /// <summary>
    /// Looks up hitback info by level in this order: base param id joined with "+" and the
    /// change-param hitback name, custom param id, base param id, then "Default". A
    /// KeyNotFoundException means not even the default table has this level.
    /// </summary>
    public Master.FigureHitbackInfo GetHitbackInfo(HitbackLevel hitbackLevel)
    {
      Master.FigureHitbackInfo figureHitbackInfo = null;
      var changeHitback = changeParams_.ChangeHitback.Value;
      if (figureHitbackInfo == null && !string.IsNullOrEmpty(changeHitback))
      {
        figureHitbackInfo = G.FindFigureHitbackInfoByIdAndHitbackLevel(this.Template.BaseParamId + "+" + changeHitback, hitbackLevel, false);
      }
      if (figureHitbackInfo == null)
      {
        figureHitbackInfo = G.FindFigureHitbackInfoByIdAndHitbackLevel(this.Template.CustomParamId, hitbackLevel, false);
      }
      if (figureHitbackInfo == null)
      {
        figureHitbackInfo = G.FindFigureHitbackInfoByIdAndHitbackLevel(this.Template.BaseParamId, hitbackLevel, false);
      }
      if (figureHitbackInfo == null)
      {
        figureHitbackInfo = G.FindFigureHitbackInfoByIdAndHitbackLevel("Default", hitbackLevel, false);
      }
      if (figureHitbackInfo == null)
      {
        throw new KeyNotFoundException($"GetHitbackInfo: 一致するデータが見つかりません。 HitbackLevel: {hitbackLevel}");
      }
      return figureHitbackInfo;
    }

    /// <summary>
    /// Hitback length is the sum of the animation frames, so [6, 10, 4] gives 20. A guarding figure
    /// pays stamina per level first; if that causes a guard crush, no hitback frames are applied
    /// and only the result is recorded.
    /// </summary>
    public HitbackResult Hitback(Master.FigureHitbackInfo hitbackInfo)
    {
      var hitbackResult = new HitbackResult() { FigureParamId = hitbackInfo.Id, HitbackLevel = hitbackInfo.HitbackLevel };
      var hitbackFrame = 0;
      foreach (var frame in hitbackInfo.AnimationFrame)
      {
        hitbackFrame += frame;
      }
      // Guard stamina applies only while stamina control is enabled, which Initialize turns off
      // for monsters.
      if (staminaGauge_.EnabledValueControl && IsGuard)
      {
        foreach (var target in G.FigureConfig.GuardHitbackConsumeStamina)
        {
          if (target.HitbackLevel == hitbackInfo.HitbackLevel)
          {
            ConsomeStamina(target.ConsumeStamina, hitbackFrame);
            // Guard crush needs the level's UseReaction flag and the stamina gauge emptied by this
            // very hit.
            hitbackResult.NeedGuardCrushReaction = target.UseReaction && StaminaGauge.IsEmptyByCurrentFrame;
            break;
          }
        }
      }
      // Hitback interrupts the current action and restarts the Hitback and HitbackMove counters.
      if (hitbackFrame > 0 && !hitbackResult.NeedGuardCrushReaction)
      {
        CancelActionFrame();
        updateFrame(FrameRecordType.Hitback, hitbackFrame);
        updateFrame(FrameRecordType.HitbackMove, hitbackInfo.MoveHorizontalFrame);
        var moveFrame = hitbackInfo.MoveHorizontalFrame;
        var invincibleFrame = 0;
        var ignoreCancelFrame = 0;
        // With hitback 20 and move 8: both flags give 28 invincible frames; unmoving only gives 12
        // with 8 passed as the status's third argument; moving only gives 8.
        if (hitbackInfo.MoveInvincible && hitbackInfo.UnmoveInvincible)
        {
          invincibleFrame = hitbackFrame + moveFrame;
        }
        else if (hitbackInfo.UnmoveInvincible)
        {
          invincibleFrame = hitbackFrame - moveFrame;
          ignoreCancelFrame = moveFrame;
        }
        else if (hitbackInfo.MoveInvincible)
        {
          invincibleFrame = moveFrame;
        }
        // Zero or negative lengths add no status.
        if (invincibleFrame > 0)
        {
          Status.SetStatus("Invincible", invincibleFrame, ignoreCancelFrame, 0);
        }
      }
      LastHitbackResult = hitbackResult;
      return LastHitbackResult;
    }

    /// <summary>
    /// Recorded for the LastHitFigure scope.
    /// </summary>
    public void HitSkill(int hitFigureId) {
      LastHitFigureId.Set(hitFigureId);
    }

    /// <summary>
    /// Any damage refreshes combat state. Rate-based damage stops there; other damage heals by
    /// damage times SuckBloodRate, rounded up, whenever that rate is not exactly 1: 30 damage at
    /// 0.2 heals 6.
    /// </summary>
    public void Damaged(int damage, bool isRateDamage) {
      UpdateInfight();
      if (isRateDamage) {
        return;
      }
      var suckBloodRate = changeParams_.SuckBloodRate.Value;
      if (suckBloodRate != 1) {
        ReceiveHeal(GameMath.CeilingToPositive(damage * suckBloodRate));
      }
    }
    #region ダメージ計算
    /// <summary>
    /// Fills the attacker side of an attack: per element, the attack value from getBaseParam and
    /// the damage rate from change params, plus a backstab multiplier. Merge combines them with
    /// whatever params the caller already set.
    /// </summary>
    public AttackInfo CreateAttackInfo(AttackInfo attackInfo) {
      var standardAttackParam = new AttackParam() { Attack = getBaseParam(BaseParamType.StandardAttack), AttackDamageRate = changeParams_.StandardAttackDamageRate.Value };
      var magicAttackParam = new AttackParam() { Attack = getBaseParam(BaseParamType.MagicAttack), AttackDamageRate = changeParams_.MagicAttackDamageRate.Value };
      var fireAttackParam = new AttackParam() { Attack = getBaseParam(BaseParamType.FireAttack), AttackDamageRate = changeParams_.FireAttackDamageRate.Value };
      var frostAttackParam = new AttackParam() { Attack = getBaseParam(BaseParamType.FrostAttack), AttackDamageRate = changeParams_.FrostAttackDamageRate.Value };
      var lightningAttackParam = new AttackParam() { Attack = getBaseParam(BaseParamType.LightningAttack), AttackDamageRate = changeParams_.LightningAttackDamageRate.Value };

      // Stays 1 unless the attack is a backstab.
      var extraAttackDamageRate = 1f;
      if (attackInfo.IsBackstabAttack) {
        extraAttackDamageRate = changeParams_.BackstabAttackDamageRate.Value;
      }
      var attackParams = new AttackInfo.AttackParams()
      {
        StandardAttack = standardAttackParam,
        MagicAttack = magicAttackParam,
        FireAttack = fireAttackParam,
        FrostAttack = frostAttackParam,
        LightningAttack = lightningAttackParam,
        ExtraAttackDamageRate = extraAttackDamageRate,
      };

      attackInfo.Params = attackInfo.Params.Merge(attackParams);
      return attackInfo;
    }

    /// <summary>
    /// Turns a stat of this figure into pure fixed damage: ceil(stat * power * fixedDamageRate).
    /// With maximum health 500, power 0.1 and rate 1 it deals 50. None selects maximum health.
    /// </summary>
    public AttackInfo CalcDamageByRate(BaseParamType baseParamType, float power, SkillElement skillElement, float fixedDamageRate = 1) {
      if (baseParamType == BaseParamType.NoneBaseParamType) {
        baseParamType = BaseParamType.MaximumHealth;
      }
      var baseParam = (float)getBaseParam(baseParamType);
      var value = baseParam * power;
      return new AttackInfo() {
        Params = new AttackInfo.AttackParams { FixedDamage = GameMath.CeilingToPositive(value * fixedDamageRate), ExtraAttackDamageRate = 1 },
        SkillElement = skillElement,
      };
    }

    /// <summary>
    /// Receiver-side multiplier: general hurt rate, times the hit part's DamageRate, times (1 -
    /// guard cut) floored at 0. Rate 1.0, part 1.5 and cut 0.6 give 0.6; a cut of 1 or more gives
    /// 0.
    /// </summary>
    private float calcHurtDamageRate(string hitParts, SkillElement elem) {
      var hurtDamageRate = changeParams_.HurtDamageRate.Value;
      if (getBodyPartsInfo(hitParts, out var bodyPartsInfo)) {
        hurtDamageRate *= bodyPartsInfo.DamageRate;
      }
      var totalCutRate = 0f;
      if (IsGuard) {
        totalCutRate += changeParams_.HurtDamageCutRateByGuard.Value;
      }
      return hurtDamageRate * Math.Max(1 - totalCutRate, 0);
    }

    /// <summary>
    /// Per-element damage before receiver rates. Only ExtraAttack counts unless the skill has a
    /// positive SkillAttackDamageRate, which adds Attack. The defense is this figure's own.
    /// </summary>
    private float calcAttackDamage(AttackInfo.AttackParams attackParams, SkillElement elem)
    {
      var attackParam = attackParams.GetAttackParam(elem);
      var extraAttack = attackParam.ExtraAttack;
      if (attackParams.SkillAttackDamageRate > 0)
      {
        extraAttack = attackParam.Attack + attackParam.ExtraAttack;
      }
      var defense = getBaseParam(SkillElementToDefense(elem));
      var hurtDamageRate = changeParams_.GetHurtDamageRate(elem);
      // The guarantee keeps heavy defense from zeroing damage: attack 100, defense 80 and
      // guarantee 0.3 give max(20, 30) = 30 before the rate multipliers.
      return Math.Max((extraAttack - defense), extraAttack * G.FigureConfig.LowestDamageGuaranteeRate) * attackParam.AttackDamageRate * hurtDamageRate;
    }

    /// <summary>
    /// Receives a hit: per-element damage, receiver rates, fixed damage, invalidation, then the
    /// health gauge change with death-avoidance, and a result describing what happened. All five
    /// element damages are computed even though one element uses just one of them.
    /// </summary>
    public DamageResult ReceiveDamage(AttackInfo attackInfo, DamageOption opt) {
      // 属性ごとのダメージ計算
      var standardAttackDamage = calcAttackDamage(attackInfo.Params, SkillElement.Standard);
      var magicAttackDamage = calcAttackDamage(attackInfo.Params, SkillElement.Magic);
      var fireAttackDamage = calcAttackDamage(attackInfo.Params, SkillElement.Fire);
      var frostAttackDamage = calcAttackDamage(attackInfo.Params, SkillElement.Frost);
      var lightningAttackDamage = calcAttackDamage(attackInfo.Params, SkillElement.Lightning);
      var baseDamage = 0f;
      // Elements with no case here leave baseDamage at 0, so only FixedDamage applies.
      switch (attackInfo.SkillElement) {
        case SkillElement.Standard:
          baseDamage = standardAttackDamage;
          logByDamage($"StandardDamage: {standardAttackDamage}");
          break;
        case SkillElement.All:
          baseDamage = standardAttackDamage + magicAttackDamage + fireAttackDamage + frostAttackDamage + lightningAttackDamage;
          logByDamage($"AllDamage: {baseDamage}");
          break;
        case SkillElement.Magic:
          baseDamage = magicAttackDamage;
          logByDamage($"MagicDamage: {magicAttackDamage}");
          break;
        case SkillElement.Fire:
          baseDamage = fireAttackDamage;
          logByDamage($"FireDamage: {fireAttackDamage}");
          break;
        case SkillElement.Frost:
          baseDamage = frostAttackDamage;
          logByDamage($"FrostDamage: {frostAttackDamage}");
          break;
        case SkillElement.Lightning:
          baseDamage = lightningAttackDamage;
          logByDamage($"LightningDamage: {lightningAttackDamage}");
          break;
      }

      // ダメージ計算
      var attackDamageRate = attackInfo.Params.AttackDamageRate;
      // Total = floor(base damage * attack rate * hurt rate) + FixedDamage; the fixed part is not
      // scaled by either rate.
      var hurtDamageRate = calcHurtDamageRate(opt.HitParts, attackInfo.SkillElement);
      var attackDamage = GameMath.FloorToPositive(baseDamage * attackDamageRate * hurtDamageRate);
      logByDamage($"attackDamage: {attackDamage} = {baseDamage} x {attackDamageRate} x {hurtDamageRate}");

      var damageIncludeFixed = attackDamage + attackInfo.Params.FixedDamage;
      logByDamage($"TotalDamage: {damageIncludeFixed} = {attackDamage} + {attackInfo.Params.FixedDamage}");
      // Zeroed under DamageInvalid, when already dead, or when the option asks to spare a dying
      // figure.
      if (Status.HasStatusEffectActive(StatusAttributeType.DamageInvalid) || IsDeath || (opt.WhenNotDying && IsDying))
      {
        damageIncludeFixed = 0;
      }

      // 致命的ダメージが入る前の死亡状態を取得
      var currentDeathMoment = IsDeathMoment;
      // 致命的ダメージが入る前の死ぬ前状態を取得
      var currentDyingMoment = IsDying;
      // Health already at zero: the gauge is left alone.
      if (IsDeathMoment)
      {
        // NOP
      }
      // 致命的ダメージが入る前が『完全に死んでいない』かつ、一定以上のダメージ、かつ、死亡回避状態 では、体力を1残して、死ぬ前状態を有効
      else if (!opt.DyingInvalid &&
        !healthGauge_.OverflowValue(damageIncludeFixed) &&
        Status.HasStatusEffectActive(StatusAttributeType.AvoidDeath) &&
        !IsDying)
      {
        // Pinning health at 1 under AvoidDeath is exactly the state IsDying reads.
        healthGauge_.Set(1);
      }
      else
      {
        healthGauge_.Sub(damageIncludeFixed);
      }
      // 死ぬ前状態を新たに獲得したか
      var acquiredDying = !currentDyingMoment && IsDying;
      // On entering the dying state, short DamageInvalid and Invincible statuses and the Dying
      // status are set; updateStatuses removes Dying once IsDying turns false.
      if(acquiredDying)
      {
        Status.SetStatus("DamageInvalid", 1);
        Status.SetStatus("Invincible", 90, 1);
        Status.SetStatus("Dying");
      }

      // IsDeathMoment is true only for the call that takes health from non-empty to empty, not for
      // later hits on a dead figure.
      var damageResult = new DamageResult()
      {
        Damage = damageIncludeFixed,
        SkillElement = attackInfo.SkillElement,
        IsBackstabAttack = attackInfo.IsBackstabAttack,
        IsBlockedAttack = IsGuard,
        IsDeathMoment = !currentDeathMoment && IsDeathMoment,
        IsDyingMoment = acquiredDying,
      };
      if (damageResult.IsDeathMoment)
      {
        // Kept for Death, which reports this result's element.
        DamageResultAtDeath = damageResult;
      }
      return damageResult;
    }

    /// <summary>
    /// Combat bookkeeping after a hit: ignores zero damage and invalid attackers, refreshes combat,
    /// records the attacker's party and registers the attacker for hate while in combat.
    /// </summary>
    public void UpdateAfterReceiveDamage(DamageResult damageInfo, int attackerFigureId) {
      if (damageInfo.Damage <= 0 || !UniqueId.IsValid(attackerFigureId)) { return; }
      // Non-enemy attackers are ignored until health is at or below the configured ratio.
      if (!IsEnemy(attackerFigureId) && healthGauge_.ValueRatio > G.FigureConfig.NonHostileHealthRatio) { return; }

      UpdateInfight();

      // Recording the party makes IsEnemy treat all of its members as enemies from now on.
      var attacker = Field.Instance.GetFigure(attackerFigureId);
      if (attacker.Party.IsValid) {
        AddAttackerPartyId(attacker.PartyId);
      }

      if (Infight) {
        UpdateEnemySearchData(attackerFigureId);
      }
    }

    private void logByDamage(string text) => Logger.Info(text, "ReceiveDamage");

    /// <summary>
    /// Covers the five damage elements; other values such as Poison or All throw.
    /// </summary>
    public static BaseParamType SkillElementToDefense(SkillElement skillElement) {
      switch (skillElement) {
        case SkillElement.Standard: {
          return BaseParamType.StandardDefense;
        }
        case SkillElement.Magic: {
          return BaseParamType.MagicDefense;
        }
        case SkillElement.Fire: {
          return BaseParamType.FireDefense;
        }
        case SkillElement.Frost: {
          return BaseParamType.FrostDefense;
        }
        case SkillElement.Lightning: {
          return BaseParamType.LightningDefense;
        }
        default: {
          throw new Exception($"Not Found Defense ParamType. SkillElement: {skillElement}");
        }
      }
    }
    #endregion
    #region 被ヒット判定
    /// <summary>
    /// Multiplier this figure applies as an attacker to toughness damage.
    /// </summary>
    public float CalcToughnessAttackRate() {
      return changeParams_.ToughnessAttackRate.Value;
    }

    /// <summary>
    /// ceil((stat + HealFixed) * HealRate * power): stat 200, fixed 10, rate 1.2 and power 0.5 give
    /// 126.
    /// </summary>
    public int CalcHeal(BaseParamType baseParamType, float power) {
      if (baseParamType == BaseParamType.NoneBaseParamType) {
        baseParamType = BaseParamType.MaximumHealth;
      }
      var baseParam = getBaseParam(baseParamType);
      var healRate = changeParams_.HealRate.Value;
      var healFixed = changeParams_.HealFixed.Value;
      return GameMath.CeilingToPositive((baseParam + healFixed) * (healRate * power));
    }

    /// <summary>
    /// Negative input heals nothing. The returned amount is what was passed to the gauge, before
    /// the gauge caps it at its maximum.
    /// </summary>
    public int ReceiveHeal(int baseHeal, bool isPotion = false) {
      var value = Math.Max(baseHeal, 0);
      if (isPotion) {
        var healRateWithPotion = changeParams_.HealRateWithPotion.Value;
        var healFixedWithPotion = changeParams_.HealFixedWithPotion.Value;
        // Potion heals add the fixed bonus first, then scale: 40 with fixed 10 and rate 1.5 gives
        // 75.
        value = GameMath.CeilingToPositive((value + healFixedWithPotion) * healRateWithPotion);
      }
      healthGauge_.Add(value);
      return value;
    }

    /// <summary>
    /// Attacker-side stack strength per debuff element, read from equipment.
    /// </summary>
    public DebuffStackInfo CreateDebuffDamageInfo() {
      return new DebuffStackInfo()
      {
        FireStackValue = getBaseParam(BaseParamType.FireStackValue),
        FrostStackValue = getBaseParam(BaseParamType.FrostStackValue),
        LightningStackValue = getBaseParam(BaseParamType.LightningStackValue),
        PoisonStackValue = getBaseParam(BaseParamType.PoisonStackValue),
      };
    }

    /// <summary>
    /// Covers only the four debuff elements; any other value throws.
    /// </summary>
    public static BaseParamType SkillElementToStackResistance(SkillElement skillElement) {
      switch (skillElement) {
        case SkillElement.Fire: {
          return BaseParamType.FireStackResistance;
        }
        case SkillElement.Frost: {
          return BaseParamType.FrostStackResistance;
        }
        case SkillElement.Lightning: {
          return BaseParamType.LightningStackResistance;
        }
        case SkillElement.Poison: {
          return BaseParamType.PoisonStackResistance;
        }
        default: {
          throw new Exception($"Not Found Resistance ParamType. SkillElement: {skillElement}");
        }
      }
    }

    /// <summary>
    /// Adds debuff stack to this figure's gauge for one element. When the gauge fills, the
    /// element's debuff status starts if not already active, non-player-party figures get a larger
    /// max, and the gauge empties again.
    /// </summary>
    public DebuffStackResult TakeDebuffStack(DebuffStackInfo info, SkillElement skillElement, int baseStackValue, float stackValueRate) {
      // Listing the element, or All, in DebuffStackInvalid makes the figure immune.
      if (changeParams_.DebuffStackInvalid.Value.Contains(skillElement) || changeParams_.DebuffStackInvalid.Value.Contains(SkillElement.All)) {
        return DebuffStackResult.None;
      }

      // Stack strength comes from the attacker's info, scaled by stackValueRate; baseStackValue is
      // added unscaled.
      var stackValue = info.GetStackValueBySkillElement(skillElement);
      if (baseStackValue == 0 && stackValue == 0) {
        return DebuffStackResult.None;
      }

      var stackGauge = GetPointGauge(PointGaugeType.StackGauge, skillElement.ToString());
      // A full gauge takes no more stack.
      if (stackGauge.IsFull) {
        return DebuffStackResult.None;
      }

      var resistanceType = SkillElementToStackResistance(skillElement);
      var resistance = getBaseParam(resistanceType);
      var reduce = 1f - GameMath.ConverToPercent(resistance);
      // (40 * 1.5 + 10) with reduce 0.75 is 52.5, floored to 52; negative results floor to 0.
      var calcStackValue = GameMath.FloorToPositive((stackValue * stackValueRate + baseStackValue) * reduce);
      stackGauge.Add(calcStackValue);
      logByDebuffStack($"Calc: ({stackValue} x {stackValueRate} + {baseStackValue}) * {reduce} = {calcStackValue} [{stackGauge.Value}/{stackGauge.MaxValue}]");

      var debuffStackResult = new DebuffStackResult()
      {
        StackValue = calcStackValue,
        StackFull = stackGauge.IsFull,
        SkillElement = skillElement,
      };
      // The result already records StackFull before the gauge is emptied below.
      if (stackGauge.IsFull) {
        logByDebuffStack($"Debuff Stack Full. Element: {skillElement}");
        var debuffSetting = G.FigureConfig.GetDebuffSetting(skillElement);
        var statusTemplateId = StatusData.GetStatusTemplateIdBySkillElement(skillElement);

        // 状態異常にする
        if (!Status.HasStatusActive(statusTemplateId)) {
          logByDebuffStack($"Debuffed. Status: {statusTemplateId}");
          Status.SetStatus(statusTemplateId, debuffSetting.ActiveFrame);
        }

        // MaxStackValue更新
        if (!Party.ContainsPlayer && debuffSetting.MaxStackValueIncMultiplier > 0) { // Play側のキャラはしない
          // Grows from the fixed max, not the current max, so repeated fills never compound: fixed
          // 100 with multiplier 1.5 sets 150 every time.
          stackGauge.SetMax(GameMath.FloorToPositive(stackGauge.FixedMaxValue * debuffSetting.MaxStackValueIncMultiplier));
        }

        // Emptied so stacking starts over after the debuff triggers.
        stackGauge.EmptyValue();
      }
      return debuffStackResult;
    }

    /// <summary>
    /// Throws for non-debuff elements, as getStackGauge does.
    /// </summary>
    public void EmptyDebuffStack(SkillElement elem) {
      getStackGauge(elem).EmptyValue();
    }

    private void logByDebuffStack(string text) => Logger.Info(text, "DebuffStack");

    /// <summary>
    /// 部位の耐久値にダメージを与え、その部位が破壊された瞬間であればtrueを返す
    /// </summary>
    /// <param name="damage">ダメージ量（パーツ耐久値に対するダメージ）</param>
    /// <param name="hitParts">パーツキー</param>
    public bool ReceiveDamageByBreakParts(int damage, string hitParts) {
      // Parts with zero health never get a gauge in Initialize and are skipped here by the same
      // check.
      var result = false;
      if (getBodyPartsInfo(hitParts, out var bodyPartsInfo) && bodyPartsInfo.Health > 0) {
        var gauge = GetPointGauge(PointGaugeType.BreakPartsHealthGauge, hitParts);
        var checkEmpty = gauge.IsEmpty;
        var factor = 1f;
        // Per-part multiplier from change params; parts without one take damage unscaled.
        if (changeParams_.HurtDamageRateByParts.Value.TryGetValue(hitParts, out var rate)) {
          factor = rate; // パーツ割合
        }
        var calcDamage = GameMath.CeilingToPositive(damage * factor);
        gauge.Sub(calcDamage);
        // True only for the hit that takes the gauge to empty; hits on an already empty gauge
        // return false.
        result = !checkEmpty && gauge.IsEmpty;
        Logger.Info($"ReceiveDamage By BreakParts. Damage: {damage} x {factor} = {calcDamage}", "ReceiveDamageByBreakParts");
      }

      return result;
    }

    /// <summary>
    /// Toughness only takes damage when the figure is immovable or has the ToughnessBody attribute:
    /// ceil(value * receiver rate * attacker rate).
    /// </summary>
    public void TakeToughnessDamage(int toughnessValue, float attackRate) {
      if (Status.HasStatusEffectActive(StatusAttributeType.ToughnessDamageInvalid)) { return; }

      // 10 * 1.5 * 0.8 = 12 points of toughness lost.
      if (Immovable || ContainsAttribute(FigureAttributeType.ToughnessBody)) {
        var toughnessRate = changeParams_.ToughnessDamage.Value;
        var toughnessDamageValue = GameMath.CeilingToPositive(toughnessValue * toughnessRate * attackRate);
        Logger.Info($"TakeToughnessDamage. ToughnessDamage: {toughnessValue} x {toughnessRate} x {attackRate} = {toughnessDamageValue}", "TakeToughnessDamage");
        toughnessGauge_.Sub(toughnessDamageValue);
      }
    }

    /// <summary>
    /// Refills toughness completely as soon as it breaks.
    /// </summary>
    public void OnToughnessEmpty() {
      toughnessGauge_.FullValue();
    }
    #endregion
    #endregion
    #region ログ
    public string LogName => $"{this.Id}:{this.Template.Name}";
    /// <summary>
    /// Frame 42 for figure 7 yields "[00042][7:" followed by the template name and "]".
    /// </summary>
    public string LogHeader => $"[{string.Format(FRAME_FORMAT_TEXT, Field.Frame)}][{LogName}]";

    /// <summary>
    /// Lists every FrameRecordType, with 0 for types that have no counter yet.
    /// </summary>
    public Dictionary<FrameRecordType, int> DebugFrameInfo {
      get {
        var dic = new Dictionary<FrameRecordType, int> { };
        foreach (FrameRecordType type in Enum.GetValues(typeof(FrameRecordType))) {
          dic[type] = 0;
          if (frameCounters_.TryGetValue(type, out var counter)) {
            dic[type] = counter.RemainingFrame;
          }
        }
        return dic;
      }
    }

    /// <summary>
    /// Sorted by current hate, highest first; "O" marks the figure this one is targeting.
    /// </summary>
    public List<string> DebugHateTexts {
      get {
        var list = new List<string>();
        foreach (var kv in enemySearchData_.OrderByDescending(kv => this.getHateValue(kv.Key))) {
          var figureId = kv.Key;
          var figure = Field.Instance.GetFigure(figureId);
          list.Add($"{figureId}:{figure.Template.Name}:{getHateValue(figureId)}:" + (IsSameTargetFigureId(figureId) ? "O" : "X"));
        }
        return list;
      }
    }

    /// <summary>
    /// Attack, defense and stack resistance per element, with separator lines between the groups.
    /// </summary>
    public List<string> DebugBaseParam {
      get {
        var list = new List<string>();
        list.Add($"攻撃力[無]: {getBaseParam(BaseParamType.StandardAttack)}");
        list.Add($"攻撃力[魔]: {getBaseParam(BaseParamType.MagicAttack)}");
        list.Add($"攻撃力[炎]: {getBaseParam(BaseParamType.FireAttack)}");
        list.Add($"攻撃力[氷]: {getBaseParam(BaseParamType.FrostAttack)}");
        list.Add($"攻撃力[雷]: {getBaseParam(BaseParamType.LightningAttack)}");
        list.Add($"-----");
        list.Add($"防御力[無]: {getBaseParam(BaseParamType.StandardDefense)}");
        list.Add($"防御力[魔]: {getBaseParam(BaseParamType.MagicDefense)}");
        list.Add($"防御力[炎]: {getBaseParam(BaseParamType.FireDefense)}");
        list.Add($"防御力[氷]: {getBaseParam(BaseParamType.FrostDefense)}");
        list.Add($"防御力[雷]: {getBaseParam(BaseParamType.LightningDefense)}");
        list.Add($"-----");
        list.Add($"耐性力[炎]: {getBaseParam(BaseParamType.FireStackResistance)}");
        list.Add($"耐性力[氷]: {getBaseParam(BaseParamType.FrostStackResistance)}");
        list.Add($"耐性力[雷]: {getBaseParam(BaseParamType.LightningStackResistance)}");
        list.Add($"耐性力[毒]: {getBaseParam(BaseParamType.PoisonStackResistance)}");
        return list;
      }
    }

    /// <summary>
    /// Active statuses only.
    /// </summary>
    public List<string> DebugStatusTexts {
      get {
        var list = new List<string>();
        foreach (var status in Statuses) {
          if (status.Active) {
            list.Add($"[{status.TemplateId}] Frame: {status.ElapsedFrame}/{status.ActiveFrame}, Count: {status.Count}");
          }
        }
        return list;
      }
    }

    /// <summary>
    /// Tag is shown only for tagged gauges such as stack and part gauges.
    /// </summary>
    public List<string> DebugPointGaugeTexts {
      get {
        var list = new List<string>();
        foreach (var gauge in PointGauges) {
          list.Add($"[{gauge.GaugeType}]" + (string.IsNullOrEmpty(gauge.Tag) ? string.Empty : $"[{gauge.Tag}]") + $" {gauge.Value}/{gauge.MaxValue}");
        }
        return list;
      }
    }

    public List<string> DebugInventoryTexts {
      get {
        var list = new List<string>();
        foreach (var item in Inventory.ItemBox.Items) {
          list.Add($"[{item.Template.Name}] Count: {item.Count}/{item.MaxCount}");
        }
        return list;
      }
    }

    /// <summary>
    /// Distance rounded to one decimal, halves away from zero.
    /// </summary>
    public List<string> DebugAroundFigureTexts {
      get {
        var list = new List<string>();
        foreach (var figure in aroundSearchDataList_) {
          list.Add($"[{figure.Figure.Template.Name}:{figure.FigureId}] Visible: {figure.IsVisible} InSight: {figure.InSight} Dist: {Math.Round(figure.Distance, 1, MidpointRounding.AwayFromZero)}");
        }
        return list;
      }
    }

    /// <summary>
    /// Returns one labelled group chosen by param; an unknown label returns an empty list.
    /// </summary>
    public List<string> DebugChangeParamText(string param) {
      var list = new List<string>();
      switch (param) {
        case "基本": {
          list.Add("[基本]");
          list.Add(changeParams_.HealthRate.ToDisplayText());
          list.Add(changeParams_.HealthFixed.ToDisplayText());
          break;
        }
        case "攻撃力": {
          list.Add("[攻撃力]");
          list.Add(changeParams_.StandardAttackRate.ToDisplayText());
          list.Add(changeParams_.StandardAttackFixed.ToDisplayText());
          list.Add(changeParams_.FireAttackRate.ToDisplayText());
          list.Add(changeParams_.FireAttackFixed.ToDisplayText());
          list.Add(changeParams_.FrostAttackRate.ToDisplayText());
          list.Add(changeParams_.FrostAttackFixed.ToDisplayText());
          list.Add(changeParams_.LightningAttackRate.ToDisplayText());
          list.Add(changeParams_.LightningAttackFixed.ToDisplayText());
          list.Add(changeParams_.MagicAttackRate.ToDisplayText());
          list.Add(changeParams_.MagicAttackFixed.ToDisplayText());
          break;
        }
        case "防御力": {
          list.Add("[防御力]");
          list.Add(changeParams_.StandardDefenseRate.ToDisplayText());
          list.Add(changeParams_.StandardDefenseFixed.ToDisplayText());
          list.Add(changeParams_.FireDefenseRate.ToDisplayText());
          list.Add(changeParams_.FireDefenseFixed.ToDisplayText());
          list.Add(changeParams_.FrostDefenseRate.ToDisplayText());
          list.Add(changeParams_.FrostDefenseFixed.ToDisplayText());
          list.Add(changeParams_.LightningDefenseRate.ToDisplayText());
          list.Add(changeParams_.LightningDefenseFixed.ToDisplayText());
          list.Add(changeParams_.MagicDefenseRate.ToDisplayText());
          list.Add(changeParams_.MagicDefenseFixed.ToDisplayText());
          break;
        }
        case "攻撃力ダメージ": {
          list.Add("[攻撃力ダメージ]");
          list.Add(changeParams_.StandardAttackDamageRate.ToDisplayText());
          list.Add(changeParams_.FireAttackDamageRate.ToDisplayText());
          list.Add(changeParams_.FrostAttackDamageRate.ToDisplayText());
          list.Add(changeParams_.LightningAttackDamageRate.ToDisplayText());
          list.Add(changeParams_.MagicAttackDamageRate.ToDisplayText());
          break;
        }
        case "被ダメージ": {
          list.Add("[被ダメージ]");
          list.Add(changeParams_.HurtDamageRate.ToDisplayText());
          list.Add(changeParams_.FireHurtDamageRate.ToDisplayText());
          list.Add(changeParams_.FrostHurtDamageRate.ToDisplayText());
          list.Add(changeParams_.LightningHurtDamageRate.ToDisplayText());
          list.Add(changeParams_.HurtDamageCutRateByGuard.ToDisplayText());
          list.Add(changeParams_.MagicHurtDamageRate.ToDisplayText());
          break;
        }
        case "その他": {
          list.Add("[その他]");
          list.Add(changeParams_.HurtDamageRate.ToDisplayText());
          list.Add(changeParams_.HurtDamageCutRateByGuard.ToDisplayText());
          list.Add(changeParams_.HealRate.ToDisplayText());
          list.Add(changeParams_.MoveSpeed.ToDisplayText());
          list.Add(changeParams_.ToughnessAttackRate.ToDisplayText());
          list.Add(changeParams_.ToughnessDamage.ToDisplayText());
          list.Add(changeParams_.BackstabAttackDamageRate.ToDisplayText());
          list.Add(changeParams_.SuckBloodRate.ToDisplayText());
          list.Add(changeParams_.CooldownSlotNum.ToDisplayText());
          list.Add(changeParams_.ExtraCombatAction.ToDisplayText());
          list.Add(changeParams_.ItemMaxCount.ToDisplayText());
          break;
        }
      }
      return list;
    }

    /// <summary>
    /// Same groups as DebugChangeParamText, without the group of per-element hurt rates.
    /// </summary>
    public List<string> DebugChangeParamTexts {
      get {
        var list = new List<string>();
        list.Add("[基本]");
        list.Add(changeParams_.HealthRate.ToDisplayText());
        list.Add(changeParams_.HealthFixed.ToDisplayText());
        list.Add("[攻撃力]");
        list.Add(changeParams_.StandardAttackRate.ToDisplayText());
        list.Add(changeParams_.StandardAttackFixed.ToDisplayText());
        list.Add(changeParams_.FireAttackRate.ToDisplayText());
        list.Add(changeParams_.FireAttackFixed.ToDisplayText());
        list.Add(changeParams_.FrostAttackRate.ToDisplayText());
        list.Add(changeParams_.FrostAttackFixed.ToDisplayText());
        list.Add(changeParams_.LightningAttackRate.ToDisplayText());
        list.Add(changeParams_.LightningAttackFixed.ToDisplayText());
        list.Add(changeParams_.MagicAttackRate.ToDisplayText());
        list.Add(changeParams_.MagicAttackFixed.ToDisplayText());
        list.Add("[防御力]");
        list.Add(changeParams_.StandardDefenseRate.ToDisplayText());
        list.Add(changeParams_.StandardDefenseFixed.ToDisplayText());
        list.Add(changeParams_.FireDefenseRate.ToDisplayText());
        list.Add(changeParams_.FireDefenseFixed.ToDisplayText());
        list.Add(changeParams_.FrostDefenseRate.ToDisplayText());
        list.Add(changeParams_.FrostDefenseFixed.ToDisplayText());
        list.Add(changeParams_.LightningDefenseRate.ToDisplayText());
        list.Add(changeParams_.LightningDefenseFixed.ToDisplayText());
        list.Add(changeParams_.MagicDefenseRate.ToDisplayText());
        list.Add(changeParams_.MagicDefenseFixed.ToDisplayText());
        list.Add("[攻撃力ダメージ]");
        list.Add(changeParams_.StandardAttackDamageRate.ToDisplayText());
        list.Add(changeParams_.FireAttackDamageRate.ToDisplayText());
        list.Add(changeParams_.FrostAttackDamageRate.ToDisplayText());
        list.Add(changeParams_.LightningAttackDamageRate.ToDisplayText());
        list.Add(changeParams_.MagicAttackDamageRate.ToDisplayText());
        list.Add("[その他]");
        list.Add(changeParams_.HurtDamageRate.ToDisplayText());
        list.Add(changeParams_.HurtDamageCutRateByGuard.ToDisplayText());
        list.Add(changeParams_.HealRate.ToDisplayText());
        list.Add(changeParams_.MoveSpeed.ToDisplayText());
        list.Add(changeParams_.ToughnessAttackRate.ToDisplayText());
        list.Add(changeParams_.ToughnessDamage.ToDisplayText());
        list.Add(changeParams_.BackstabAttackDamageRate.ToDisplayText());
        list.Add(changeParams_.SuckBloodRate.ToDisplayText());
        list.Add(changeParams_.CooldownSlotNum.ToDisplayText());
        list.Add(changeParams_.ExtraCombatAction.ToDisplayText());
        list.Add(changeParams_.ItemMaxCount.ToDisplayText());
        return list;
      }
    }

    public string DebugInteractionContext {
      get {
        return InteractionContext.ToString();
      }
    }
    #endregion
    #region プロパティ

    /// <summary>
    /// Gates the hate-list logging.
    /// </summary>
    public bool LogEnabled { get; set; }

    private DirtyFlag dirty_;
    /// <summary>
    /// Dirty when this figure or its inventory, equipment or item box is flagged.
    /// </summary>
    public bool Dirty { get => DirtyFlag.IsDirty(dirty_, Inventory.Dirty, Inventory.Equipment.Dirty, Inventory.ItemBox.Dirty); }

    /// <summary>
    /// FigureType is a bit set; these checks pass when any bit of the asked type is present.
    /// </summary>
    public bool IsPlayer { get => ContainsFigureType(Game.FigureType.Player); }
    public bool IsBoss { get => ContainsFigureType(Game.FigureType.Boss); }
    public bool IsElite { get => ContainsFigureType(Game.FigureType.Elite); }
    public bool IsBossOrElite { get => IsBoss || IsElite; }
    public bool IsCharacter { get => ContainsFigureType(Game.FigureType.Character); }
    public bool IsHumanoid { get => ContainsFigureType(Game.FigureType.Humanoid); }
    public bool IsMonster { get => ContainsFigureType(Game.FigureType.Monster); }
    public bool IsMapObject { get => ContainsFigureType(Game.FigureType.MapObject); }
    /// <summary>
    /// Needs every bit of KeyMonsterAll, not just one.
    /// </summary>
    public bool IsKeyMonster { get => ContainsFigureTypeByAll(Game.FigureType.KeyMonsterAll); }

    /// <summary>
    /// Cached on first read; Refresh clears the cache, and changing TemplateId afterwards does not
    /// update it without a Refresh.
    /// </summary>
    public Master.FigureTemplate Template {
      get {
        if (template_ == null) {
          template_ = G.FindFigureById(TemplateId, true);
        }
        return template_;
      }
    }
    private Master.FigureTemplate template_;

    /// <summary>
    /// Looked up on each access, so it always follows the current PartyId.
    /// </summary>
    public PartyModel Party { get => Field.Instance.GetParty(PartyId); }
    IReadOnlyPartyModel IReadOnlyFigureModel.Party { get => Party; }
    /// <summary>
    /// Lazy query over the party's members without this figure; set only by SetPartyId.
    /// </summary>
    public IEnumerable<IReadOnlyFigureModel> PartyMembers { get; private set; }

    public CombatActionData CombatActionData { get; private set; }
    IReadOnlyCombatActionData IReadOnlyFigureModel.CombatActionData => CombatActionData;

    public CooldownSlot CooldownSlot { get; private set; }
    IReadOnlyCooldownSlot IReadOnlyFigureModel.CooldownSlot { get => CooldownSlot; }

    public string CasualTalkKeyOnPlayerNearby { get; set; }

    /// <summary>
    /// Either a field-wide performance or one started on this figure alone.
    /// </summary>
    public bool IsInPerformance { get => Field.Instance.InPerformance || IsInPerformanceSelf; }
    public bool IsInPerformanceSelf { get; private set; }

    //---ここだけProtobuf外-----------
    public void ClearDirty()
    {
      // Clears this figure's flag and the three inventory flags that Dirty reads.
      dirty_ = DirtyFlag.ClearDirty();

      Inventory.Dirty = DirtyFlag.ClearDirty();
      Inventory.Equipment.Dirty = DirtyFlag.ClearDirty();
      Inventory.ItemBox.Dirty = DirtyFlag.ClearDirty();
    }
    public void PerformanceStart() => IsInPerformanceSelf = true;
    public void PerformanceEnd() => IsInPerformanceSelf = false;
    #endregion
    #region 判定
    /// <summary>
    /// Any shared bit: for a Monster plus Boss figure, ContainsFigureType(Boss) is true.
    /// </summary>
    public bool ContainsFigureType(FigureType figureType) => ((FigureType & figureType) != 0);
    public bool ContainsAttribute(FigureAttributeType attributeType) => ((Attribute & attributeType) != 0);
    /// <summary>
    /// All bits: passes only when every bit of figureType is set.
    /// </summary>
    public bool ContainsFigureTypeByAll(FigureType figureType) => ((FigureType & figureType) == figureType);
    #endregion
    #region 初期化・終了
    /// <summary>
    /// Sets up a brand-new figure from its template: stats, type, attribute, drops, region and a
    /// fresh inventory, then marks it dirty.
    /// </summary>
    public void InitByCreate(int figureTemplateId, FigureType subFigureType, FigureRegionType regionType) {
      var template = G.FindFigureById(figureTemplateId, true);

      TemplateId = figureTemplateId;
      MaxHealth = template.Health;
      MaxStamina = G.FigureConfig.DefaultMaxStamina;
      MaxLife = template.Life;
      Level = 1;
      StatsData = template.BaseStatsData.Clone();
      // The sub type is OR-ed onto the template's default bits, so one figure can be, for example,
      // both Monster and Elite.
      FigureType = template.DefaultFigureType | subFigureType;
      Attribute = template.Attribute;
      DropItemLottId = template.DropItemLottId;
      setRegionType(regionType);

      Inventory = new InventoryData();
      Inventory.InitByCreate(this);

      // Marks the new figure as changed for whatever reads Dirty.
      dirty_ = DirtyFlag.ApplyDirty();
    }

    /// <summary>
    /// An explicit region wins, then the template's, and MonsterRegion is the fallback.
    /// </summary>
    private void setRegionType(FigureRegionType regionType) {
      if (regionType != FigureRegionType.NoneFigureRegionType) {
        this.RegionType = regionType;
      } else if (this.Template.RegionType != FigureRegionType.NoneFigureRegionType) {
        this.RegionType = Template.RegionType;
      } else {
        this.RegionType = FigureRegionType.MonsterRegion;
      }
    }

    /// <summary>
    /// StatsData reference captured at Initialize; ResetStats and RecalcByDungeonEscape go back to
    /// it.
    /// </summary>
    private StatsData startingStatsData_;

    /// <summary>
    /// Builds runtime state. Status must exist before CooldownSlot and the gauges, since their
    /// callbacks read it. The gauges are rebuilt from scratch, keeping only current health. On a
    /// non-map-start load, PointGauges must already contain a HealthGauge, or the Value read fails.
    /// Without startingItems a map start adds no starting items: the figure keeps what it holds.
    /// </summary>
    public void Initialize(bool initAtMapStart, int figureInventoryId = 0, string defaultStatsId = "", bool startingItems = true)
    {
      // Status
      this.Status = new FigureStatusData(Statuses, setChangeParamsUpdateRequiredFlag);

      // Cooldown Slot
      startingStatsData_ = this.StatsData;
      // Rate and availability are passed as lambdas so the slot reads the current change params
      // and statuses at each call, not the values at construction.
      this.CooldownSlot = new (IsPlayer, () => changeParams_.CooldownRate.Value, () => Status.HasStatusEffectActive(StatusAttributeType.CooldownNotAvailable));

      // Inventory (first: the weapon below is read through the item box it wires, which a figure loaded from a save lacks)
      Inventory.Initialize();

      // CombatAction
      this.CombatActionData = new();
      // Combat actions start from the equipped weapon.
      this.CombatActionData.SetWeaponContext(Inventory.Equipment.Weapon.TemplateId);
      // Runs after the weapon context is set and again whenever slots, equipment or change params
      // alter extra actions.
      setExtraCombatAction();

      // アクセサリ状態付与の初期化処理
      Inventory.ItemBox.RegisterAddItemEvent(item => {
        // Adding an amulet rebuilds every passive so its effect applies at once.
        if (item.Template.ContainsItemType(ItemType.Amulet)) {
          buildAmuletStatus();
        }
      });
      Inventory.SkillSlot.RegisterChangeEquipItemEvent(item => {
        if (item.Template.ContainsItemType(ItemType.PassiveItem)) {
          buildAmuletStatus();
        }
      });
      // ※ プレイヤー装備効果の初期化処理
      if (IsPlayer) {
        // Only players rebind combat actions on equipment and skill slot changes.
        Inventory.Equipment.RegisterEquipEvent(item => {
          if (item.EquipmentParam.IsWeapon) {
            setExtraCombatAction();
            this.CombatActionData.SetWeaponContext(item.TemplateId);
          }
        });
        Inventory.SkillSlot.RegisterChangeEquipItemEvent(item => {
          setExtraCombatAction();
        });
        Inventory.SkillSlot.RegisterChangeIndexEvent((prev, next) => {
          setExtraCombatAction();
        });
      }

      // Current health to carry into the new health gauge.
      var current = 0;
      if (initAtMapStart)
      {
        // An optional stats preset overrides the template stats at map start.
        if (G.TryGetFigureDefaultStatsSettingById(defaultStatsId, out var defaultFigureStats)) {
          this.StatsData.Set(defaultFigureStats.StatsData);
        }

        if (IsPlayer && startingItems)
        {
          Inventory.AddStartingItemByPlayer();
        }
        // A zero inventory id falls back to the template id.
        if (startingItems) Inventory.AddStartingItem(figureInventoryId > 0 ? figureInventoryId : TemplateId);
        // A map start begins with full lives and full health.
        Life = MaxLife;
        current = TotalHealth;
        Inventory.Refill();
      } else {
        // Reloaded figures keep the saved health value.
        var healthGauge = PointGauges.Find(g => g.GaugeType == PointGaugeType.HealthGauge);
        current = healthGauge.Value;
      }

      // PointGauge
      PointGauges = new List<PointGauge>()
      {
        new PointGauge
        {
          // Gauges are built as health, stamina, plan, target and toughness, then stack and part
          // gauges. Health keeps the value chosen above, pauses natural regen around chance and
          // tracks TotalHealth as its max. Toughness recovers evenly per frame: total 100 over 30
          // recovery frames gives ceil(100 / 30) = 4 a frame, and a recovery frame of 0 sets its
          // interval to 0.
          GaugeType = PointGaugeType.HealthGauge,
          Value = current,
          IncAndDecIntervalFrame = Template.HealingFrameByAlive,
          IncAndDecPerInterval = Template.HealingPower,
          IncAndDecIntervalRecoveryFrame = Template.HealingWaitFrame,
          IncAndDecIntervalCond = () => !UseChance && !IsChance,
          ExternalMaxValue = () => TotalHealth,
        },
        new PointGauge
        {
          GaugeType = PointGaugeType.StaminaGauge,
          Value = MaxStamina,
          IncAndDecIntervalFrame = 3,
          IncAndDecPerInterval = G.FigureConfig.DefaultStaminaHealValue,
          IncAndDecIntervalRecoveryFrame = G.FigureConfig.DefaultStaminaAutoHealWaitFrame,
          IncAndDecIntervalCond = () => !Status.HasStatusEffectActive(StatusAttributeType.StaminaRecoveryInvalid),
          ExternalMaxValue = () => TotalStamina,
          ExternalRestrictedMaxValue = () => GameMath.FloorToPositive(TotalStamina * changeParams_.StaminaMaxLimitRate.Value),
        },
        new PointGauge
        {
          GaugeType = PointGaugeType.PlanGauge,
          IncAndDecIntervalFrame = 1,
          IncAndDecPerInterval = 0,
        },
        new PointGauge
        {
          GaugeType = PointGaugeType.TargetGauge,
          IncAndDecIntervalFrame = 60,
          IncAndDecPerInterval = -1,
          IncAndDecIntervalCond = () => enemySearchData_.Count > 1,
        },
        new PointGauge
        {
          GaugeType = PointGaugeType.ToughnessGauge,
          ExternalMaxValue = () => TotalToughness,
          Value = TotalToughness,
          IncAndDecPerInterval = (int)Math.Ceiling((float)TotalToughness / (float)Template.ToughnessRecoveryFrame), // Frame毎に均等に回復する
          IncAndDecIntervalFrame = Template.ToughnessRecoveryFrame == 0 ? 0 : 1,
          IncAndDecIntervalRecoveryFrame = G.FigureConfig.ToughnessHealWaitFrame,
          IncAndDecIntervalCond = () => !Status.HasStatusEffectActive(StatusAttributeType.ToughnessRecoveryInvalid),
        },
      };
      // One stack gauge per debuff element, tagged by element name and sized to the template
      // resistance; it changes by -ceil(resistance / 100) per 30-frame interval, so resistance 250
      // drains 3 at a time.
      foreach (var element in DebuffElements) {
        PointGauges.Add(new PointGauge
        {
          GaugeType = PointGaugeType.StackGauge,
          Tag = element.ToString(),
          IncAndDecPerInterval = -GameMath.CeilingToPositive(Template.GetResistanceValue(element) / 100.0f),
          IncAndDecIntervalFrame = 30,
          IncAndDecIntervalRecoveryFrame = 60,
          FixedMaxValue = Template.GetResistanceValue(element),
        });
      }
      // Part gauges exist only for parts with positive health and are tagged with the part key
      // that getBodyPartsInfo and ReceiveDamageByBreakParts use.
      if (G.ExistsFigureBodyPartsInfoById(this.Template.CustomParamId))
      {
        var bodyPartsInfoData = G.FindFigureBodyPartsInfoById(this.Template.CustomParamId, true);
        foreach (var info in bodyPartsInfoData)
        {
          if (info.Health > 0)
          {
            var gauge = new PointGauge
            {
              GaugeType = PointGaugeType.BreakPartsHealthGauge,
              Tag = info.PartsKey,
              FixedMaxValue = info.Health,
              Value = info.Health,
              IncAndDecIntervalFrame = info.HealingFrame,
              IncAndDecPerInterval = info.HealingPower,
              IncAndDecIntervalRecoveryFrame = info.HealingWaitFrame,
            };
            PointGauges.Add(gauge);
          }
        }
      }
      // Clears the previous-frame flags so the first Update does not see stale movement or
      // hitback.
      IsMovingByBeforeFrame = false;
      IsHitbackByBeforeFrame = false;
      
      // Others
      Statuses.Clear();
      // Runs only after the gauge list exists, since clearing the target empties the target gauge;
      // Statuses was just emptied, and buildAmuletStatus at the end puts passives back.
      ClearTarget();
      ClearEnemySearchData();
      attackerPartyIds_.Clear();
      // Bosses count the plan gauge down by one per interval and start on the empty-key plan,
      // which must exist in the plan table or UpdatePlanGauge throws.
      if (IsBoss) {
        planGauge_.SetValuePerInterval(-1);
        this.UpdatePlanGauge();
      }

      // Monsterはスタミナを回復しない
      if (IsMonster) {
        // Monsters' stamina gauge stops changing, which also turns off guard stamina costs in
        // Hitback.
        staminaGauge_.DenyValueControl();
      }

      // Player用
      if (IsPlayer) {
        // At most one system status, in priority order player, player party member, boss, elite.
        Status.SetStatus("System:Player");
      }
      else if (Party.ContainsPlayer) {
        Status.SetStatus("System:PlayerPartyMember");
      }
      else if (IsBoss) {
        Status.SetStatus("System:Boss");
      }
      else if (IsElite) {
        Status.SetStatus("System:Elite");
      }


      // Debug initializers run after gauges and statuses exist.
      var debugInitializerList = new List<IDebugInitializer> { Status, Inventory };
      foreach (var initializer in debugInitializerList) {
        initializer.DebugInit(this);
      }

      // Passives first, so recalcChangeParam includes them.
      this.buildAmuletStatus();
      this.recalcChangeParam();
    }

    /// <summary>
    /// Returns stats to the starting values plus 5% of what was gained since, floored per stat:
    /// Strength grown from 10 to 50 gains 40, keeps 2 and ends at 12.
    /// </summary>
    public void RecalcByDungeonEscape()
    {
      // Growth per stat since the starting snapshot.
      var current = StatsData - startingStatsData_;
      const float healCurrentStatusRate = 0.05f;
      var healCurrentStatus = new StatsData(
        GameMath.FloorToPositive(current.Vigour * healCurrentStatusRate),
        GameMath.FloorToPositive(current.Endurance * healCurrentStatusRate),
        GameMath.FloorToPositive(current.Strength * healCurrentStatusRate),
        GameMath.FloorToPositive(current.Dexterity * healCurrentStatusRate),
        GameMath.FloorToPositive(current.Agility * healCurrentStatusRate),
        GameMath.FloorToPositive(current.Intelligence * healCurrentStatusRate),
        GameMath.FloorToPositive(current.Wisdom * healCurrentStatusRate)
      );
      // Replaces StatsData with a new value built from the snapshot.
      this.StatsData = startingStatsData_ + healCurrentStatus;
    }

    /// <summary>
    /// Also refreshes PartyMembers, which is the only place it is set.
    /// </summary>
    public void SetPartyId(int partyId)
    {
      PartyId = partyId;
      // Lazy: the party's member list is re-read each time PartyMembers is enumerated.
      PartyMembers = Party.Members.Where(f => !f.IsSameFigureId(Id));
    }
    #endregion
    #region データ取得・変更
    /// <summary>
    /// Id comparison against one, many, or a list of ids; the list forms stop at the first match.
    /// </summary>
    public bool IsSameFigureId(int id) => id == Id;
    public bool IsSameFigureId(params int[] ids) {
      for (var i = 0; i < ids.Length; i++) {
        if (ids[i] == Id) {
          return true;
        }
      }
      return false;
    }

    public bool IsSameFigureId(List<int> ids) {
      for (var i = 0; i < ids.Count; i++) {
        if (ids[i] == Id) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Party 0 and default parties never count as shared.
    /// </summary>
    public bool IsSamePartyId(int partyId) => partyId != 0 && !Field.Instance.HasDefaultParty(partyId) && partyId == PartyId;
    /// <summary>
    /// Member check on this figure's own party.
    /// </summary>
    public bool IsSamePartyByFigureId(int figureId) => Party.HasPartyMember(figureId);

    public bool IsSameRegion(FigureRegionType type) {
      return type == RegionType;
    }

    /// <summary>
    /// Without a counter the default result is returned, true unless overridden. With one, its
    /// active length is shifted by the increment and decrement and floored at 0 before the elapsed
    /// test.
    /// </summary>
    private bool hasElapsed(FrameRecordType recordType, bool defaultResult = true, int incrementFrame = 0, int decrementFrame = 0)
    {
      if (frameCounters_.TryGetValue(recordType, out var counter))
      {
        // Active 10, increment 0 and decrement 15 gives 0 rather than -5.
        var activeFrame = Math.Max((counter.ActiveFrame + incrementFrame) - decrementFrame, 0);
        return FrameCounter.HasElapsedFrame(activeFrame, counter.ElapsedFrame);
      }
      return defaultResult;
    }
    /// <summary>
    /// Without a counter the type is inactive by default.
    /// </summary>
    private bool hasActive(FrameRecordType recordType, bool defaultResult = false) {
      if (frameCounters_.TryGetValue(recordType, out var counter)) {
        return counter.IsActiveFrame;
      }
      return defaultResult;
    }

    /// <summary>
    /// Existing counters are overwritten, restarting the window; new types get a counter created on
    /// first use.
    /// </summary>
    private void updateFrame(FrameRecordType recordType, int activeFrame) {
      if (frameCounters_.TryGetValue(recordType, out var counter)) {
        counter.Overwrite(activeFrame);
      }
      else {
        frameCounters_[recordType] = new (activeFrame);
      }
    }

    /// <summary>
    /// Missing counters are left missing.
    /// </summary>
    private void cancelFrame(FrameRecordType recordType) {
      if (frameCounters_.TryGetValue(recordType, out var counter)) {
        counter.Cancel();
      }
    }

    /// <summary>
    /// Per-frame tick. The combat-entry count is taken first, because IsEnterInfight compares
    /// against last frame's flag, which is overwritten just after. Then counters, gauges, statuses
    /// and search advance, and finally combat is refreshed from party or search state.
    /// </summary>
    public void Update() {
      if (this.IsEnterInfight) {
        Record.InfightCount++;
      }

      // Snapshots taken before anything advances, so the ByBeforeFrame properties describe the
      // previous frame for the rest of this one.
      IsMovingByBeforeFrame = IsMoving;
      IsHitbackByBeforeFrame = IsHitback;
      isInfightByBeforeFrame_ = Infight;

      // Frameによるカウンターを更新
      foreach (var kv in frameCounters_) {
        kv.Value.Update();
      }

      // Gauges tick after the counters, so regen conditions see this frame's statuses from before
      // updateStatuses runs.
      foreach (var pointGauge in PointGauges) {
        pointGauge.Update();
      }

      // Statuses may recalculate change params here, which the next frame's gauge ticks then read.
      updateStatuses();
      updateSearch();

      // Player-party figures refresh combat when any living member is in combat or the player is
      // targeting, and they have a searched enemy; others need a searched enemy and to be alive.
      if (this.Party.ContainsPlayer) {
        var inFight = false;
        foreach (var member in this.Party.MembersWithAlive) {
          inFight |= member.Infight;
        }
        inFight |= Field.Instance.Player.IsTargeting;
        if (inFight && this.IsSearchedEnemy) {
          this.UpdateInfight();
        }
      }
      else if (this.IsSearchedEnemy && IsAlive) {
        this.UpdateInfight();
      }
    }

    /// <summary>
    /// An empty tag takes the first gauge of that type; a tag must match exactly. Throws when the
    /// list has no such gauge, which makes every gauge property throw too.
    /// </summary>
    public PointGauge GetPointGauge(PointGaugeType gaugeType, string tag = "") {
      foreach (var gauge in PointGauges) {
        // The first gauge in list order wins, so same-type gauges must be told apart by tag.
        if (gauge.GaugeType == gaugeType && (string.IsNullOrEmpty(tag) || gauge.Tag == tag)) {
          return gauge;
        }
      }
      throw new Exception($"Not Found PointGauge. PointGaugeType: {gaugeType}, Tag: {tag}");
    }

    #endregion
    #region 内部処理
    /// <summary>
    /// Extra combat contexts in order: each extra action from change params, then the current skill
    /// slot item, then the weapon's skill item.
    /// </summary>
    private void setExtraCombatAction() {
      var contexts = new List<ICombatActionContext>(changeParams_.ExtraCombatAction.Value.Count);
      contexts.AddRange(changeParams_.ExtraCombatAction.Value.Select(value => new CommonCombatActionContext(value)));
      // Both item contexts are always added, read from the current skill slot and weapon.
      contexts.Add(new ItemCombatActionContext(Inventory.SkillSlot.CurrentSkill.TemplateId, "CommonSkillAction", this));
      contexts.Add(new ItemCombatActionContext(Inventory.Equipment.Weapon.EquipmentParam.SkillItemTemplateId, "WeaponSkillAction", this));
      CombatActionData.SetExtraContext(contexts);
    }

    /// <summary>
    /// Reads Template, so it loads the template on first use.
    /// </summary>
    public override string ToString() {
      return $"[{Id}]{TemplateId}:{Template.Name}";
    }

    #endregion
    /// <summary>
    /// Drops the cached template so the next read reloads it, then refreshes each status and each
    /// item box item.
    /// </summary>
    void IRefreshMasterData.Refresh() {
      template_ = null;
      foreach (var status in this.Statuses) {
        (status as IRefreshMasterData).Refresh();
      }
      foreach (var item in Inventory.ItemBox.Items) {
        (item as IRefreshMasterData).Refresh();
      }
    }
  }
}
