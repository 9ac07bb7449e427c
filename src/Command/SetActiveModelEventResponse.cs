/*
 * Stores a name string and an active flag as protobuf fields 1 and 2. ParseFrom creates the object
 * with CreateInstance and hands the data to MergeFrom. WriteTo serializes only non-default values,
 * and CalcSerializedSize applies the same tests. Because defaults are omitted, a parsed message
 * has "" or false for any field the sender left at its default.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SetActiveModelEventResponse : pb::Message {
    public string Name = "";
    public bool Active = false;

    public SetActiveModelEventResponse()  {

    }
    public static SetActiveModelEventResponse CreateInstance()
    {
      SetActiveModelEventResponse result = new SetActiveModelEventResponse();
      result.Finish();
      return result;
    }
    public static SetActiveModelEventResponse CreateEmpty()
    {
      return new SetActiveModelEventResponse();
    }
    /// <summary>
    /// One object is shared process-wide. Its public fields are writable, so changes made through
    /// DefaultInstance reach all callers.
    /// </summary>
    private static readonly SetActiveModelEventResponse defaultInstance = new SetActiveModelEventResponse();
    public static SetActiveModelEventResponse DefaultInstance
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

    public static SetActiveModelEventResponse ParseFrom(byte[] data)
    {
      SetActiveModelEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static SetActiveModelEventResponse ParseFrom(global::System.IO.Stream input)
    {
      SetActiveModelEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static SetActiveModelEventResponse ParseFrom(pb::CodedInputStream input)
    {
      SetActiveModelEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Each case overwrites its field, so a repeated tag leaves the last value. Tag 10 carries the
    /// length-delimited name and tag 16 the varint flag.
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
            input.ReadString(ref Name);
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
      if (Name != "") {
        output.WriteString(1, Name);
      }
      // Only true is written. False costs no bytes and is restored by the field's initial value.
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
    /// For example, name "xy" and true give 1+1+2 plus 1+1, 6 bytes, the same as WriteTo emits.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (Active != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(2, Active);
      }
      return size;
    }
  }

}
