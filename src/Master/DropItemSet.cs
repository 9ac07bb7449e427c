/*
 * Describes one drop item set as three parallel protocol buffer lists, ItemIds, MinNums and
 * MaxNums, matched by index. After parsing, GetRandomDropItemData turns each index into a
 * DropItemInfo whose count is rolled from that index's min and max. Entries that end up with an id
 * or count of 0 are dropped.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  
  public sealed class DropItemSet : pb::Message {
    public static DropItemSet CreateInstance() {
      DropItemSet result = new DropItemSet ();
      result.Finish ();
      return result;
    }

    public static DropItemSet CreateEmpty() {
      return new DropItemSet ();
    }

    public static DropItemSet DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static DropItemSet ParseFrom(byte[] data) {
      DropItemSet result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }

    public static DropItemSet ParseFrom(pb::CodedInputStream input) {
      DropItemSet result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }

    public static DropItemSet ParseFrom(global::System.IO.Stream input) {
      DropItemSet result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }

    public int Id = 0;

    /// <summary>
    /// MinNums and MaxNums need at least as many entries as this list. GetRandomDropItemData
    /// indexes them by its positions, and a shorter list raises ArgumentOutOfRangeException.
    /// </summary>
    public System.Collections.Generic.List<int> ItemIds = new System.Collections.Generic.List<int>();
    
    public System.Collections.Generic.List<int> MinNums = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> MaxNums = new System.Collections.Generic.List<int>();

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
          // Each repeated int field accepts both its unpacked varint tag (16, 24, 32) and its
          // packed length-delimited tag (18, 26, 34).
          case 16:
          case 18: {
            if (ItemIds == null) ItemIds = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, ItemIds);
            break;
          }
          case 24:
          case 26: {
            if (MinNums == null) MinNums = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, MinNums);
            break;
          }
          case 32:
          case 34: {
            if (MaxNums == null) MaxNums = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, MaxNums);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (ItemIds != null) {
        output.WriteInt32Array(2, ItemIds);
      }
      if (MinNums != null) {
        output.WriteInt32Array(3, MinNums);
      }
      if (MaxNums != null) {
        output.WriteInt32Array(4, MaxNums);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Counts a separate tag and value for each list element, so it must stay in step with how
    /// WriteTo emits the lists.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (ItemIds != null) {
        foreach(int element in ItemIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (MinNums != null) {
        foreach(int element in MinNums) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, element);
        }
      }
      if (MaxNums != null) {
        foreach(int element in MaxNums) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      return size;
    }
    
    private static readonly DropItemSet defaultInstance = new DropItemSet ();

    /// <summary>
    /// Returns a new list on each call, with one candidate per ItemIds index, in order.
    /// </summary>
    public System.Collections.Generic.List<Command.DropItemResponse.Types.DropItemInfo> GetRandomDropItemData(Game.RandomXS rand) {
      var list = new System.Collections.Generic.List<Command.DropItemResponse.Types.DropItemInfo>();
      for (var i = 0; i < ItemIds.Count; i++) {
        var data = new Command.DropItemResponse.Types.DropItemInfo() {
          TemplateId = ItemIds[i],
        };
        // When min and max are both 0, the count is fixed at 1 and nothing is drawn from rand, so
        // such rows leave the random sequence untouched. Any other pair calls rand.RangeInt(min,
        // max).
        data.Count = MinNums[i] == 0 && MaxNums[i] == 0 ? 1 : rand.RangeInt(MinNums[i], MaxNums[i]);
        // IDもしくは数が0のものは有効でないとする
        if (data.TemplateId != 0 && data.Count != 0) {
          list.Add(data);
        }
      }
      return list;
    }
  }
  
}
