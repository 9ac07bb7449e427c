/*
 * Holds one map record and converts it to and from protocol buffer wire format. It has a string
 * Id, a section count, a list of TmxMeta nested messages, a list of OneShot strings and an area
 * type. MergeFrom fills fields 1 to 5 by tag, adding to the two lists and overwriting the scalars.
 * WriteTo and CalcSerializedSize use the same field numbers and skip an empty Id, a zero
 * SectionCount and the Normal area type.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
  public sealed class MapTmx : pb::Message {
    public string Id = "";
    public int SectionCount = 0;
    /// <summary>
    /// Parsed elements are created with TmxMeta.CreateInstance and appended in input order.
    /// </summary>
    public scg::List<global::Master.TmxMeta> Meta = new scg::List<global::Master.TmxMeta>();
    public scg::List<string> OneShot = new scg::List<string>();
    public global::Master.MapTmx.Types.AreaType Type = global::Master.MapTmx.Types.AreaType.Normal;

    public MapTmx() { }
    /// <summary>
    /// This shared static instance has public fields, so changes to it are visible through
    /// DefaultInstance everywhere.
    /// </summary>
    private static readonly MapTmx defaultInstance = new MapTmx();
    
    public static MapTmx CreateInstance()
    {
      MapTmx result = new MapTmx();
      result.Finish();
      return result;
    }
    public static MapTmx CreateEmpty()
    {
      return new MapTmx();
    }
    
    public static MapTmx DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static MapTmx ParseFrom(byte[] data) {
      MapTmx result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static MapTmx ParseFrom(global::System.IO.Stream input) {
      MapTmx result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static MapTmx ParseFrom(pb::CodedInputStream input) {
      MapTmx result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public override void MergeFrom(pb::CodedInputStream input) {
      
      uint tag = 0;
      // Tags are 10, 16, 26, 34 and 40, i.e. fields 1 to 5 times 8 plus wire type 2 for strings
      // and messages and 0 for the int and enum.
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
          case 16: {
            input.ReadInt32(ref SectionCount);
            break;
          }
          case 26: {
            // The null check lets the parser recover when the public list field was set to null
            // before merging.
            if(Meta == null) Meta = new global::System.Collections.Generic.List<global::Master.TmxMeta>();
            input.ReadMessageArray(tag, Meta, global::Master.TmxMeta.CreateInstance);
            break;
          }
          case 34: {
            // Each tag 34 adds one string, so repeated entries and their order are preserved.
            if(OneShot == null) OneShot = new global::System.Collections.Generic.List<string>();
            input.ReadStringArray(tag, OneShot);
            break;
          }
          case 40: {
            input.ReadEnum(ref Type);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// Lists are written element by element in order, and default scalars are omitted, so Normal
    /// areas carry no field 5.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (SectionCount != 0) {
        output.WriteInt32(2, SectionCount);
      }
      if (Meta != null) {
        output.WriteMessageArray(3, Meta);
      }
      if (OneShot != null) {
        output.WriteStringArray(4, OneShot);
      }
      if ((int)Type != 0) {
        output.WriteEnum(5, (int)Type, Type);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    /// <summary>
    /// Each TmxMeta element adds its tag, a length prefix and its own size, and each string adds
    /// its tag and length.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (SectionCount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, SectionCount);
      }
      if (Meta != null) {
        foreach (global::Master.TmxMeta element in Meta) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, element);
        }
      }
      if (OneShot != null) {
        foreach (string element in OneShot) {
          size += pb::CodedOutputStream.ComputeStringSize(4, element);
        }
      }
      if ((int)Type != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(5, (int)Type);
      }
      return size;
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
    public static class Types {
      /// <summary>
      /// Normal is the 0 member, so an area read from data without field 5 is Normal.
      /// </summary>
      public enum AreaType {
        Normal = 0,
        Branch = 1,
        Boss = 2,
      }
      
    }
    #endregion
    
  }
}
