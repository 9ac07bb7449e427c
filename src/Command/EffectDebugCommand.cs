/*
 * An integer figure id and a string preset id, stored as protobuf fields 1 and 2. Parsing always
 * starts from a new instance made by CreateInstance and fills it through MergeFrom. Serializing
 * goes through WriteTo. CalcSerializedSize repeats WriteTo's skip rules so that SerializedSize
 * matches the written length. Zero and the empty string are never written.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class EffectDebugCommand : pb::Message {
    public int FigureId = 0;
    public string EffectPresetId = "";

    public EffectDebugCommand()  {

    }
    public static EffectDebugCommand CreateInstance()
    {
      EffectDebugCommand result = new EffectDebugCommand();
      result.Finish();
      return result;
    }
    public static EffectDebugCommand CreateEmpty()
    {
      return new EffectDebugCommand();
    }
    private static readonly EffectDebugCommand defaultInstance = new EffectDebugCommand();
    public static EffectDebugCommand DefaultInstance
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

    public static EffectDebugCommand ParseFrom(byte[] data)
    {
      EffectDebugCommand result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static EffectDebugCommand ParseFrom(global::System.IO.Stream input)
    {
      EffectDebugCommand result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static EffectDebugCommand ParseFrom(pb::CodedInputStream input)
    {
      EffectDebugCommand result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// The loop ends when ReadTag reports no more input. An end-group tag stops reading early and
    /// keeps the fields already read.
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
          // Tag 8 is field 1 with wire type 0, the varint form of FigureId.
          case 8: {
            input.ReadInt32(ref FigureId);
            break;
          }
          // Tag 18 is field 2 with wire type 2, a length-prefixed string.
          case 18: {
            input.ReadString(ref EffectPresetId);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (FigureId != 0) {
        output.WriteInt32(1, FigureId);
      }
      if (EffectPresetId != "") {
        output.WriteString(2, EffectPresetId);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// This is recomputed on every read of SerializedSize. For example, FigureId 300 takes a tag
    /// byte plus a two-byte varint, 3 bytes. Preset "fx" adds 1+1+2. The total is 7.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;
      if (FigureId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
      }
      if (EffectPresetId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, EffectPresetId);
      }
      return size;
    }
  }

}
