/*
 * Holds an actor's key, name, figure template id and address as a protocol buffer message, plus an
 * overwrite scenario and a story info that are kept only in memory. ParseFrom creates an instance
 * and fills it through MergeFrom, which reads fields by tag. WriteTo and CalcSerializedSize walk
 * the same four fields in the same order and skip each one at its default, so the reported size
 * matches the bytes written. LogHeader and LogAll format those fields for log lines.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ActorInfo : pb::Message {
    public static ActorInfo CreateInstance() {
      ActorInfo result = new ActorInfo();
      result.Finish();
      return result;
    }

    public static ActorInfo CreateEmpty() { return new ActorInfo(); }

    public static ActorInfo DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly ActorInfo defaultInstance = new ActorInfo();
    
    public override void Init() {
    }

    public string ActorKey = "";

    public string Name = "";

    public int FigureTemplateId = 0;

    public string Addr = "";

    /// <summary>
    /// Neither this nor StoryInfo is touched by MergeFrom or WriteTo, so both are lost when the
    /// message is serialized and parsed again.
    /// </summary>
    public string OverwriteScenario { get; private set; } = string.Empty;
    public StoryInfo StoryInfo { get; private set; } = null;

    public override void Finish() {
    }

    public static ActorInfo ParseFrom(byte[] data) {
      ActorInfo result = ActorInfo.CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ActorInfo ParseFrom(global::System.IO.Stream input) {
      ActorInfo result = ActorInfo.CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ActorInfo ParseFrom(pb::CodedInputStream input) {
      ActorInfo result = ActorInfo.CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// A tag is the field number times eight plus the wire type, so 10 is field 1 as a
    /// length-delimited string and 24 is field 3 as a varint. Tag 0 throws, an end-group tag
    /// returns, unknown tags are skipped, and a field that appears twice keeps the last value read.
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
            input.ReadString(ref ActorKey);
            break;
          }
          case 18: {
            input.ReadString(ref Name);
            break;
          }
          case 24: {
            input.ReadInt32(ref FigureTemplateId);
            break;
          }
          case 34: {
            input.ReadString(ref Addr);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {

      if (ActorKey != "") {
        output.WriteString(1, ActorKey);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (FigureTemplateId != 0) {
        output.WriteInt32(3, FigureTemplateId);
      }
      if (Addr != "") {
        output.WriteString(4, Addr);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    private int CalcSerializedSize() {
      int size = 0;

      if (ActorKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, ActorKey);
      }
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (FigureTemplateId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, FigureTemplateId);
      }
      if (Addr != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, Addr);
      }
      
      return size;
    }

    public string LogHeader => $"{ActorKey}({Name})";

    public string LogAll {
      get {
        // A zero template id falls back to the address: key "k", name "n" and id 5 give "k(n) 5",
        // while id 0 with Addr "x" gives "k(n) x".
        string templateIdStr = FigureTemplateId == 0 ? Addr : FigureTemplateId.ToString();
        return $"{LogHeader} {templateIdStr}";
      }
    }

    public void SetOverwriteScenario(string scenario) {
      OverwriteScenario = scenario;
    }

    public void SetStoryInfo(StoryInfo storyInfo) {
      StoryInfo = storyInfo;
    }
  }
}
