/*
 * Two strings and a 32-bit delay count form a three-field protobuf message. ParseFrom creates the
 * object with CreateInstance and hands the input to MergeFrom, which overwrites each field it
 * meets. WriteTo sends non-default fields in ascending field order, and CalcSerializedSize adds up
 * exactly those fields. A message whose fields are all default ("", "", 0) serializes to zero
 * bytes and parses back unchanged.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class EffectEventResponse : pb::Message {
    public string EffectPresetName = "";
    public string RemoveActiveEntryKey = "";
    public int DelayFrame = 0;

    public EffectEventResponse()  {

    }
    public static EffectEventResponse CreateInstance()
    {
      EffectEventResponse result = new EffectEventResponse();
      result.Finish();
      return result;
    }
    public static EffectEventResponse CreateEmpty()
    {
      return new EffectEventResponse();
    }
    /// <summary>
    /// One object is shared by all callers. Its fields are public and writable, so any change made
    /// through DefaultInstance is seen everywhere.
    /// </summary>
    private static readonly EffectEventResponse defaultInstance = new EffectEventResponse();
    public static EffectEventResponse DefaultInstance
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

    public static EffectEventResponse ParseFrom(byte[] data)
    {
      EffectEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static EffectEventResponse ParseFrom(global::System.IO.Stream input)
    {
      EffectEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static EffectEventResponse ParseFrom(pb::CodedInputStream input)
    {
      EffectEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Fields 1, 2 and 3 arrive as tags 10, 18 and 24. The first two are length-delimited strings
    /// and the third is a varint. If a field appears twice, the later value replaces the earlier
    /// one.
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
            input.ReadString(ref EffectPresetName);
            break;
          }
          case 18: {
            input.ReadString(ref RemoveActiveEntryKey);
            break;
          }
          case 24: {
            input.ReadInt32(ref DelayFrame);
            break;
          }
        }
      }
    }

    /// <summary>
    /// If either string is empty, or DelayFrame is 0, that field writes no bytes. A reader cannot
    /// tell an omitted field from one sent at its default.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (EffectPresetName != "") {
        output.WriteString(1, EffectPresetName);
      }
      if (RemoveActiveEntryKey != "") {
        output.WriteString(2, RemoveActiveEntryKey);
      }
      if (DelayFrame != 0) {
        output.WriteInt32(3, DelayFrame);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// For example, "a", "" and DelayFrame 2 give 1+1+1 for field 1 and 1+1 for field 3. The total
    /// is 5 bytes.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;
      if (EffectPresetName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, EffectPresetName);
      }
      if (RemoveActiveEntryKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, RemoveActiveEntryKey);
      }
      if (DelayFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, DelayFrame);
      }
      return size;
    }
  }

}
