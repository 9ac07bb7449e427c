/*
 * Holds one map event entry and converts it to and from protocol buffer wire format. It has a
 * string Id, a list of MapEventCond conditions and an Events value. Conditions are read as nested
 * messages, with MapEventCond.CreateInstance creating each one, and written as one length-prefixed
 * message per element. Events is treated as a set of bits, and ContainsEventType tests for one of
 * them.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
  public sealed class MapEventInfo : pb::Message {
    public string Id = "";
    /// <summary>
    /// Each element is a separate nested message; parsing adds to this list rather than replacing
    /// it.
    /// </summary>
    public scg::List<global::Master.MapEventCond> Cond = new scg::List<global::Master.MapEventCond>();
    public global::Master.MapEventInfo.Types.EventType Events = global::Master.MapEventInfo.Types.EventType.NoneCondType;

    public MapEventInfo() { }
    private static readonly MapEventInfo defaultInstance = new MapEventInfo();
    
    public static MapEventInfo CreateInstance()
    {
      MapEventInfo result = new MapEventInfo();
      result.Finish();
      return result;
    }
    public static MapEventInfo CreateEmpty()
    {
      return new MapEventInfo();
    }
    
    public static MapEventInfo DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static MapEventInfo ParseFrom(byte[] data) {
      MapEventInfo result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static MapEventInfo ParseFrom(global::System.IO.Stream input) {
      MapEventInfo result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static MapEventInfo ParseFrom(pb::CodedInputStream input) {
      MapEventInfo result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public override void MergeFrom(pb::CodedInputStream input) {
      
      uint tag = 0;
      // 10 = 1*8 + 2 is Id, 18 = 2*8 + 2 is one nested condition, and 24 = 3*8 + 0 is Events as a
      // varint.
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            if(Cond == null) Cond = new global::System.Collections.Generic.List<global::Master.MapEventCond>();
            // Each occurrence of tag 18 creates one MapEventCond through the factory and appends
            // it, so input order is kept.
            input.ReadMessageArray(tag, Cond, global::Master.MapEventCond.CreateInstance);
            break;
          }
          case 24: {
            input.ReadEnum(ref Events);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Cond != null) {
        // Each condition is written with field 2 and its own length prefix, in list order.
        output.WriteMessageArray(2, Cond);
      }
      if ((int)Events != 0) {
        output.WriteEnum(3, (int)Events, Events);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (Cond != null) {
        foreach (global::Master.MapEventCond element in Cond) {
          // Each nested message counts its tag, its length prefix and MapEventCond's own
          // SerializedSize.
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
      }
      if ((int)Events != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(3, (int)Events);
      }
      return size;
    }

    /// <summary>
    /// Tests bits with AND. For example, Events = 5 (OpenDoor | LeaveBattle) gives true for
    /// OpenDoor and false for CloseDoor. Passing NoneCondType (0) always gives false.
    /// </summary>
    public bool ContainsEventType(MapEventInfo.Types.EventType type) => (Events & type) != 0;

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
    public static class Types {
      /// <summary>
      /// The values 1, 2 and 4 are single bits, so they can be combined in Events; a new member
      /// needs its own unused bit for ContainsEventType to work.
      /// </summary>
      public enum EventType {
        NoneCondType = 0,
        OpenDoor = 1,
        CloseDoor = 2,
        LeaveBattle = 4,
      }
      
    }
    #endregion
    
  }
}
