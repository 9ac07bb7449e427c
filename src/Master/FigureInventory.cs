/*
 * Serializes an inventory record, an int Id and three int lists (EquipmentItemIds, ItemIds and
 * ItemCounts), in protocol buffer wire format. MergeFrom appends each list entry it reads, and
 * WriteTo writes each list that is not null. CalcSerializedSize sums sizes under the same null
 * tests so SerializedSize matches.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {
  
  #region Messages
  public sealed class FigureInventory : pb::Message {
    public FigureInventory() { }
    public static FigureInventory CreateInstance()
    {
      var msg = new FigureInventory(); msg.Finish(); return msg;
    }
    private static readonly FigureInventory defaultInstance = new FigureInventory();
    public static FigureInventory CreateEmpty()
    {
      return new FigureInventory();
    }
    public static FigureInventory DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public int Id = 0;
    
    /// <summary>
    /// Merging into an instance that already holds entries appends to this list instead of
    /// replacing it.
    /// </summary>
    public scg::List<int> EquipmentItemIds = new scg::List<int>();
    
    public scg::List<int> ItemIds = new scg::List<int>();
    
    public scg::List<int> ItemCounts = new scg::List<int>();
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static FigureInventory ParseFrom(byte[] data) {
      FigureInventory msg = FigureInventory.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static FigureInventory ParseFrom(global::System.IO.Stream input) {
      FigureInventory msg = FigureInventory.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static FigureInventory ParseFrom(pb::CodedInputStream input) {
      FigureInventory msg = FigureInventory.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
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
          case 8: {
            input.ReadInt32(ref this.Id);
            break;
          }
          // Each list field is accepted in both encodings: tag 16 is field 2 as single varints,
          // and tag 18 is the same field as one length-delimited packed block.
          case 16:
          case 18: {
            // Recreates the list if it was set to null, so ReadInt32Array always has a list to
            // append to.
            if (EquipmentItemIds == null) EquipmentItemIds = new scg::List<int>();
            input.ReadInt32Array(tag, EquipmentItemIds);
            break;
          }
          case 24:
          case 26: {
            if (ItemIds == null) ItemIds = new scg::List<int>();
            input.ReadInt32Array(tag, ItemIds);
            break;
          }
          case 32:
          case 34: {
            if (ItemCounts == null) ItemCounts = new scg::List<int>();
            input.ReadInt32Array(tag, ItemCounts);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      // Only null skips a list; an empty list is still passed to WriteInt32Array.
      if (EquipmentItemIds != null) {
        output.WriteInt32Array(2, EquipmentItemIds);
      }
      if (ItemIds != null) {
        output.WriteInt32Array(3, ItemIds);
      }
      if (ItemCounts != null) {
        output.WriteInt32Array(4, ItemCounts);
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
      if (EquipmentItemIds != null) {
        // Counts every element as its own tagged varint. The list {5, 300} under field 2 gives 2 +
        // 3 = 5 bytes, and an empty list adds 0.
        foreach (int element in EquipmentItemIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (ItemIds != null) {
        foreach (int element in ItemIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, element);
        }
      }
      if (ItemCounts != null) {
        foreach (int element in ItemCounts) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      return size;
    }
    
  }
  
  #endregion
}
