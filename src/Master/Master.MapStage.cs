/*
 * Protocol-buffer message for one map stage with 34 numbered fields: ids, display strings, area id
 * lists, per-stage caps, lists of AreaGroup, MapCorridor, Connectable and FixedArea sub-messages,
 * and one FoodSettings sub-message. ParseFrom creates an instance and MergeFrom decodes tagged
 * input into the public fields. WriteTo emits each non-default field in ascending field number,
 * and CalcSerializedSize adds up the same fields to give the byte count. The MapStage.cs partial
 * reads Frame, AreaIds, AreaCount, AreaGroups, Budget, Corridors and the cap lists to classify the
 * stage, resolve area files and fill blueprint parameters.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {

  #region Messages

  public sealed partial class MapStage : pb::Message {
    /// <summary>
    /// One object shared by every DefaultInstance caller; it is built with field defaults and
    /// nothing is parsed into it.
    /// </summary>
    private static readonly MapStage defaultInstance = new MapStage();

    public MapStage() {
    }
    /// <summary>
    /// Every ParseFrom overload starts here. Finish is empty in this class, so the result is the
    /// same as CreateEmpty.
    /// </summary>
    public static MapStage CreateInstance() {
      MapStage defaultInstance = new MapStage();
      defaultInstance.Finish();

      return defaultInstance;
    }
    public static MapStage CreateEmpty() => new MapStage();
    public static MapStage DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    #region Parsing Constructors
    /// <summary>
    /// Each overload starts from a fresh instance, so list fields begin as the empty lists from
    /// their initializers and parsed elements are appended to them.
    /// </summary>
    public static MapStage ParseFrom(byte[] data) {
      MapStage message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static MapStage ParseFrom(global::System.IO.Stream input) {
      MapStage message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    public static MapStage ParseFrom(pb::CodedInputStream input) {
      MapStage message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Each tag is (field number &lt;&lt; 3) | wire type; wire type 0 is a varint and 2 is a
    /// length-delimited block. For example, 8 = 1&lt;&lt;3|0 is Id as a varint and 26 =
    /// 3&lt;&lt;3|2 is Frame as a string. Tags not in the switch are skipped, so input with extra
    /// fields still parses.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        // Field number 0 is never valid in protobuf, so a zero tag is treated as corrupt input.
        if(tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        }
        // An end-group marker ends this message when it is nested as a group; otherwise the loop
        // ends when ReadTag returns false at the end of input.
        if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        }
        switch (tag) {
          default: {
            input.SkipField();
            break;
          }
          case 8: {
            // Scalar cases overwrite the field, so if a field number occurs twice in the input the
            // later value wins.
            input.ReadInt32(ref Id);
            break;
          }
          case 16: {
            input.ReadInt32(ref NextStageId);
            break;
          }
          case 26: {
            input.ReadString(ref Frame);
            break;
          }
          case 34: {
            input.ReadString(ref this.Palette);
            break;
          }
          case 42: {
            input.ReadString(ref DefaultGlobalVolume);
            break;
          }
          case 50: {
            input.ReadString(ref DefaultGlobalLight);
            break;
          }
          case 58: {
            input.ReadString(ref Bgm);
            break;
          }
          case 66: {
            // Each field-8 occurrence (8<<3|2 = 66) appends one string; the null check recreates
            // the list if code set it to null.
            if (AreaIds == null) AreaIds = new global::System.Collections.Generic.List<string>();
            input.ReadStringArray(tag, AreaIds);
            break;
          }
          case 72: {
            input.ReadInt32(ref GroupDropItemLottId);
            break;
          }
          // Int lists accept two tags. 80 = 10<<3|0 carries one unpacked varint element and 82 =
          // 10<<3|2 carries a packed block of many, and both append to CampMaxCount. Fields 11 to
          // 16, 20 to 23 and 30 follow the same pairing.
          case 80:
          case 82: {
            if (CampMaxCount == null) CampMaxCount = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, CampMaxCount);
            break;
          }
          case 88:
          case 90: {
            if (TresureMaxCount == null) TresureMaxCount = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, TresureMaxCount);
            break;
          }
          case 96:
          case 98: {
            if (WoodenBoxMaxCount == null) WoodenBoxMaxCount = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, WoodenBoxMaxCount);
            break;
          }
          case 104:
          case 106: {
            if (PotMaxCount == null) PotMaxCount = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, PotMaxCount);
            break;
          }
          case 112:
          case 114: {
            if (ConnectionType == null) ConnectionType = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, ConnectionType);
            break;
          }
          case 120:
          case 122: {
            if (StartAreas == null) StartAreas = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, StartAreas);
            break;
          }
          // From field 16 on, tags are 128 or more: 128 = 16<<3|0 and 130 = 16<<3|2. As varints
          // these tags take two bytes on the wire.
          case 128:
          case 130: {
            if (AreaCount == null) AreaCount = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, AreaCount);
            break;
          }
          // Each field-17 block (17<<3|2 = 138) is decoded into a new AreaGroup from
          // AreaGroup.CreateInstance and appended. Corridors (146), Connectables (154) and
          // FixedAreas (202) use the same pattern with their own factories.
          case 138: {
            if (AreaGroups == null) AreaGroups = new global::System.Collections.Generic.List<global::Master.AreaGroup>();
            input.ReadMessageArray(tag, AreaGroups, global::Master.AreaGroup.CreateInstance);
            break;
          }
          case 146: {
            if (Corridors == null) Corridors = new global::System.Collections.Generic.List<global::Master.MapCorridor>();
            input.ReadMessageArray(tag, Corridors, global::Master.MapCorridor.CreateInstance);
            break;
          }
          case 154: {
            if (Connectables == null) Connectables = new global::System.Collections.Generic.List<global::Master.Connectable>();
            input.ReadMessageArray(tag, Connectables, global::Master.Connectable.CreateInstance);
            break;
          }
          case 160:
          case 162: {
            if (EnsembleStory == null) EnsembleStory = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, EnsembleStory);
            break;
          }
          case 168:
          case 170: {
            if (CommonStory == null) CommonStory = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, CommonStory);
            break;
          }
          case 176:
          case 178: {
            if (Budget == null) Budget = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, Budget);
            break;
          }
          case 184:
          case 186: {
            if (ExtraBudget == null) ExtraBudget = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, ExtraBudget);
            break;
          }
          // 192 = 24<<3|0: MetaMapId is one varint and has no packed form; ExtraCorridorProb
          // (232), MonsterLevel (256) and GlobalMonsterProb (264) are read the same way.
          case 192: {
            input.ReadInt32(ref MetaMapId);
            break;
          }
          case 202: {
            if (FixedAreas == null) FixedAreas = new global::System.Collections.Generic.List<global::Master.FixedArea>();
            input.ReadMessageArray(tag, FixedAreas, global::Master.FixedArea.CreateInstance);
            break;
          }
          case 210: {
            input.ReadString(ref NormalAreas);
            break;
          }
          case 218: {
            input.ReadString(ref HubAreas);
            break;
          }
          case 226: {
            input.ReadString(ref LadderAreas);
            break;
          }
          case 232: {
            input.ReadInt32(ref ExtraCorridorProb);
            break;
          }
          case 240:
          case 242: {
            if (CorridorLength == null) CorridorLength = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, CorridorLength);
            break;
          }
          case 250: {
            input.ReadString(ref AttachRoomId);
            break;
          }
          case 256: {
            input.ReadInt32(ref MonsterLevel);
            break;
          }
          case 264: {
            input.ReadInt32(ref GlobalMonsterProb);
            break;
          }
          // 274 = 34<<3|2. Unlike the list cases, this reads into the FoodSettings object the
          // field already holds instead of creating a new one.
          case 274: {
            input.ReadMessage(FoodSettings);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Scalars equal to 0, strings equal to "" and null lists are skipped. Because defaults are not
    /// written, a parsed copy cannot tell an unset field from one set to its default.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (NextStageId != 0) {
        output.WriteInt32(2, NextStageId);
      }
      if (Frame != "") {
        output.WriteString(3, Frame);
      }
      if (this.Palette != "") {
        output.WriteString(4, this.Palette);
      }
      if (DefaultGlobalVolume != "") {
        output.WriteString(5, DefaultGlobalVolume);
      }
      if (DefaultGlobalLight != "") {
        output.WriteString(6, DefaultGlobalLight);
      }
      if (Bgm != "") {
        output.WriteString(7, Bgm);
      }
      // Lists are handed to the writer whenever they are non-null, including when empty; the array
      // writer decides what an empty list produces.
      if (AreaIds != null) {
        output.WriteStringArray(8, AreaIds);
      }
      if (GroupDropItemLottId != 0) {
        output.WriteInt32(9, GroupDropItemLottId);
      }
      if (CampMaxCount != null) {
        output.WriteInt32Array(10, CampMaxCount);
      }
      if (TresureMaxCount != null) {
        output.WriteInt32Array(11, TresureMaxCount);
      }
      if (WoodenBoxMaxCount != null) {
        output.WriteInt32Array(12, WoodenBoxMaxCount);
      }
      if (PotMaxCount != null) {
        output.WriteInt32Array(13, PotMaxCount);
      }
      if (ConnectionType != null) {
        output.WriteInt32Array(14, ConnectionType);
      }
      if (StartAreas != null) {
        output.WriteInt32Array(15, StartAreas);
      }
      if (AreaCount != null) {
        output.WriteInt32Array(16, AreaCount);
      }
      if (AreaGroups != null) {
        output.WriteMessageArray(17, AreaGroups);
      }
      if (Corridors != null) {
        output.WriteMessageArray(18, Corridors);
      }
      if (Connectables != null) {
        output.WriteMessageArray(19, Connectables);
      }
      if (EnsembleStory != null) {
        output.WriteInt32Array(20, EnsembleStory);
      }
      if (CommonStory != null) {
        output.WriteInt32Array(21, CommonStory);
      }
      if (Budget != null) {
        output.WriteInt32Array(22, Budget);
      }
      if (ExtraBudget != null) {
        output.WriteInt32Array(23, ExtraBudget);
      }
      if (MetaMapId != 0) {
        output.WriteInt32(24, MetaMapId);
      }
      if (FixedAreas != null) {
        output.WriteMessageArray(25, FixedAreas);
      }
      if (NormalAreas != "") {
        output.WriteString(26, NormalAreas);
      }
      if (HubAreas != "") {
        output.WriteString(27, HubAreas);
      }
      if (LadderAreas != "") {
        output.WriteString(28, LadderAreas);
      }
      if (ExtraCorridorProb != 0) {
        output.WriteInt32(29, ExtraCorridorProb);
      }
      if (CorridorLength != null) {
        output.WriteInt32Array(30, CorridorLength);
      }
      if (AttachRoomId != "") {
        output.WriteString(31, AttachRoomId);
      }
      if (MonsterLevel != 0) {
        output.WriteInt32(32, MonsterLevel);
      }
      if (GlobalMonsterProb != 0) {
        output.WriteInt32(33, GlobalMonsterProb);
      }
      // The field initializer makes FoodSettings non-null, so field 34 is written on every call,
      // even when the sub-message holds only defaults, unless code sets the field to null.
      if (this.FoodSettings != null) {
        output.WriteMessage(34, this.FoodSettings);
      }
    }

    /// <summary>
    /// Recomputed on every read, with no caching, so each access walks every list again.
    /// </summary>
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must count exactly what WriteTo emits, with the same field numbers and skip conditions,
    /// because this is the message's byte length. A worked case: Id = 5 costs one tag byte plus one
    /// value byte, 2 in all.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (NextStageId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, NextStageId);
      }
      if (Frame != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Frame);
      }
      if (this.Palette != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, this.Palette);
      }
      if (DefaultGlobalVolume != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, DefaultGlobalVolume);
      }
      if (DefaultGlobalLight != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, DefaultGlobalLight);
      }
      if (Bgm != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, Bgm);
      }
      // Each AreaIds string adds its tag, a length prefix and its UTF-8 bytes; for example, "a1"
      // in field 8 costs 1 + 1 + 2 = 4.
      if (AreaIds != null) {
        foreach (string element in AreaIds) {
          size += pb::CodedOutputStream.ComputeStringSize(8, element);
        }
      }
      if (GroupDropItemLottId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(9, GroupDropItemLottId);
      }
      // Each int element adds ComputeInt32Size under its field number, so the cost grows with the
      // list's length.
      if (CampMaxCount != null) {
        foreach (int element in CampMaxCount) {
          size += pb::CodedOutputStream.ComputeInt32Size(10, element);
        }
      }
      if (TresureMaxCount != null) {
        foreach (int element in TresureMaxCount) {
          size += pb::CodedOutputStream.ComputeInt32Size(11, element);
        }
      }
      if (WoodenBoxMaxCount != null) {
        foreach (int element in WoodenBoxMaxCount) {
          size += pb::CodedOutputStream.ComputeInt32Size(12, element);
        }
      }
      if (PotMaxCount != null) {
        foreach (int element in PotMaxCount) {
          size += pb::CodedOutputStream.ComputeInt32Size(13, element);
        }
      }
      if (ConnectionType != null) {
        foreach (int element in ConnectionType) {
          size += pb::CodedOutputStream.ComputeInt32Size(14, element);
        }
      }
      if (StartAreas != null) {
        foreach (int element in StartAreas) {
          size += pb::CodedOutputStream.ComputeInt32Size(15, element);
        }
      }
      if (AreaCount != null) {
        foreach (int element in AreaCount) {
          size += pb::CodedOutputStream.ComputeInt32Size(16, element);
        }
      }
      // Each message element adds its tag, a length prefix and the element's own serialized size.
      if (AreaGroups != null) {
        foreach (global::Master.AreaGroup element in AreaGroups) {
          size += pb::CodedOutputStream.ComputeMessageSize(17, element);
        }
      }
      if (Corridors != null) {
        foreach (global::Master.MapCorridor element in Corridors) {
          size += pb::CodedOutputStream.ComputeMessageSize(18, element);
        }
      }
      if (Connectables != null) {
        foreach (global::Master.Connectable element in Connectables) {
          size += pb::CodedOutputStream.ComputeMessageSize(19, element);
        }
      }
      if (EnsembleStory != null) {
        foreach (int element in EnsembleStory) {
          size += pb::CodedOutputStream.ComputeInt32Size(20, element);
        }
      }
      if (CommonStory != null) {
        foreach (int element in CommonStory) {
          size += pb::CodedOutputStream.ComputeInt32Size(21, element);
        }
      }
      if (Budget != null) {
        foreach (int element in Budget) {
          size += pb::CodedOutputStream.ComputeInt32Size(22, element);
        }
      }
      if (ExtraBudget != null) {
        foreach (int element in ExtraBudget) {
          size += pb::CodedOutputStream.ComputeInt32Size(23, element);
        }
      }
      // Field 24's tag, 192, takes two varint bytes, so a MetaMapId of 1 costs 2 + 1 = 3 bytes.
      if (MetaMapId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(24, MetaMapId);
      }
      if (FixedAreas != null) {
        foreach (global::Master.FixedArea element in FixedAreas) {
          size += pb::CodedOutputStream.ComputeMessageSize(25, element);
        }
      }
      if (NormalAreas != "") {
        size += pb::CodedOutputStream.ComputeStringSize(26, NormalAreas);
      }
      if (HubAreas != "") {
        size += pb::CodedOutputStream.ComputeStringSize(27, HubAreas);
      }
      if (LadderAreas != "") {
        size += pb::CodedOutputStream.ComputeStringSize(28, LadderAreas);
      }
      if (ExtraCorridorProb != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(29, ExtraCorridorProb);
      }
      if (CorridorLength != null) {
        foreach (int element in CorridorLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(30, element);
        }
      }
      if (AttachRoomId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(31, AttachRoomId);
      }
      if (MonsterLevel != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(32, MonsterLevel);
      }
      if (GlobalMonsterProb != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(33, GlobalMonsterProb);
      }
      // If FoodSettings serializes to zero bytes, it still costs a two-byte tag for 274 plus a
      // one-byte zero length, 3 bytes.
      if (this.FoodSettings != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(34, this.FoodSettings);
      }
      return size;
    }
    #endregion

    #region Fields
    /// <summary>
    /// Detect's error message names the stage by this value; 0 is the default and is not written.
    /// </summary>
    public int Id = 0;
    
    public int NextStageId = 0;
    
    /// <summary>
    /// Detect treats any non-empty Frame as a Solid stage, ahead of every other kind.
    /// </summary>
    public string Frame = "";
    
    public string Palette = "";
    
    public string DefaultGlobalVolume = "";
    
    public string DefaultGlobalLight = "";
    
    public string Bgm = "";
    
    /// <summary>
    /// Entries are either numeric area ids or literal paths; GetAreaFiles indexes this list by area
    /// number, and Detect counts its entries for Single.
    /// </summary>
    public scg::List<string> AreaIds = new global::System.Collections.Generic.List<string>();
    
    public int GroupDropItemLottId = 0;
    
    /// <summary>
    /// SetBlueprintParam copies this list, TresureMaxCount, WoodenBoxMaxCount, PotMaxCount and
    /// StartAreas onto the blueprint parameter.
    /// </summary>
    public scg::List<int> CampMaxCount = new global::System.Collections.Generic.List<int>();
    
    public scg::List<int> TresureMaxCount = new global::System.Collections.Generic.List<int>();
    
    public scg::List<int> WoodenBoxMaxCount = new global::System.Collections.Generic.List<int>();
    
    public scg::List<int> PotMaxCount = new global::System.Collections.Generic.List<int>();
    
    /// <summary>
    /// Stored as plain ints; it shares its name with the Types.ConnectionType enum but is a
    /// List&lt;int&gt;.
    /// </summary>
    public scg::List<int> ConnectionType = new global::System.Collections.Generic.List<int>();
    
    public scg::List<int> StartAreas = new global::System.Collections.Generic.List<int>();
    
    /// <summary>
    /// When AreaCount.Valid() and AreaGroups.Valid() both hold, Detect picks Pattern, unless Single
    /// or Solid matched first.
    /// </summary>
    public scg::List<int> AreaCount = new global::System.Collections.Generic.List<int>();
    
    public scg::List<global::Master.AreaGroup> AreaGroups = new global::System.Collections.Generic.List<global::Master.AreaGroup>();
    
    public scg::List<global::Master.MapCorridor> Corridors = new global::System.Collections.Generic.List<global::Master.MapCorridor>();
    
    public scg::List<global::Master.Connectable> Connectables = new global::System.Collections.Generic.List<global::Master.Connectable>();
    
    public scg::List<int> EnsembleStory = new global::System.Collections.Generic.List<int>();
    
    public scg::List<int> CommonStory = new global::System.Collections.Generic.List<int>();
    
    /// <summary>
    /// A non-empty Budget makes Detect pick Cubic, but only when no earlier kind matched.
    /// </summary>
    public scg::List<int> Budget = new global::System.Collections.Generic.List<int>();
    
    public scg::List<int> ExtraBudget = new global::System.Collections.Generic.List<int>();
    
    public int MetaMapId = 0;
    
    public scg::List<global::Master.FixedArea> FixedAreas = new global::System.Collections.Generic.List<global::Master.FixedArea>();
    
    public string NormalAreas = "";
    
    public string HubAreas = "";
    
    public string LadderAreas = "";
    
    public int ExtraCorridorProb = 0;
    
    public scg::List<int> CorridorLength = new global::System.Collections.Generic.List<int>();
    
    public string AttachRoomId = "";
    
    public int MonsterLevel = 0;
    
    public int GlobalMonsterProb = 0;
    
    /// <summary>
    /// Initialized to a new object rather than null, which is why field 34 is always written and
    /// why case 274 can read into it.
    /// </summary>
    public global::Master.FoodSettings FoodSettings = new global::Master.FoodSettings();
    #endregion

    #region Enums
    public static partial class Types {
      /// <summary>
      /// Door is 0, Gate 1, Both 2 and Blank 3 in declaration order.
      /// </summary>
      public enum ConnectionType {
        Door,
        Gate,
        Both,
        Blank
      }
      /// <summary>
      /// North is 0, South 1, East 2 and West 3; this is a separate type from the Direction that
      /// CanConnect takes.
      /// </summary>
      public enum Dir {
        North,
        South,
        East,
        West
      }
    }
    #endregion
  }
  #endregion
}
#endregion Designer generated code
