/*
 * Holds an Id together with a list of FigureTemplateId ints and a list of EmoteKey strings, with
 * only the protocol buffer plumbing. ParseFrom builds a fresh instance and merges the input into
 * it, WriteTo emits the non-default fields, and CalcSerializedSize predicts the same bytes. No
 * member here relates the two lists to each other.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  
  public sealed class RecipeEmote : pb::Message {
    public static RecipeEmote CreateInstance() {
      RecipeEmote result = new RecipeEmote ();
      result.Finish ();
      return result;
    }

    public static RecipeEmote CreateEmpty() {
      return new RecipeEmote ();
    }

    /// <summary>
    /// A shared static instance with public mutable fields, so changes to it are seen by every
    /// caller.
    /// </summary>
    public static RecipeEmote DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static RecipeEmote ParseFrom(byte[] data) {
      RecipeEmote result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }

    public static RecipeEmote ParseFrom(pb::CodedInputStream input) {
      RecipeEmote result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }

    public static RecipeEmote ParseFrom(global::System.IO.Stream input) {
      RecipeEmote result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }

    /// <summary>
    /// Zero is the default and is omitted by WriteTo, so a zero Id and a missing Id read back
    /// alike.
    /// </summary>
    public int Id = 0;

    public System.Collections.Generic.List<int> FigureTemplateId = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<string> EmoteKey = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Unknown tags are skipped and a zero tag throws. Repeated values are appended to the existing
    /// lists rather than replacing them.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int fieldNumber = 0;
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
            input.ReadInt32(ref Id);
            break;
          }
          // Field 2 accepts both tag 16 (one varint per element) and tag 18 (a packed block).
          // EmoteKey has only tag 26, since strings are always length-delimited.
          case 16:
          case 18: {
            if (FigureTemplateId == null) FigureTemplateId = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, FigureTemplateId);
            break;
          }
          case 26: {
            if (EmoteKey == null) EmoteKey = new System.Collections.Generic.List<string>();
            input.ReadStringArray(tag, EmoteKey);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (FigureTemplateId != null) {
        output.WriteInt32Array(2, FigureTemplateId);
      }
      if (EmoteKey != null) {
        output.WriteStringArray(3, EmoteKey);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Adds a tag and payload for each element of each list, so it must stay in step with WriteTo.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (FigureTemplateId != null) {
        foreach(int element in FigureTemplateId) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (EmoteKey != null) {
        foreach(string element in EmoteKey) {
          size += pb::CodedOutputStream.ComputeStringSize(3, element);
        }
      }
      return size;
    }
    
    private static readonly RecipeEmote defaultInstance = new RecipeEmote ();
  }
  
}
