/*
 * Carries a text with a size, a screen location, a float ShowSecond and an icon string, encoded as
 * protocol buffer fields 1 to 5. ParseFrom starts from default values and lets MergeFrom assign
 * each recognised tag to its field while skipping unknown ones. WriteTo and CalcSerializedSize
 * walk the same five fields and omit each one left at its default. Both enums live in the nested
 * Types class, and for each one the member with value 0 is the wire default.
 */
using Google.ProtocolBuffers;
namespace Command {
  public sealed class ShowMessageResponse : Google.ProtocolBuffers.Message {

    public string Message = "";
    public ShowMessageResponse.Types.MessageSize MessageSize = ShowMessageResponse.Types.MessageSize.Small;
    /// <summary>
    /// Bottom is 0 and is never sent. Bottom2 (3) is a distinct value and is written like Center or
    /// Top.
    /// </summary>
    public ShowMessageResponse.Types.MessageLocation MessageLocation = ShowMessageResponse.Types.MessageLocation.Bottom;
    /// <summary>
    /// 0f means no field 4 is written. A reader that sees no field 4 keeps 0f, so an explicit zero
    /// cannot be told apart from an absent value.
    /// </summary>
    public float ShowSecond = 0f;
    public string Icon = "";

    public ShowMessageResponse() {
    }

    public static ShowMessageResponse CreateInstance() {
      ShowMessageResponse result = new ShowMessageResponse();
      result.Finish();
      return result;
    }

    public static ShowMessageResponse CreateEmpty() {
      return new ShowMessageResponse();
    }

    public static ShowMessageResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static ShowMessageResponse ParseFrom(byte[] data) {
      ShowMessageResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ShowMessageResponse ParseFrom(System.IO.Stream input) {
      ShowMessageResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ShowMessageResponse ParseFrom(CodedInputStream input) {
      ShowMessageResponse result = CreateInstance();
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
          case 16: {
            input.ReadEnum<ShowMessageResponse.Types.MessageSize>(ref MessageSize);
            break;
          }
          case 24: {
            input.ReadEnum<ShowMessageResponse.Types.MessageLocation>(ref MessageLocation);
            break;
          }
          // Tag 37 is field 4 with the fixed 32-bit wire type (4 << 3 | 5), so the value always
          // takes four bytes after the tag.
          case 37: {
            input.ReadFloat(ref ShowSecond);
            break;
          }
          case 42: {
            input.ReadString(ref Icon);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      if(Message != "") {
        output.WriteString(1, Message);
      }
      if(MessageSize != ShowMessageResponse.Types.MessageSize.Small) {
        output.WriteEnum(2, (int) MessageSize, MessageSize);
      }
      // Example: a MessageLocation of Top writes tag 24 and then the varint 2, two bytes.
      // CalcSerializedSize adds the same two bytes through ComputeEnumSize(3, 2).
      if(MessageLocation != ShowMessageResponse.Types.MessageLocation.Bottom) {
        output.WriteEnum(3, (int) MessageLocation, MessageLocation);
      }
      if(ShowSecond != 0f) {
        output.WriteFloat(4, ShowSecond);
      }
      if(Icon != "") {
        output.WriteString(5, Icon);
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
      if(MessageSize != ShowMessageResponse.Types.MessageSize.Small) {
        size += CodedOutputStream.ComputeEnumSize(2, (int) MessageSize);
      }
      if(MessageLocation != ShowMessageResponse.Types.MessageLocation.Bottom) {
        size += CodedOutputStream.ComputeEnumSize(3, (int) MessageLocation);
      }
      if(ShowSecond != 0f) {
        size += CodedOutputStream.ComputeFloatSize(4, ShowSecond);
      }
      if(Icon != "") {
        size += CodedOutputStream.ComputeStringSize(5, Icon);
      }
      return size;
    }

    /// <summary>
    /// One instance is shared by every caller of DefaultInstance. Its public fields are writable,
    /// so a change made through it is seen everywhere.
    /// </summary>
    private static readonly ShowMessageResponse defaultInstance = new ShowMessageResponse();
    public static class Types {
      public enum MessageLocation {
        Bottom = 0,
        Center = 1,
        Top = 2,
        Bottom2 = 3,
      }
      public enum MessageSize {
        Small = 0,
        Big = 1,
      }
    }
  }
}
