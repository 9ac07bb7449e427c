/*
 * Bundles a text, an icon address, a wait flag, a count, a decoration style and a Se string as
 * protocol buffer fields 1 to 6. Parsing goes through ParseFrom into MergeFrom, which maps each
 * known tag to one public field and skips the rest. Writing goes through WriteTo, and
 * SerializedSize recomputes the length through CalcSerializedSize on every read. Both writing
 * methods must test the fields identically, or the size will not match the bytes.
 */
using Google.ProtocolBuffers;
namespace Command {
  public sealed class RightMessageResponse : Google.ProtocolBuffers.Message {

    /// <summary>
    /// This string field is named Message, the same as the base type; inside this class's methods
    /// the bare name Message refers to this field.
    /// </summary>
    public string Message = "";
    public string IconAddress = "";
    /// <summary>
    /// false is the default and is never written; only true sends tag 24 with a one-byte value.
    /// </summary>
    public bool WaitOthers = false;
    public int Count = 0;
    public RightMessageResponse.Types.Decoration Decoration = RightMessageResponse.Types.Decoration.Normal;
    public string Se = "";

    public RightMessageResponse() {
    }

    public static RightMessageResponse CreateInstance() {
      RightMessageResponse result = new RightMessageResponse();
      result.Finish();
      return result;
    }

    public static RightMessageResponse CreateEmpty() {
      return new RightMessageResponse();
    }

    public static RightMessageResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static RightMessageResponse ParseFrom(byte[] data) {
      RightMessageResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static RightMessageResponse ParseFrom(System.IO.Stream input) {
      RightMessageResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static RightMessageResponse ParseFrom(CodedInputStream input) {
      RightMessageResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(CodedInputStream input) {
      uint tag = 0;
      int field_number;
      while(input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            throw InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref Message);
            break;
          }
          case 18: {
            input.ReadString(ref IconAddress);
            break;
          }
          case 24: {
            input.ReadBool(ref WaitOthers);
            break;
          }
          case 32: {
            input.ReadInt32(ref Count);
            break;
          }
          case 40: {
            input.ReadEnum<RightMessageResponse.Types.Decoration>(ref Decoration);
            break;
          }
          case 50: {
            // Tag 50 is field 6 with the length-delimited wire type (6 << 3 | 2).
            input.ReadString(ref Se);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      if(Message != "") {
        output.WriteString(1, Message);
      }
      if(IconAddress != "") {
        output.WriteString(2, IconAddress);
      }
      // Example: WaitOthers true with Count 3 and every other field at its default writes the
      // bytes 24, 1, 32, 3. CalcSerializedSize reports the same four bytes as 2 + 2.
      if(WaitOthers != false) {
        output.WriteBool(3, WaitOthers);
      }
      if(Count != 0) {
        output.WriteInt32(4, Count);
      }
      if(Decoration != RightMessageResponse.Types.Decoration.Normal) {
        output.WriteEnum(5, (int) Decoration, Decoration);
      }
      if(Se != "") {
        output.WriteString(6, Se);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if(Message != "") {
        size += CodedOutputStream.ComputeStringSize(1, Message);
      }
      if(IconAddress != "") {
        size += CodedOutputStream.ComputeStringSize(2, IconAddress);
      }
      if(WaitOthers != false) {
        size += CodedOutputStream.ComputeBoolSize(3, WaitOthers);
      }
      if(Count != 0) {
        size += CodedOutputStream.ComputeInt32Size(4, Count);
      }
      if(Decoration != RightMessageResponse.Types.Decoration.Normal) {
        size += CodedOutputStream.ComputeEnumSize(5, (int) Decoration);
      }
      if(Se != "") {
        size += CodedOutputStream.ComputeStringSize(6, Se);
      }
      return size;
    }

    /// <summary>
    /// One instance is shared through DefaultInstance. Its fields are public and writable, so a
    /// change to it is seen by every caller.
    /// </summary>
    private static readonly RightMessageResponse defaultInstance = new RightMessageResponse();
    public static class Types {
      public enum Decoration {
        Normal = 0,
        UnderLine = 1,
      }
    }
  }
}
