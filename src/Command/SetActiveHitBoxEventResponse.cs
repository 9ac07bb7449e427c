/*
 * A protobuf message holding a name string, an active flag and an integer skill context id as
 * fields 1 to 3. ParseFrom builds an instance with CreateInstance and fills it through MergeFrom.
 * WriteTo emits only the fields that differ from "", false and 0, and CalcSerializedSize counts
 * the same fields. An instance with all fields at their defaults writes nothing and parses back
 * identical.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SetActiveHitBoxEventResponse : pb::Message {
    public string Name = "";
    public bool Active = false;
    public int SkillContextId = 0;

    public SetActiveHitBoxEventResponse()  {

    }
    public static SetActiveHitBoxEventResponse CreateInstance()
    {
      SetActiveHitBoxEventResponse result = new SetActiveHitBoxEventResponse();
      result.Finish();
      return result;
    }
    public static SetActiveHitBoxEventResponse CreateEmpty()
    {
      return new SetActiveHitBoxEventResponse();
    }
    /// <summary>
    /// One instance is shared by every caller. Changing its public fields changes what every other
    /// caller of DefaultInstance sees.
    /// </summary>
    private static readonly SetActiveHitBoxEventResponse defaultInstance = new SetActiveHitBoxEventResponse();
    public static SetActiveHitBoxEventResponse DefaultInstance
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

    public static SetActiveHitBoxEventResponse ParseFrom(byte[] data)
    {
      SetActiveHitBoxEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static SetActiveHitBoxEventResponse ParseFrom(global::System.IO.Stream input)
    {
      SetActiveHitBoxEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static SetActiveHitBoxEventResponse ParseFrom(pb::CodedInputStream input)
    {
      SetActiveHitBoxEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag 10 decodes the name as a length-delimited string. Tags 16 and 24 are varints for the
    /// flag and the id. Any other non-zero tag is skipped, unless it ends a group, in which case
    /// reading stops.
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
          case 24: {
            input.ReadInt32(ref SkillContextId);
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
      // A false flag is not sent, so an explicit false and a missing field both parse as false.
      if (Active != false) {
        output.WriteBool(2, Active);
      }
      if (SkillContextId != 0) {
        output.WriteInt32(3, SkillContextId);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// For example, name "ab", Active true and SkillContextId 1 give 1+1+2, then 1+1, then 1+1. The
    /// total is 8 bytes.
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
      if (SkillContextId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, SkillContextId);
      }
      return size;
    }
  }

}
