/*
 * Holds a weighted list of story ids as a protocol buffer message and draws one of them. ParseFrom
 * fills an instance through MergeFrom. WriteTo and CalcSerializedSize cover the id, the name and
 * the two parallel lists ItemIds and ItemProbs in field-number order. GetStoryInfo sums the
 * weights, takes one random number from the given Pcg, walks the weights to pick the matching item
 * id, and passes it to G.FindStoryInfoById.
 */
using System.Linq;

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;

using PCGSharp;
using Game;

namespace Master {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class StoryLott : pb::Message {
    public static StoryLott CreateInstance() {
      StoryLott result = new StoryLott();
      result.Finish();
      return result;
    }

    public static StoryLott CreateEmpty() { return new StoryLott(); }

    public static StoryLott DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly StoryLott defaultInstance = new StoryLott();
    
    public override void Init() {
    }

    public int Id = 0;

    public string Name = "";

    public scg::List<string> ItemIds = new scg::List<string>();

    /// <summary>
    /// Weights parallel to ItemIds: the weight at index i belongs to the id at index i, so ItemIds
    /// must reach every index that can be picked.
    /// </summary>
    public scg::List<int> ItemProbs = new scg::List<int>();

    public override void Finish() {
    }

    public static StoryLott ParseFrom(byte[] data) {
      StoryLott result = StoryLott.CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static StoryLott ParseFrom(global::System.IO.Stream input) {
      StoryLott result = StoryLott.CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static StoryLott ParseFrom(pb::CodedInputStream input) {
      StoryLott result = StoryLott.CreateInstance();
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
          case 8: {
            input.ReadInt32(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref Name);
            break;
          }
          case 26: {
            if(ItemIds == null) ItemIds = new scg::List<string>();
            input.ReadStringArray(tag, ItemIds);
            break;
          }
          // Field 4 arrives either packed (tag 34) or as single varints (tag 32); both append to
          // ItemProbs.
          case 34:
          case 32: {
            if(ItemProbs == null) ItemProbs = new scg::List<int>();
            input.ReadInt32Array(tag, ItemProbs);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {

      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (ItemIds != null) {
        output.WriteStringArray(3, ItemIds);
      }
      if (ItemProbs != null) {
        output.WriteInt32Array(4, ItemProbs);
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
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (ItemIds != null) {
        foreach (string element in ItemIds) {
          size += pb::CodedOutputStream.ComputeStringSize(3, element);
        }
      }
      if (ItemProbs != null) {
        foreach (int element in ItemProbs) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      
      return size;
    }

    /// <summary>
    /// Weighted pick by subtraction. With weights [30, 70] the sum is 100; a roll of 45 fails 45
    /// &lt; 30 and drops to 15, then passes 15 &lt; 70 and picks the second id, which is looked up
    /// with true as the second argument.
    /// </summary>
    public StoryInfo GetStoryInfo(Pcg rand) {
      int sumProb = ItemProbs.Sum();
      int rnd = rand.NextInts(1, 0, sumProb)[0];
      for (int i = 0; i < ItemProbs.Count; i++) {
        if (rnd < ItemProbs[i]) {
          return G.FindStoryInfoById(ItemIds[i], true);
        }
        
        rnd -= ItemProbs[i];
      }
      
      // Reached only when the roll is never below the running remainder, for example a roll at or
      // above the weight sum; the message reports this lott's Id.
      throw new scg::KeyNotFoundException(string.Format("StoryLottId {0} is not found.", Id));
    }
  }
}
