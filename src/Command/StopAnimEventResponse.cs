/*
 * A protobuf message holding an integer frame count and an active flag, both encoded as varints.
 * Parsing creates the object with CreateInstance and fills it in MergeFrom, which overwrites each
 * field it reads. WriteTo sends only the fields that are not 0 or false, and CalcSerializedSize
 * counts those fields. With both fields at their defaults, the message is empty on the wire.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class StopAnimEventResponse : pb::Message {
    public int ActiveFrame = 0;
    public bool Active = false;

    public StopAnimEventResponse()  {

    }
    public static StopAnimEventResponse CreateInstance()
    {
      StopAnimEventResponse result = new StopAnimEventResponse();
      result.Finish();
      return result;
    }
    public static StopAnimEventResponse CreateEmpty()
    {
      return new StopAnimEventResponse();
    }
    /// <summary>
    /// This is a single shared instance. Any change to its public fields is seen by every caller of
    /// DefaultInstance.
    /// </summary>
    private static readonly StopAnimEventResponse defaultInstance = new StopAnimEventResponse();
    public static StopAnimEventResponse DefaultInstance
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

    public static StopAnimEventResponse ParseFrom(byte[] data)
    {
      StopAnimEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static StopAnimEventResponse ParseFrom(global::System.IO.Stream input)
    {
      StopAnimEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static StopAnimEventResponse ParseFrom(pb::CodedInputStream input)
    {
      StopAnimEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag 8 is field 1 and tag 16 is field 2, both with wire type 0 (varint). Unknown tags are
    /// skipped. An end-group tag stops the loop with what has been read so far.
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
          case 8: {
            input.ReadInt32(ref ActiveFrame);
            break;
          }
          case 16: {
            input.ReadBool(ref Active);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      // A negative ActiveFrame is still written, sign-extended to ten varint bytes, while 0 is
      // omitted.
      if (ActiveFrame != 0) {
        output.WriteInt32(1, ActiveFrame);
      }
      if (Active != false) {
        output.WriteBool(2, Active);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// For example, ActiveFrame 10 with Active true gives 1+1 plus 1+1, 4 bytes. ActiveFrame -1
    /// alone gives 1+10, 11 bytes.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;
      if (ActiveFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, ActiveFrame);
      }
      if (Active != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(2, Active);
      }
      return size;
    }
  }

}
