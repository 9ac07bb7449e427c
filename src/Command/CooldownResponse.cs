/*
 * A protobuf message that holds a string key and a 32-bit integer frame count. MergeFrom fills the
 * public fields from tagged input. WriteTo emits the fields in field-number order, and
 * CalcSerializedSize totals the same bytes. A field equal to its default ("" or 0) is left out on
 * write and left alone on read, so a parsed message shows defaults for every absent field.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class CooldownResponse : pb::Message {
    public string ActionKey = "";
    public int ActiveFrame = 0;

    public CooldownResponse()  {

    }
    public static CooldownResponse CreateInstance()
    {
      CooldownResponse result = new CooldownResponse();
      result.Finish();
      return result;
    }
    public static CooldownResponse CreateEmpty()
    {
      return new CooldownResponse();
    }
    /// <summary>
    /// One instance is created once and shared. Any change to its public fields is seen by every
    /// caller of DefaultInstance.
    /// </summary>
    private static readonly CooldownResponse defaultInstance = new CooldownResponse();
    public static CooldownResponse DefaultInstance
    {
      get
      {
        return defaultInstance;
      }
    }
    public override void Init()
    {
    }
    public override void Finish()
    {
    }

    public static CooldownResponse ParseFrom(byte[] data)
    {
      CooldownResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static CooldownResponse ParseFrom(global::System.IO.Stream input)
    {
      CooldownResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static CooldownResponse ParseFrom(pb::CodedInputStream input)
    {
      CooldownResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag 10 is field 1 as a length-delimited string, and tag 16 is field 2 as a varint. Any other
    /// tag is skipped, so extra fields in the input do not stop parsing.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
    {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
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
            input.ReadString(ref ActionKey);
            break;
          }
          case 16: {
            input.ReadInt32(ref ActiveFrame);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (ActionKey != "") {
        output.WriteString(1, ActionKey);
      }
      if (ActiveFrame != 0) {
        output.WriteInt32(2, ActiveFrame);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    private int CalcSerializedSize()
    {
      int size = 0;
      if (ActionKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, ActionKey);
      }
      // A negative ActiveFrame is sign-extended to a ten-byte varint, so the field costs 11 bytes.
      // A value of 5 costs 2 bytes.
      if (ActiveFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, ActiveFrame);
      }
      return size;
    }
  }

}
