/*
 * A two-field protobuf message holding a name string and an active flag. ParseFrom goes through
 * CreateInstance and then MergeFrom, which reads tags until the input ends. WriteTo and
 * CalcSerializedSize use the same conditions, so SerializedSize matches the written length. A
 * blank name or a false flag is left off the wire and comes back as its default.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SetActiveHurtBoxEventResponse : pb::Message {
    public string Name = "";
    public bool Active = false;

    public SetActiveHurtBoxEventResponse()  {

    }
    public static SetActiveHurtBoxEventResponse CreateInstance()
    {
      SetActiveHurtBoxEventResponse result = new SetActiveHurtBoxEventResponse();
      result.Finish();
      return result;
    }
    public static SetActiveHurtBoxEventResponse CreateEmpty()
    {
      return new SetActiveHurtBoxEventResponse();
    }
    /// <summary>
    /// One instance is created once and handed to every caller. A write to its public fields is
    /// visible to all of them.
    /// </summary>
    private static readonly SetActiveHurtBoxEventResponse defaultInstance = new SetActiveHurtBoxEventResponse();
    public static SetActiveHurtBoxEventResponse DefaultInstance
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

    public static SetActiveHurtBoxEventResponse ParseFrom(byte[] data)
    {
      SetActiveHurtBoxEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static SetActiveHurtBoxEventResponse ParseFrom(global::System.IO.Stream input)
    {
      SetActiveHurtBoxEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static SetActiveHurtBoxEventResponse ParseFrom(pb::CodedInputStream input)
    {
      SetActiveHurtBoxEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag 10 is field 1 as a length-prefixed string, and tag 16 is field 2 as a varint bool. A
    /// zero tag throws. Other tags are skipped unless they end a group, which returns early with
    /// the fields read so far.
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

    /// <summary>
    /// With name "" and Active false, nothing is written, so the message is zero bytes long.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (Name != "") {
        output.WriteString(1, Name);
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
    /// For example, "a" and true give 1+1+1 for the string and 1+1 for the bool, 5 bytes. If
    /// WriteTo's conditions change, these must change with them.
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
