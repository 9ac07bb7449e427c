/*
 * Defines protocol-buffer message classes for master-table records: narrative events with their
 * trigger criteria and attached command lists, narrative condition codes, plan tasks, UI settings,
 * cut-in events and item change parameters. Each class follows one pattern: ParseFrom gets an
 * object from CreateInstance and fills it through MergeFrom, which reads tags until the input ends
 * or an end-group tag appears, sends each known tag to its field and skips the rest. WriteTo emits
 * only fields that differ from their defaults, and CalcSerializedSize, exposed through
 * SerializedSize, adds up the same fields under the same field numbers, so the two must always
 * change together. NarrativeEvent also carries matching logic: CanTriggerBy treats an empty Key, a
 * zero Id and an empty Tags list in the event's own Param as wildcards, requires the incoming
 * Amount to be at least the configured Amount, and requires every configured tag to appear among
 * the incoming tags.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  /// <summary>
  /// An event record whose Type names the kind of occurrence, whose Param holds the criteria, and
  /// whose Cmds holds the attached NarrativeCmdCode entries, serialized as fields 1, 2 and 3.
  /// </summary>
  public sealed class NarrativeEvent : pb::Message {
    public NarrativeEvent.Types.Type Type = NarrativeEvent.Types.Type.None;
    /// <summary>
    /// Param starts as a non-null empty object, so MergeFrom can read field 2 into it in place and
    /// CanTriggerBy can read its members without a null check. As a worked case, with Id 5, Amount
    /// 3 and Tags [a], an incoming Param with Id 5, Amount 4 and Tags [a, b] matches, while Amount
    /// 2 does not. Hr, Min and Sec take no part in that match.
    /// </summary>
    public NarrativeEvent.Types.Param Param = new NarrativeEvent.Types.Param();
    /// <summary>
    /// Repeated field 3. Each element is written and sized as its own length-delimited entry under
    /// tag 26.
    /// </summary>
    public global::System.Collections.Generic.List<global::Game.NarrativeCmdCode> Cmds = new global::System.Collections.Generic.List<global::Game.NarrativeCmdCode>();
    public NarrativeEvent() {}
    /// <summary>Every criterion this event's Param sets must match; a null param always matches.</summary>
    public bool CanTriggerBy(NarrativeEvent.Types.Param param) => param == null
      || (Param.Key == "" || Param.Key == param.Key) && (Param.Id == 0 || Param.Id == param.Id)
      && param.Amount >= Param.Amount && global::System.Linq.Enumerable.All(Param.Tags, param.Tags.Contains);
    
    /// <summary>
    /// Finish is empty in this class, so this factory and CreateEmpty give identical objects. All
    /// ParseFrom overloads start from this one.
    /// </summary>
    public static NarrativeEvent CreateInstance() {
      var ret = new NarrativeEvent();
      ret.Finish();
      return ret;
    }
    
    public static NarrativeEvent CreateEmpty() {
      return new NarrativeEvent();
    }
    
    public static NarrativeEvent DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// One shared object whose fields are public, so any write to it is seen by every caller of
    /// DefaultInstance.
    /// </summary>
    private static readonly NarrativeEvent defaultInstance = new NarrativeEvent();
    public override void Init() {}
    public override void Finish() {}
    /// <summary>
    /// The three ParseFrom overloads differ only in the input source. Each builds a fresh object,
    /// so nothing carries over from an earlier parse.
    /// </summary>
    public static NarrativeEvent ParseFrom(byte[] data) {
      var ret = CreateInstance();
      ret.MergeFrom(data);
      return ret;
    }
    
    public static NarrativeEvent ParseFrom(global::System.IO.Stream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public static NarrativeEvent ParseFrom(pb::CodedInputStream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    /// <summary>
    /// Each tag packs the field number and wire type as (field &lt;&lt; 3) | type. Here 8 is field
    /// 1 as a varint, and 18 and 26 are fields 2 and 3 as length-delimited data.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        // A tag of 0 would mean field number 0, which the wire format never uses, so the input is
        // rejected instead of being skipped.
        if (tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        } else if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        } else {
          switch(tag) {
            case 8: input.ReadEnum<NarrativeEvent.Types.Type>(ref Type); break;
            // The data is read into the existing Param object, so fields absent from the input
            // keep whatever values Param already held.
            case 18: input.ReadMessage(Param); break;
            case 26:
              // Cmds is a public field that callers can set to null. The list is recreated before
              // ReadMessageArray fills it.
              if (Cmds == null) Cmds = new global::System.Collections.Generic.List<global::Game.NarrativeCmdCode>();
              input.ReadMessageArray(tag, Cmds, global::Game.NarrativeCmdCode.CreateInstance); break;
            // Unknown tags are skipped, so data that carries extra fields still parses into the
            // known ones.
            default: input.SkipField(); break;
          }
        }
      }
    }
    
    /// <summary>
    /// Fields equal to their defaults are left out. A reader gets them back from the field
    /// initializers, so a Type of None costs no bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != NarrativeEvent.Types.Type.None) {
        output.WriteEnum(1, (int) Type, Type);
      }
      // Param is written whenever it is non-null, even with every member at its default, so field
      // 2 then appears as an empty message.
      if (Param != null) {
        output.WriteMessage(2, Param);
      }
      if (Cmds != null) {
        output.WriteMessageArray(3, Cmds);
      }
    }
    
    /// <summary>
    /// Mirrors WriteTo field by field. A field added to one method and not the other makes
    /// SerializedSize disagree with the bytes actually written.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if(Type != NarrativeEvent.Types.Type.None) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if (Param != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(2, Param);
      }
      if(Cmds != null) {
        foreach (global::Game.NarrativeCmdCode element in Cmds) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, element);
        }
      }
      return size;
    }
    /// <summary>
    /// Recomputed on every access with no caching, so repeated reads on a large Cmds list repeat
    /// the full walk.
    /// </summary>
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    /// <summary>
    /// Picks the Param member that matters for each event type. For example, OnReachPlayTime with
    /// Hr 1, Min 5 and Sec 0 gives "[OnReachPlayTime] 1h, 5m, 0s", and None or any unlisted value
    /// gives an empty string.
    /// </summary>
    public string LogHeader => this.Type switch
    {
      Types.Type.OnGoToNextFloor => $"[{this.Type}] Map Stage ID: {this.Param.Id}",
      Types.Type.OnReachPlace => $"[{this.Type}] Key: {this.Param.Key}",
      Types.Type.OnReachLevel => $"[{this.Type}] Level: {this.Param.Amount}",
      Types.Type.OnStorySetNode => $"[{this.Type}] Story Node ID: {this.Param.Key}",
      Types.Type.OnActGimmick => $"[{this.Type}] Tags: {string.Join(", ", this.Param.Tags)}",
      Types.Type.OnGetItem => $"[{this.Type}] Item ID: {this.Param.Id}",
      Types.Type.OnUseItem => $"[{this.Type}] Item ID: {this.Param.Id}",
      Types.Type.OnReachPlayTime => $"[{this.Type}] {this.Param.Hr}h, {this.Param.Min}m, {this.Param.Sec}s",
      Types.Type.OnStripping => $"[{this.Type}] FigureCustomParamId: {this.Param.Key}",
      Types.Type.OnReceiveDamageFromPlayer => $"[{this.Type}] 役者: {this.Param.Key}",
      _ => string.Empty,
    };

    #region Nested Types
    public static class Types {
      /// <summary>
      /// Criteria carried by a NarrativeEvent: Tags, Id, Key, Amount, Hr, Min and Sec as fields 1
      /// to 7. The event type decides which of them LogHeader shows.
      /// </summary>
      public sealed class Param : pb::Message {
        /// <summary>
        /// Repeated string field 1. An empty list acts as "no tag required" in CanTriggerBy because
        /// All over no elements is true.
        /// </summary>
        public global::System.Collections.Generic.List<string> Tags = new global::System.Collections.Generic.List<string>();
        public int Id = 0;
        /// <summary>
        /// The empty string is both the wire default and the wildcard value in CanTriggerBy, so an
        /// unset Key matches any incoming Key.
        /// </summary>
        public string Key = "";
        /// <summary>
        /// For a configured event, this is a minimum: CanTriggerBy accepts an incoming Amount that
        /// is greater than or equal to it.
        /// </summary>
        public int Amount = 0;
        public int Hr = 0;
        public int Min = 0;
        public int Sec = 0;
        public Param() {}
        
        public static Param CreateInstance() {
          var ret = new Param();
          ret.Finish();
          return ret;
        }
        
        public static Param CreateEmpty() {
          return new Param();
        }
        
        public static Param DefaultInstance {
          get { return defaultInstance; }
        }
        
        private static readonly Param defaultInstance = new Param();
        public override void Init() {}
        public override void Finish() {}
        public static Param ParseFrom(byte[] data) {
          var ret = CreateInstance();
          ret.MergeFrom(data);
          return ret;
        }
        
        public static Param ParseFrom(global::System.IO.Stream input) {
          var ret = CreateInstance();
          ret.MergeFrom(input);
          return ret;
        }
        
        public static Param ParseFrom(pb::CodedInputStream input) {
          var ret = CreateInstance();
          ret.MergeFrom(input);
          return ret;
        }
        
        /// <summary>
        /// Same loop as NarrativeEvent.MergeFrom: tags 16, 32, 40, 48 and 56 are varint fields 2,
        /// 4, 5, 6 and 7, while 10 and 26 are length-delimited fields 1 and 3.
        /// </summary>
        public override void MergeFrom(pb::CodedInputStream input) {
          uint tag = 0;
          while (input.ReadTag(ref tag)) {
            if (tag == 0) {
              throw pb::InvalidProtocolBufferException.InvalidTag();
            } else if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            } else {
              switch(tag) {
                case 10:
                  if (Tags == null) Tags = new global::System.Collections.Generic.List<string>();
                  // Tags is a list that this call fills. It is recreated first if a caller nulled
                  // it.
                  input.ReadStringArray(tag, Tags); break;
                case 16: input.ReadInt32(ref Id); break;
                case 26: input.ReadString(ref Key); break;
                case 32: input.ReadInt32(ref Amount); break;
                case 40: input.ReadInt32(ref Hr); break;
                case 48: input.ReadInt32(ref Min); break;
                case 56: input.ReadInt32(ref Sec); break;
                default: input.SkipField(); break;
              }
            }
          }
        }
        
        public override void WriteTo(pb::CodedOutputStream output) {
          // Each tag is written as a separate field-1 entry, and CalcSerializedSize counts each
          // one the same way.
          if(Tags != null) {
            output.WriteStringArray(1, Tags);
          }
          if (Id != 0) {
            output.WriteInt32(2, Id);
          }
          // A Key of "" is not written, and MergeFrom leaves the initializer's "" in place, so the
          // default survives a round trip.
          if (Key != "") {
            output.WriteString(3, Key);
          }
          if (Amount != 0) {
            output.WriteInt32(4, Amount);
          }
          // Hr, Min and Sec are read together by LogHeader for OnReachPlayTime. Zero values are
          // omitted on the wire and come back as 0.
          if (Hr != 0) {
            output.WriteInt32(5, Hr);
          }
          if (Min != 0) {
            output.WriteInt32(6, Min);
          }
          if (Sec != 0) {
            output.WriteInt32(7, Sec);
          }
        }
        
        /// <summary>
        /// Every branch must match one branch of WriteTo, with the same field number and the same
        /// default test.
        /// </summary>
        private int CalcSerializedSize() {
          int size = 0;
          if(Tags != null) {
            foreach(string element in Tags) {
              size += pb::CodedOutputStream.ComputeStringSize(1, element);
            }
          }
          if (Id != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(2, Id);
          }
          if (Key != "") {
            size += pb::CodedOutputStream.ComputeStringSize(3, Key);
          }
          if (Amount != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(4, Amount);
          }
          if (Hr != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(5, Hr);
          }
          if (Min != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(6, Min);
          }
          if (Sec != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(7, Sec);
          }
          return size;
        }
        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }
      }
      
      #region Enums
      /// <summary>
      /// The numbers are the values stored on the wire. Renumbering a member changes how existing
      /// data decodes, and None = 0 is the value that WriteTo omits.
      /// </summary>
      public enum Type {
        None = 0,
        OnGoToNextFloor = 1,
        OnReachPlace = 2,
        OnReachLevel = 3,
        OnStorySetNode = 4,
        OnActGimmick = 5,
        OnGetItem = 6,
        OnUseItem = 7,
        OnReachPlayTime = 8,
        OnStripping = 9,
        OnReceiveDamageFromPlayer = 10,
      }
      
      #endregion
    }
    #endregion
  }
  
  /// <summary>
  /// A condition record: Type picks the kind of check, and Key, Val and Amount are its operands, as
  /// fields 1 to 4. Evaluation happens elsewhere; this class only stores and serializes the values.
  /// </summary>
  public sealed class NarrativeCondCode : pb::Message {
    public NarrativeCondCode.Types.Type Type = NarrativeCondCode.Types.Type.None;
    public string Key = "";
    public string Val = "";
    public int Amount = 0;
    public NarrativeCondCode() {}
    
    public static NarrativeCondCode CreateInstance() {
      var ret = new NarrativeCondCode();
      ret.Finish();
      return ret;
    }
    
    public static NarrativeCondCode CreateEmpty() {
      return new NarrativeCondCode();
    }
    
    public static NarrativeCondCode DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly NarrativeCondCode defaultInstance = new NarrativeCondCode();
    public override void Init() {}
    public override void Finish() {}
    public static NarrativeCondCode ParseFrom(byte[] data) {
      var ret = CreateInstance();
      ret.MergeFrom(data);
      return ret;
    }
    
    public static NarrativeCondCode ParseFrom(global::System.IO.Stream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public static NarrativeCondCode ParseFrom(pb::CodedInputStream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    /// <summary>
    /// Tag 8 is the enum varint, 18 and 26 are the Key and Val strings, and 32 is the Amount
    /// varint.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        if (tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        } else if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        } else {
          switch(tag) {
            case 8: input.ReadEnum<NarrativeCondCode.Types.Type>(ref Type); break;
            case 18: input.ReadString(ref Key); break;
            case 26: input.ReadString(ref Val); break;
            case 32: input.ReadInt32(ref Amount); break;
            default: input.SkipField(); break;
          }
        }
      }
    }
    
    /// <summary>
    /// Type None, empty strings and an Amount of 0 are omitted, so a fully default condition
    /// serializes to zero bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != NarrativeCondCode.Types.Type.None) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if (Key != "") {
        output.WriteString(2, Key);
      }
      if (Val != "") {
        output.WriteString(3, Val);
      }
      if (Amount != 0) {
        output.WriteInt32(4, Amount);
      }
    }
    
    private int CalcSerializedSize() {
      int size = 0;
      if(Type != NarrativeCondCode.Types.Type.None) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if (Key != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Key);
      }
      if (Val != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Val);
      }
      if (Amount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, Amount);
      }
      return size;
    }
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    #region Nested Types
    public static class Types {
      /// <summary>
      /// Wire values 0 to 16. The five-step comparison groups for player and battle progress each
      /// use consecutive numbers, so inserting a member in the middle shifts every later value.
      /// </summary>
      public enum Type {
        None = 0,
        StoryIsUnstarted = 1,
        StoryIsInProgress = 2,
        StoryIsLocked = 3,
        StoryIsEnd = 4,
        StoryIsSetNode = 5,
        StoryHasNode = 6,
        PlayerProgGtr = 7,
        PlayerProgGtrEq = 8,
        PlayerProgEq = 9,
        PlayerProgLssEq = 10,
        PlayerProgLss = 11,
        BattleProgGtr = 12,
        BattleProgGtrEq = 13,
        BattleProgEq = 14,
        BattleProgLssEq = 15,
        BattleProgLss = 16,
      }
      
    }
    #endregion
  }
  
  /// <summary>
  /// A task record with fields 1 to 8: Id, Title, KeyCountDatabaseId, RequiredCount,
  /// MaxCompleteCount, Bonus, DisplayTiming and Icon.
  /// </summary>
  public sealed class PlanTask : pb::Message {
    public int Id = 0;
    public string Title = "";
    public string KeyCountDatabaseId = "";
    public int RequiredCount = 0;
    public int MaxCompleteCount = 0;
    /// <summary>
    /// The only float in these messages. It travels as a fixed 4-byte value rather than as a
    /// varint.
    /// </summary>
    public float Bonus = 0F;
    public PlanTask.Types.DisplayTiming DisplayTiming = PlanTask.Types.DisplayTiming.DisplayAtDefault;
    public string Icon = "";
    public PlanTask() {}
    
    public static PlanTask CreateInstance() {
      var ret = new PlanTask();
      ret.Finish();
      return ret;
    }
    
    public static PlanTask CreateEmpty() {
      return new PlanTask();
    }
    
    public static PlanTask DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly PlanTask defaultInstance = new PlanTask();
    public override void Init() {}
    public override void Finish() {}
    public static PlanTask ParseFrom(byte[] data) {
      var ret = CreateInstance();
      ret.MergeFrom(data);
      return ret;
    }
    
    public static PlanTask ParseFrom(global::System.IO.Stream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public static PlanTask ParseFrom(pb::CodedInputStream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        if (tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        } else if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        } else {
          switch(tag) {
            case 8: input.ReadInt32(ref Id); break;
            case 18: input.ReadString(ref Title); break;
            case 26: input.ReadString(ref KeyCountDatabaseId); break;
            case 32: input.ReadInt32(ref RequiredCount); break;
            case 40: input.ReadInt32(ref MaxCompleteCount); break;
            // 53 is (6 << 3) | 5: field 6 with wire type 5, the fixed 32-bit form that ReadFloat
            // expects.
            case 53: input.ReadFloat(ref Bonus); break;
            case 56: input.ReadEnum<PlanTask.Types.DisplayTiming>(ref DisplayTiming); break;
            case 66: input.ReadString(ref Icon); break;
            default: input.SkipField(); break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Title != "") {
        output.WriteString(2, Title);
      }
      if (KeyCountDatabaseId != "") {
        output.WriteString(3, KeyCountDatabaseId);
      }
      if (RequiredCount != 0) {
        output.WriteInt32(4, RequiredCount);
      }
      if (MaxCompleteCount != 0) {
        output.WriteInt32(5, MaxCompleteCount);
      }
      // In C# -0F equals 0F, so a negative zero Bonus is also omitted and reads back as 0F.
      if (Bonus != 0F) {
        output.WriteFloat(6, Bonus);
      }
      // DisplayAtDefault is value 0 and the field's initial value, so only the other two timings
      // reach the wire.
      if (DisplayTiming != PlanTask.Types.DisplayTiming.DisplayAtDefault) {
        output.WriteEnum(7, (int) DisplayTiming, DisplayTiming);
      }
      if (Icon != "") {
        output.WriteString(8, Icon);
      }
    }
    
    /// <summary>
    /// Bonus adds a fixed size through ComputeFloatSize, while the int and enum fields vary with
    /// their value.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Title != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Title);
      }
      if (KeyCountDatabaseId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, KeyCountDatabaseId);
      }
      if (RequiredCount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, RequiredCount);
      }
      if (MaxCompleteCount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, MaxCompleteCount);
      }
      if (Bonus != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(6, Bonus);
      }
      if (DisplayTiming != PlanTask.Types.DisplayTiming.DisplayAtDefault) {
        size += pb::CodedOutputStream.ComputeEnumSize(7, (int) DisplayTiming);
      }
      if (Icon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(8, Icon);
      }
      return size;
    }
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    #region Nested Types
    public static class Types {
      #region Enums
      /// <summary>
      /// The wire values are 0 to 2, with 0 as the default that WriteTo leaves out.
      /// </summary>
      public enum DisplayTiming {
        DisplayAtDefault = 0,
        DisplayAtInProgress = 1,
        DisplayAtCompleted = 2,
      }
      
      #endregion
    }
    #endregion
  }
  
  /// <summary>
  /// A screen-setting record with fields 1 to 7. Apart from UseMoney and MoneyLocation, all of them
  /// are strings.
  /// </summary>
  public sealed class UiSetting : pb::Message {
    public string Id = "";
    public string HeaderTitle = "";
    public string HeaderTitleIcon = "";
    public bool UseMoney = false;
    /// <summary>
    /// Right is value 0, so it is both the initial value and the value omitted on write.
    /// </summary>
    public UiSetting.Types.MoneyLocation MoneyLocation = UiSetting.Types.MoneyLocation.Right;
    public string FooterMessage = "";
    public string ButtonHint = "";
    public UiSetting() {}
    
    public static UiSetting CreateInstance() {
      var ret = new UiSetting();
      ret.Finish();
      return ret;
    }
    
    public static UiSetting CreateEmpty() {
      return new UiSetting();
    }
    
    public static UiSetting DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly UiSetting defaultInstance = new UiSetting();
    public override void Init() {}
    public override void Finish() {}
    public static UiSetting ParseFrom(byte[] data) {
      var ret = CreateInstance();
      ret.MergeFrom(data);
      return ret;
    }
    
    public static UiSetting ParseFrom(global::System.IO.Stream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public static UiSetting ParseFrom(pb::CodedInputStream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        if (tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        } else if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        } else {
          switch(tag) {
            case 10: input.ReadString(ref Id); break;
            case 18: input.ReadString(ref HeaderTitle); break;
            case 26: input.ReadString(ref HeaderTitleIcon); break;
            // Tag 32 is field 4 as a varint, the encoding ReadBool reads.
            case 32: input.ReadBool(ref UseMoney); break;
            case 40: input.ReadEnum<UiSetting.Types.MoneyLocation>(ref MoneyLocation); break;
            case 50: input.ReadString(ref FooterMessage); break;
            case 58: input.ReadString(ref ButtonHint); break;
            default: input.SkipField(); break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (HeaderTitle != "") {
        output.WriteString(2, HeaderTitle);
      }
      if (HeaderTitleIcon != "") {
        output.WriteString(3, HeaderTitleIcon);
      }
      // Only true is written. A missing field 4 reads back as the initializer's false.
      if (UseMoney != false) {
        output.WriteBool(4, UseMoney);
      }
      if (MoneyLocation != UiSetting.Types.MoneyLocation.Right) {
        output.WriteEnum(5, (int) MoneyLocation, MoneyLocation);
      }
      if (FooterMessage != "") {
        output.WriteString(6, FooterMessage);
      }
      if (ButtonHint != "") {
        output.WriteString(7, ButtonHint);
      }
    }
    
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (HeaderTitle != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, HeaderTitle);
      }
      if (HeaderTitleIcon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, HeaderTitleIcon);
      }
      if (UseMoney != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(4, UseMoney);
      }
      if (MoneyLocation != UiSetting.Types.MoneyLocation.Right) {
        size += pb::CodedOutputStream.ComputeEnumSize(5, (int) MoneyLocation);
      }
      if (FooterMessage != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, FooterMessage);
      }
      if (ButtonHint != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, ButtonHint);
      }
      return size;
    }
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    #region Nested Types
    public static class Types {
      #region Enums
      /// <summary>
      /// The values are 0, 1 and 3, with no member for 2. They must match the numbers in the stored
      /// data, so they cannot be renumbered to close the gap.
      /// </summary>
      public enum MoneyLocation {
        Right = 0,
        Left = 1,
        RightBottom = 3,
      }
      
      #endregion
    }
    #endregion
  }
  
  /// <summary>
  /// A cut-in record with fields 1 to 5: Id, Category, CutinKey, MessageText and WaitFrame.
  /// </summary>
  public sealed class CutinEvent : pb::Message {
    public string Id = "";
    /// <summary>
    /// FullScreen is value 0, so a FullScreen cut-in carries no field 2 on the wire.
    /// </summary>
    public CutinEvent.Types.Category Category = CutinEvent.Types.Category.FullScreen;
    public string CutinKey = "";
    public string MessageText = "";
    public int WaitFrame = 0;
    public CutinEvent() {}
    
    public static CutinEvent CreateInstance() {
      var ret = new CutinEvent();
      ret.Finish();
      return ret;
    }
    
    public static CutinEvent CreateEmpty() {
      return new CutinEvent();
    }
    
    public static CutinEvent DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly CutinEvent defaultInstance = new CutinEvent();
    public override void Init() {}
    public override void Finish() {}
    public static CutinEvent ParseFrom(byte[] data) {
      var ret = CreateInstance();
      ret.MergeFrom(data);
      return ret;
    }
    
    public static CutinEvent ParseFrom(global::System.IO.Stream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public static CutinEvent ParseFrom(pb::CodedInputStream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    /// <summary>
    /// Tags 10, 26 and 34 are the string fields 1, 3 and 4; 16 and 40 are the Category and
    /// WaitFrame varints.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        if (tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        } else if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        } else {
          switch(tag) {
            case 10: input.ReadString(ref Id); break;
            case 16: input.ReadEnum<CutinEvent.Types.Category>(ref Category); break;
            case 26: input.ReadString(ref CutinKey); break;
            case 34: input.ReadString(ref MessageText); break;
            case 40: input.ReadInt32(ref WaitFrame); break;
            default: input.SkipField(); break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Category != CutinEvent.Types.Category.FullScreen) {
        output.WriteEnum(2, (int) Category, Category);
      }
      if (CutinKey != "") {
        output.WriteString(3, CutinKey);
      }
      if (MessageText != "") {
        output.WriteString(4, MessageText);
      }
      // A WaitFrame of 0 is omitted and reads back as 0 through the initializer.
      if (WaitFrame != 0) {
        output.WriteInt32(5, WaitFrame);
      }
    }
    
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (Category != CutinEvent.Types.Category.FullScreen) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) Category);
      }
      if (CutinKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, CutinKey);
      }
      if (MessageText != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, MessageText);
      }
      if (WaitFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, WaitFrame);
      }
      return size;
    }
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    #region Nested Types
    public static class Types {
      #region Enums
      /// <summary>
      /// The wire values are 0 to 2, and FullScreen = 0 is the default that WriteTo omits.
      /// </summary>
      public enum Category {
        FullScreen = 0,
        Info = 1,
        Notice = 2,
      }
      
      #endregion
    }
    #endregion
  }
  
  /// <summary>
  /// Pairs a target Type with a list of ChangeParam entries, serialized as field 1 and repeated
  /// field 2.
  /// </summary>
  public sealed class ItemChangeParam : pb::Message {
    public ItemChangeParam.Types.Type Type = ItemChangeParam.Types.Type.None;
    public global::System.Collections.Generic.List<global::Master.ChangeParam> Params = new global::System.Collections.Generic.List<global::Master.ChangeParam>();
    public ItemChangeParam() {}
    
    public static ItemChangeParam CreateInstance() {
      var ret = new ItemChangeParam();
      ret.Finish();
      return ret;
    }
    
    public static ItemChangeParam CreateEmpty() {
      return new ItemChangeParam();
    }
    
    public static ItemChangeParam DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly ItemChangeParam defaultInstance = new ItemChangeParam();
    public override void Init() {}
    public override void Finish() {}
    public static ItemChangeParam ParseFrom(byte[] data) {
      var ret = CreateInstance();
      ret.MergeFrom(data);
      return ret;
    }
    
    public static ItemChangeParam ParseFrom(global::System.IO.Stream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public static ItemChangeParam ParseFrom(pb::CodedInputStream input) {
      var ret = CreateInstance();
      ret.MergeFrom(input);
      return ret;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        if (tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        } else if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        } else {
          switch(tag) {
            case 8: input.ReadEnum<ItemChangeParam.Types.Type>(ref Type); break;
            case 18:
              if (Params == null) Params = new global::System.Collections.Generic.List<global::Master.ChangeParam>();
              // Tag 18 is field 2. Params is recreated first if it was set to null, and each entry
              // is built through ChangeParam.CreateInstance.
              input.ReadMessageArray(tag, Params, global::Master.ChangeParam.CreateInstance); break;
            default: input.SkipField(); break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != ItemChangeParam.Types.Type.None) {
        output.WriteEnum(1, (int) Type, Type);
      }
      // Each ChangeParam is written as its own field-2 entry, and CalcSerializedSize counts each
      // element with its own tag and length prefix.
      if (Params != null) {
        output.WriteMessageArray(2, Params);
      }
    }
    
    private int CalcSerializedSize() {
      int size = 0;
      if(Type != ItemChangeParam.Types.Type.None) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if(Params != null) {
        foreach (global::Master.ChangeParam element in Params) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
      }
      return size;
    }
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    #region Nested Types
    public static class Types {
      #region Enums
      /// <summary>
      /// The wire values are 0 to 3. None = 0 is the initial value and is never written.
      /// </summary>
      public enum Type {
        None = 0,
        Self = 1,
        Player = 2,
        Party = 3,
      }
      
      #endregion
    }
    #endregion
  }
}
