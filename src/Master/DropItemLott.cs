/*
 * Holds a weighted drop lottery in which ItemIds and ItemProbs are parallel lists matched by
 * index, plus the usual protocol buffer parse, write and size methods. GetDropItem draws one drop
 * item set with chance proportional to its weight. ItemSets collects every set with a positive
 * weight, and GetAvailableItems rolls each of those through DropItemSet.GetRandomDropItemData and
 * concatenates the results.
 */
using System.Linq;
using pb = global::Google.ProtocolBuffers;

namespace Master {
  
  public sealed class DropItemLott : pb::Message {
    public static DropItemLott CreateInstance() {
      DropItemLott result = new DropItemLott ();
      result.Finish ();
      return result;
    }

    public static DropItemLott CreateEmpty() {
      return new DropItemLott ();
    }

    public static DropItemLott DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static DropItemLott ParseFrom(byte[] data) {
      DropItemLott result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }

    public static DropItemLott ParseFrom(pb::CodedInputStream input) {
      DropItemLott result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }

    public static DropItemLott ParseFrom(global::System.IO.Stream input) {
      DropItemLott result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }

    public int Id = 0;
    public string Name = "";
    /// <summary>
    /// All is the default: it is never written, and a record without field 3 reads back as All.
    /// </summary>
    public Game.SkillElement SkillElementOnDeath = Game.SkillElement.All;

    /// <summary>
    /// ItemIds must be at least as long as ItemProbs, because ItemSets and GetDropItem both index
    /// it by ItemProbs positions.
    /// </summary>
    public System.Collections.Generic.List<int> ItemIds = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> ItemProbs = new System.Collections.Generic.List<int>();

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
          case 18: {
            input.ReadString(ref Name);
            break;
          }
          case 24: {
            input.ReadEnum(ref SkillElementOnDeath);
            break;
          }
          // Tag 32 is field 4 as a single varint and 34 is field 4 as a packed length-delimited
          // block. Accepting both lets either encoding load.
          case 32:
          case 34: {
            if (ItemIds == null) ItemIds = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, ItemIds);
            break;
          }
          case 40:
          case 42: {
            if (ItemProbs == null) ItemProbs = new System.Collections.Generic.List<int>();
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
      if (SkillElementOnDeath != Game.SkillElement.All) {
        output.WriteEnum(3, (int) SkillElementOnDeath, SkillElementOnDeath);
      }
      if (ItemIds != null) {
        output.WriteInt32Array(4, ItemIds);
      }
      if (ItemProbs != null) {
        output.WriteInt32Array(5, ItemProbs);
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
      if (SkillElementOnDeath != Game.SkillElement.All) {
        size += pb::CodedOutputStream.ComputeEnumSize(3, (int) SkillElementOnDeath);
      }
      if (ItemIds != null) {
        foreach(int element in ItemIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      if (ItemProbs != null) {
        foreach(int element in ItemProbs) {
          size += pb::CodedOutputStream.ComputeInt32Size(5, element);
        }
      }
      return size;
    }
    
    private static readonly DropItemLott defaultInstance = new DropItemLott ();

    /// <summary>
    /// Builds a new list and repeats the lookups on every access, skipping entries whose weight is
    /// zero or less. Order follows ItemProbs.
    /// </summary>
    public System.Collections.Generic.List<DropItemSet> ItemSets {
      get {
        var list = new System.Collections.Generic.List<DropItemSet>();
        for (var i = 0; i < ItemProbs.Count; i++) {
          if (ItemProbs[i] > 0) {
            // 確率0のものは候補に入れない
            list.Add(Game.G.FindDropItemSetById(ItemIds[i], true));
          }
        }
        return list;
      }
    }

    /// <summary>
    /// Draws from rand.RangeInt(0, sum of weights), then walks the weights, subtracting each until
    /// the remaining value falls below one. With weights 30, 0, 70 and a draw of 45: 45 ≥ 30 leaves
    /// 15, 15 ≥ 0 leaves 15, and 15 &lt; 70 picks index 2. A non-negative value never falls below a
    /// zero weight, so that entry is never picked.
    /// </summary>
    public DropItemSet GetDropItem(Game.RandomXS rand) {
      var probSum = ItemProbs.Sum();
      var randValue = rand.RangeInt(0, probSum);
      for (var i = 0; i < ItemProbs.Count; i++) {
        if (randValue < ItemProbs[i]) {
          return Game.G.FindDropItemSetById(ItemIds[i], true);
        } else {
          randValue -= ItemProbs[i];
        }
      }
      // Reached only when no weight exceeds the remaining value, for example when the draw is not
      // below the total. The exception names this lottery's Id.
      throw new System.Collections.Generic.KeyNotFoundException(string.Format("DropItemLottId {0} is not found.", Id));
    }
    
    /// <summary>
    /// Uses the weights only to filter: every positive-weight set contributes its rolled items, in
    /// ItemProbs order, all drawing from the same rand in sequence.
    /// </summary>
    public System.Collections.Generic.List<Command.DropItemResponse.Types.DropItemInfo> GetAvailableItems(Game.RandomXS rand) {
      var list = new System.Collections.Generic.List<Command.DropItemResponse.Types.DropItemInfo>();
      foreach (var set in ItemSets) {
        list.AddRange(set.GetRandomDropItemData(rand));
      }
      return list;
    }
  }
  
}
