/*
 * Carries a name, a Game.FigureType, an action string and a page index, and converts them to and
 * from protocol buffer wire format. ParseFrom creates an instance and merges the input into it
 * field by field. WriteTo emits only fields that differ from their initializers, and
 * CalcSerializedSize repeats those tests so SerializedSize matches the written bytes.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
using Game;
namespace Master {
  
  #region Messages
  public sealed class FigureDebug : pb::Message {
    public FigureDebug() { }
    public static FigureDebug CreateInstance()
    {
      var msg = new FigureDebug(); msg.Finish(); return msg;
    }
    private static readonly FigureDebug defaultInstance = new FigureDebug();
    public static FigureDebug CreateEmpty()
    {
      return new FigureDebug();
    }
    public static FigureDebug DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public string Name = "";
    
    /// <summary>
    /// NoneFigureType doubles as "absent": it is never written, and an input without field 2 leaves
    /// it in place.
    /// </summary>
    public Game.FigureType FigureType = Game.FigureType.NoneFigureType;
    
    public string Action = "";
    
    public int PageIndex = 0;
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static FigureDebug ParseFrom(byte[] data) {
      FigureDebug msg = FigureDebug.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static FigureDebug ParseFrom(global::System.IO.Stream input) {
      FigureDebug msg = FigureDebug.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static FigureDebug ParseFrom(pb::CodedInputStream input) {
      FigureDebug msg = FigureDebug.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        // Tags 16 and 32 are fields 2 and 4 in varint form, while 10 and 26 are length-delimited
        // strings for fields 1 and 3. Tag 0 throws and any other tag is skipped.
        switch (tag) {
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          // Placing default before the cases does not change matching in C#; known tags still
          // reach their own case.
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref this.Name);
            break;
          }
          case 16: {
            input.ReadEnum(ref this.FigureType);
            break;
          }
          case 26: {
            input.ReadString(ref this.Action);
            break;
          }
          case 32: {
            input.ReadInt32(ref this.PageIndex);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Name != "") {
        output.WriteString(1, Name);
      }
      if (FigureType != global::Game.FigureType.NoneFigureType) {
        // The enum goes out as its integer value, and ComputeEnumSize below sizes that same
        // integer.
        output.WriteEnum(2, (int) FigureType, FigureType);
      }
      if (Action != "") {
        output.WriteString(3, Action);
      }
      // A PageIndex of 0 is omitted, so 0 and absent read back the same. A negative index is still
      // written, as a ten-byte varint under the usual int32 encoding.
      if (PageIndex != 0) {
        output.WriteInt32(4, PageIndex);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    private int CalcSerializedSize() {
      int size = 0;
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (FigureType != global::Game.FigureType.NoneFigureType) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) FigureType);
      }
      if (Action != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Action);
      }
      if (PageIndex != 0) {
        // Example: PageIndex 3 costs 2 bytes, one for tag 32 and one for the value. A value of 200
        // costs 3, since values from 128 up need a second varint byte.
        size += pb::CodedOutputStream.ComputeInt32Size(4, PageIndex);
      }
      return size;
    }
    
  }
  
  #endregion
  
}
