/*
 * A one-field protobuf message that carries a prefab name string, plus an IsValid check on that
 * name. ParseFrom makes an object with CreateInstance and then calls MergeFrom. WriteTo and
 * CalcSerializedSize handle the name only when it is not "". An empty name therefore serializes to
 * zero bytes and parses back as "".
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class RemoveRangeSkillEventResponse : pb::Message {
    public string RemovePrefabName = "";

    public RemoveRangeSkillEventResponse()  {

    }
    public static RemoveRangeSkillEventResponse CreateInstance()
    {
      RemoveRangeSkillEventResponse result = new RemoveRangeSkillEventResponse();
      result.Finish();
      return result;
    }
    public static RemoveRangeSkillEventResponse CreateEmpty()
    {
      return new RemoveRangeSkillEventResponse();
    }
    /// <summary>
    /// One instance is shared across all callers. Its public field is writable, so a change made
    /// through DefaultInstance is seen by every caller.
    /// </summary>
    private static readonly RemoveRangeSkillEventResponse defaultInstance = new RemoveRangeSkillEventResponse();
    public static RemoveRangeSkillEventResponse DefaultInstance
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

    public static RemoveRangeSkillEventResponse ParseFrom(byte[] data)
    {
      RemoveRangeSkillEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static RemoveRangeSkillEventResponse ParseFrom(global::System.IO.Stream input)
    {
      RemoveRangeSkillEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static RemoveRangeSkillEventResponse ParseFrom(pb::CodedInputStream input)
    {
      RemoveRangeSkillEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Only tag 10, field 1 as a length-delimited string, is stored. Other tags are skipped, a zero
    /// tag throws, and an end-group tag returns.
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
            input.ReadString(ref RemovePrefabName);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      // For example, "abc" is written as a tag byte, a length byte of 3 and three bytes, 5 bytes
      // in all. CalcSerializedSize returns the same figure.
      if (RemovePrefabName != "") {
        output.WriteString(1, RemovePrefabName);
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
      if (RemovePrefabName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, RemovePrefabName);
      }
      return size;
    }
    /// <summary>
    /// True only when the name is neither null nor empty. A message parsed without field 1 keeps ""
    /// and so reads as invalid.
    /// </summary>
    public bool IsValid => !string.IsNullOrEmpty(RemovePrefabName);
  }

}
