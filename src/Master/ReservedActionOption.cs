/*
 * Holds one reserved-action option as a protocol buffer message with three scalar fields: Type
 * (field 1), Use (field 2) and Prob (field 3). The ParseFrom overloads build an instance through
 * CreateInstance and fill it with MergeFrom. WriteTo and CalcSerializedSize walk the same fields
 * in the same order and skip any field still at its default, so a message with all defaults
 * serializes to zero bytes.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {

  public sealed class ReservedActionOption : global::Google.ProtocolBuffers.Message {
    /// <summary>
    /// Shared static instance returned by DefaultInstance; its fields are public and mutable, so a
    /// write to it changes the value every caller of DefaultInstance sees.
    /// </summary>
    private static readonly global::Master.ReservedActionOption defaultInstance = new ReservedActionOption();
    public static ReservedActionOption CreateInstance() {
      var result = new ReservedActionOption();
      result.Finish();
      return result;
    }
    public static ReservedActionOption CreateEmpty()
    {
      return new ReservedActionOption();
    }
    
    public static ReservedActionOption DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public override void Init() {
    }
    
    public override void Finish() {
    }

    public static ReservedActionOption ParseFrom(byte[] data) {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static ReservedActionOption ParseFrom(global::System.IO.Stream input) {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static ReservedActionOption ParseFrom(pb::CodedInputStream input) {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #region Nested Types

    public static class Types {

      public enum Type {
        None = 0,
        ForceFaceTarget = 1,
        /// <summary>
        /// 一定確率でカウンターが発生する処理
        /// </summary>
        CounterHappenProb = 2,
      }
    }

    #endregion


    public Master.ReservedActionOption.Types.Type Type = global::Master.ReservedActionOption.Types.Type.None;
    public bool Use = false;
    public int Prob = 0;
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Each tag is the field number shifted left three bits OR the wire type, so 8 is field 1 as
      // a varint, 16 is field 2 and 24 is field 3; unknown tags are skipped, so extra fields in
      // the data are ignored instead of failing.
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
          case 16: {
            input.ReadBool(ref Use);
            break;
          }
          case 24: {
            input.ReadInt32(ref Prob);
            break;
          }
        }
      }
    }
    
    
    public override void WriteTo(pb::CodedOutputStream output) {
      // A field at its default is left out entirely, and a reader treats that the same as an
      // explicit default; CalcSerializedSize applies the same conditions so SerializedSize matches
      // the bytes written here.
      if (Type != global::Master.ReservedActionOption.Types.Type.None) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if (Use != false) {
        output.WriteBool(2, Use);
      }
      if (Prob != 0) {
        output.WriteInt32(3, Prob);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    private int CalcSerializedSize() {
      
      int size = 0;
      if (Type != global::Master.ReservedActionOption.Types.Type.None) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int)Type);
      }
      if (Use != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(2, Use);
      }
      if (Prob != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Prob);
      }
      return size;
    }
  }
}
