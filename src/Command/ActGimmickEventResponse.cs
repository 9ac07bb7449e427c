/*
 * Packs a string key and a float range into a protobuf message and turns that message into wire
 * bytes and back. Each ParseFrom overload creates an instance with CreateInstance and then calls
 * MergeFrom, which reads tags until the input runs out. WriteTo and CalcSerializedSize both skip
 * any field that still holds its default. A default field therefore never reaches the wire, and
 * parsing gives it back as its default because nothing overwrites it.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ActGimmickEventResponse : pb::Message {
    public string GimmickKey = "";
    public float Range = 0F;

    public ActGimmickEventResponse()  {

    }
    public static ActGimmickEventResponse CreateInstance()
    {
      ActGimmickEventResponse result = new ActGimmickEventResponse();
      result.Finish();
      return result;
    }
    public static ActGimmickEventResponse CreateEmpty()
    {
      return new ActGimmickEventResponse();
    }
    /// <summary>
    /// One instance is shared by every caller. Its fields are public, so a change made through
    /// DefaultInstance is seen everywhere it is read.
    /// </summary>
    private static readonly ActGimmickEventResponse defaultInstance = new ActGimmickEventResponse();
    public static ActGimmickEventResponse DefaultInstance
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

    public static ActGimmickEventResponse ParseFrom(byte[] data)
    {
      ActGimmickEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ActGimmickEventResponse ParseFrom(global::System.IO.Stream input)
    {
      ActGimmickEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ActGimmickEventResponse ParseFrom(pb::CodedInputStream input)
    {
      ActGimmickEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// A tag is the field number shifted left three bits, plus the wire type. Tag 10 is field 1,
    /// length-delimited, which holds the string. Tag 21 is field 2 with wire type 5, a fixed 32-bit
    /// float. Unknown tags are skipped. A field that appears twice keeps its last value.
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
            input.ReadString(ref GimmickKey);
            break;
          }
          case 21: {
            input.ReadFloat(ref Range);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (GimmickKey != "") {
        output.WriteString(1, GimmickKey);
      }
      // Negative zero compares equal to 0F, so it is not written. NaN compares unequal, so it is
      // written.
      if (Range != 0F) {
        output.WriteFloat(2, Range);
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
      if (GimmickKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, GimmickKey);
      }
      if (Range != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(2, Range);
      }
      return size;
    }
  }
}
