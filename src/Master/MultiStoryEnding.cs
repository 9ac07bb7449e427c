/*
 * Holds a story ending as a protocol buffer message: an id, a list of NarrativeCondCode conditions
 * and a story node id. ParseFrom creates an instance and fills it with MergeFrom, which appends
 * each condition it reads to EndingConds. WriteTo and CalcSerializedSize handle the same three
 * fields in field-number order, skipping Id and StoryNodeId at their defaults.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class MultiStoryEnding : pb::Message {
    public static MultiStoryEnding CreateInstance() {
      MultiStoryEnding result = new MultiStoryEnding();
      result.Finish();
      return result;
    }

    public static MultiStoryEnding CreateEmpty() { return new MultiStoryEnding(); }

    public static MultiStoryEnding DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly MultiStoryEnding defaultInstance = new MultiStoryEnding();
    
    public override void Init() {
    }

    public int Id = 0;

    /// <summary>
    /// Starts empty and only grows during MergeFrom, so merging twice keeps the conditions from
    /// both inputs.
    /// </summary>
    public scg::List<NarrativeCondCode> EndingConds = new scg::List<NarrativeCondCode>();

    public string StoryNodeId = "";

    public override void Finish() {
    }

    public static MultiStoryEnding ParseFrom(byte[] data) {
      MultiStoryEnding result = MultiStoryEnding.CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static MultiStoryEnding ParseFrom(global::System.IO.Stream input) {
      MultiStoryEnding result = MultiStoryEnding.CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static MultiStoryEnding ParseFrom(pb::CodedInputStream input) {
      MultiStoryEnding result = MultiStoryEnding.CreateInstance();
      result.MergeFrom(input);
      return result;
    }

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
          // Tag 8 is field 1 as a varint, while 18 and 26 are fields 2 and 3 length-delimited,
          // from field times eight plus wire type.
          case 8: {
            input.ReadInt32(ref Id);
            break;
          }
          case 18: {
            // Restores the list if a caller set it to null. Then it reads the embedded message for
            // this tag, using NarrativeCondCode.CreateInstance as the factory, and adds what it
            // reads to the list.
            if(EndingConds == null) EndingConds = new scg::List<NarrativeCondCode>();
            input.ReadMessageArray<NarrativeCondCode>(tag, EndingConds, NarrativeCondCode.CreateInstance);
            break;
          }
          case 26: {
            input.ReadString(ref StoryNodeId);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {

      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (EndingConds != null) {
        output.WriteMessageArray<NarrativeCondCode>(2, EndingConds);
      }
      if (StoryNodeId != "") {
        output.WriteString(3, StoryNodeId);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    private int CalcSerializedSize() {
      int size = 0;

      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      // Each element adds its tag byte, a length prefix and its own encoded size, so an empty list
      // contributes nothing.
      if (EndingConds != null) {
        foreach (NarrativeCondCode element in EndingConds) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
      }
      if (StoryNodeId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, StoryNodeId);
      }
      
      return size;
    }
  }
}
