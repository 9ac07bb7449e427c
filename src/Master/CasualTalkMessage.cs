/*
 * Holds one line of casual talk as a protocol buffer message: an id, a figure parameter id, a sort
 * value, a delay in seconds, an emoticon id, an Se value and the message text. ParseFrom creates
 * an instance with CreateInstance and fills it through MergeFrom. WriteTo and CalcSerializedSize
 * cover the same seven fields in field-number order, and each leaves out a field at its default,
 * so SerializedSize agrees with what WriteTo emits.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class CasualTalkMessage : pb::Message {

    /// <summary>
    /// Calls Finish, which is empty here, so the result matches CreateEmpty; every ParseFrom
    /// overload starts from this.
    /// </summary>
    public static CasualTalkMessage CreateInstance() {
      CasualTalkMessage result = new CasualTalkMessage();
      result.Finish();
      return result;
    }

    public static CasualTalkMessage CreateEmpty() { return new CasualTalkMessage(); }

    public static CasualTalkMessage DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// A single instance returned to every caller of DefaultInstance; it is built without calling
    /// Finish.
    /// </summary>
    private static readonly CasualTalkMessage defaultInstance = new CasualTalkMessage();
    
    public override void Init() {
    }

    public string Id = "";

    public string FigureParamId = "";

    public int Sort = 0;

    public float DelaySeconds = 0F;

    public string EmoticonId = "";

    public string Se = "";

    public string Message = "";

    public override void Finish() {
    }

    public static CasualTalkMessage ParseFrom(byte[] data) {
      CasualTalkMessage result = CasualTalkMessage.CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static CasualTalkMessage ParseFrom(global::System.IO.Stream input) {
      CasualTalkMessage result = CasualTalkMessage.CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static CasualTalkMessage ParseFrom(pb::CodedInputStream input) {
      CasualTalkMessage result = CasualTalkMessage.CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tags are the field number times eight plus the wire type. So 37 is field 4 read as a 32-bit
    /// float, while 42, 50 and 58 are fields 5 to 7 as length-delimited strings. Tag 0 throws, an
    /// end-group tag ends the read, and any other unknown tag is skipped, so input carrying extra
    /// fields still parses.
    /// </summary>
    override public void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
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
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref FigureParamId);
            break;
          }
          case 24: {
            input.ReadInt32(ref Sort);
            break;
          }
          case 37: {
            input.ReadFloat(ref DelaySeconds);
            break;
          }
          case 42: {
            input.ReadString(ref EmoticonId);
            break;
          }
          case 50: {
            input.ReadString(ref Se);
            break;
          }
          case 58: {
            input.ReadString(ref Message);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {

      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (FigureParamId != "") {
        output.WriteString(2, FigureParamId);
      }
      if (Sort != 0) {
        output.WriteInt32(3, Sort);
      }
      // Comparing with 0F also treats -0F as zero, so a negative zero delay is not written, while
      // NaN differs from 0F and is written.
      if (DelaySeconds != 0F) {
        output.WriteFloat(4, DelaySeconds);
      }
      if (EmoticonId != "") {
        output.WriteString(5, EmoticonId);
      }
      if (Se != "") {
        output.WriteString(6, Se);
      }
      if (Message != "") {
        output.WriteString(7, Message);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    /// <summary>
    /// Recomputed on every SerializedSize read, with no cached value.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;

      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (FigureParamId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, FigureParamId);
      }
      if (Sort != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Sort);
      }
      if (DelaySeconds != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, DelaySeconds);
      }
      if (EmoticonId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, EmoticonId);
      }
      if (Se != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, Se);
      }
      if (Message != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, Message);
      }
      
      return size;
    }
    
  }

}
