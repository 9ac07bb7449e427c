/*
 * Carries a material-setting event as a protocol-buffer message with a name, an Add/Remove/Change
 * kind and a frame number. ParseFrom starts from a fresh instance and fills it through MergeFrom.
 * WriteTo and CalcSerializedSize skip the same default values (an empty Name, Add and 0) in the
 * same order, so the computed size matches what is written.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {
  #region Messages
  public sealed class MaterialSettingEventResponse : pb::Message {
    public MaterialSettingEventResponse() {
    }
    
    private static readonly MaterialSettingEventResponse defaultInstance = new MaterialSettingEventResponse();
    /// <summary>
    /// Finish is empty, so this gives the same fresh object that CreateEmpty does.
    /// </summary>
    public static MaterialSettingEventResponse CreateInstance() { MaterialSettingEventResponse obj = new MaterialSettingEventResponse(); obj.Finish(); return obj; }
    
    public static MaterialSettingEventResponse CreateEmpty() { return new MaterialSettingEventResponse(); }
    
    public static MaterialSettingEventResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static MaterialSettingEventResponse ParseFrom(byte[] data) {
      MaterialSettingEventResponse obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static MaterialSettingEventResponse ParseFrom(global::System.IO.Stream input) {
      MaterialSettingEventResponse obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static MaterialSettingEventResponse ParseFrom(pb::CodedInputStream input) {
      MaterialSettingEventResponse obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    /// <summary>
    /// Tags are (field &lt;&lt; 3) | wire type: 10 is field 1 as a length-prefixed string, 16 is
    /// field 2 as a varint enum, and 24 is field 3 as a varint int. Unknown tags are skipped, tag 0
    /// is rejected, and an end-group tag stops reading. Fields absent from the input keep their
    /// current values.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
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
            input.ReadString(ref Name);
            break;
          }
          case 16: {
            input.ReadEnum(ref Type);
            break;
          }
          case 24: {
            input.ReadInt32(ref ActiveFrame);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Name != "") {
        output.WriteString(1, Name);
      }
      // Add is enum value 0 and the default, so it is not written. A reader cannot tell an
      // explicit Add from a missing field 2.
      if (Type != global::Command.MaterialSettingEventResponse.Types.Type.Add) {
        output.WriteEnum(2, (int) Type, Type);
      }
      if (ActiveFrame != 0) {
        output.WriteInt32(3, ActiveFrame);
      }
    }
    
    /// <summary>
    /// Computed again on each access.
    /// </summary>
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    private int CalcSerializedSize() {
      int size = 0;
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (Type != global::Command.MaterialSettingEventResponse.Types.Type.Add) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) Type);
      }
      if (ActiveFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, ActiveFrame);
      }
      return size;
    }
    #endregion
    
    #region Nested types
    public static class Types {
      /// <summary>
      /// These numbers are the wire values, so renumbering them changes how existing data is read.
      /// </summary>
      public enum Type {
        Add = 0,
        Remove = 1,
        Change = 2,
      }
      
    }
    #endregion
    
    /// <summary>
    /// WriteTo compares this with "", so an empty name produces no field 1.
    /// </summary>
    public string Name = "";
    public MaterialSettingEventResponse.Types.Type Type = global::Command.MaterialSettingEventResponse.Types.Type.Add;
    /// <summary>
    /// An ActiveFrame of 0 is left out on write and reads back as 0.
    /// </summary>
    public int ActiveFrame = 0;
  }
  
  #endregion
  
}
