/*
 * Holds a name string and a boolean flag as a protobuf message. Reading goes from ParseFrom to
 * CreateInstance to MergeFrom, which loops over tags until the input ends or an end-group tag
 * appears. Writing goes through WriteTo. SerializedSize reports the number of bytes WriteTo will
 * produce. Both leave out an empty name and a false flag, so those values are carried only by the
 * field being absent.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ChangeIdleEventResponse : pb::Message {
    public string Name = "";
    public bool ToIdleState = false;

    public ChangeIdleEventResponse()  {

    }
    /// <summary>
    /// This factory runs Finish and CreateEmpty does not. Finish is empty here, so for now both
    /// return equal objects.
    /// </summary>
    public static ChangeIdleEventResponse CreateInstance()
    {
      ChangeIdleEventResponse result = new ChangeIdleEventResponse();
      result.Finish();
      return result;
    }
    public static ChangeIdleEventResponse CreateEmpty()
    {
      return new ChangeIdleEventResponse();
    }
    private static readonly ChangeIdleEventResponse defaultInstance = new ChangeIdleEventResponse();
    public static ChangeIdleEventResponse DefaultInstance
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

    public static ChangeIdleEventResponse ParseFrom(byte[] data)
    {
      ChangeIdleEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ChangeIdleEventResponse ParseFrom(global::System.IO.Stream input)
    {
      ChangeIdleEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ChangeIdleEventResponse ParseFrom(pb::CodedInputStream input)
    {
      ChangeIdleEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(pb::CodedInputStream input)
    {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          // Field numbers start at 1, so no valid field can give a zero tag. A zero tag is
          // rejected rather than treated as the end of input.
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
          // Tag 16 is field 2 with wire type 0. The bool is encoded as a varint.
          case 16: {
            input.ReadBool(ref ToIdleState);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (Name != "") {
        output.WriteString(1, Name);
      }
      if (ToIdleState != false) {
        output.WriteBool(2, ToIdleState);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// This must use the same conditions as WriteTo, or the reported size will not match the bytes
    /// written. For example, name "ab" with a true flag gives 1+1+2 for the string and 1+1 for the
    /// bool, 6 bytes in all.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (ToIdleState != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(2, ToIdleState);
      }
      return size;
    }
  }

}
