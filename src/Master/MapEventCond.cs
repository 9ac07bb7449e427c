/*
 * Holds one event condition made of a comparison type, a string key and an integer amount, and
 * converts it to and from protocol buffer wire format. MapEventInfo reads and writes lists of
 * these as nested messages. MergeFrom reads fields 1 to 3, skips unknown ones and stops at an
 * end-group tag. WriteTo and CalcSerializedSize leave out the NoneCondType type, an empty Key and
 * a zero Amount.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
  public sealed class MapEventCond : pb::Message {
    /// <summary>
    /// The NoneCondType member is 0, so an unset condition and one read from input without field 1
    /// look the same.
    /// </summary>
    public global::Master.MapEventCond.Types.CondType Type = global::Master.MapEventCond.Types.CondType.NoneCondType;
    public string Key = "";
    public int Amount = 0;

    public MapEventCond() { }
    /// <summary>
    /// This shared static instance has public fields, so changes to it are visible through
    /// DefaultInstance everywhere.
    /// </summary>
    private static readonly MapEventCond defaultInstance = new MapEventCond();
    
    public static MapEventCond CreateInstance()
    {
      MapEventCond result = new MapEventCond();
      result.Finish();
      return result;
    }
    public static MapEventCond CreateEmpty()
    {
      return new MapEventCond();
    }
    
    public static MapEventCond DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static MapEventCond ParseFrom(byte[] data) {
      MapEventCond result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static MapEventCond ParseFrom(global::System.IO.Stream input) {
      MapEventCond result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static MapEventCond ParseFrom(pb::CodedInputStream input) {
      MapEventCond result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public override void MergeFrom(pb::CodedInputStream input) {
      
      uint tag = 0;
      // 8 = 1*8 + 0 is Type as a varint, 18 = 2*8 + 2 is Key as a string, and 24 = 3*8 + 0 is
      // Amount. Repeated tags overwrite earlier values.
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
          case 8: {
            input.ReadEnum(ref Type);
            break;
          }
          case 18: {
            input.ReadString(ref Key);
            break;
          }
          case 24: {
            input.ReadInt32(ref Amount);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// Values equal to their defaults are skipped, so a condition with every field unset writes
    /// zero bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if ((int)Type != 0) {
        output.WriteEnum(1, (int)Type, Type);
      }
      if (Key != "") {
        output.WriteString(2, Key);
      }
      if (Amount != 0) {
        output.WriteInt32(3, Amount);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    /// <summary>
    /// Must count exactly the fields WriteTo emits, because the enclosing message uses this size to
    /// prefix each nested condition.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if ((int)Type != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int)Type);
      }
      if (Key != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Key);
      }
      if (Amount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Amount);
      }
      return size;
    }
    
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
    public static class Types {
      /// <summary>
      /// The numeric values are what goes on the wire, so renumbering members changes how stored
      /// data is read.
      /// </summary>
      public enum CondType {
        NoneCondType = 0,
        Above = 1,
        Under = 2,
      }
      
    }
    #endregion
    
  }
}
