/*
 * Holds an ordered list of item ids with a cursor Index and a page size SlotNumByIndex, stored as
 * protobuf fields 1 and 2. Init attaches the item box and resolves the ids into items_, dropping
 * entries whose template has no item type. OverwriteItemIds and Add change the ids and rebuild
 * that list. Count and the index clamping work on ItemIds, while Current, the indexer and the
 * range getters read items_, which can be shorter when entries were dropped. Cursor moves advance
 * by SlotNumByIndex and wrap around.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using pb = global::Google.ProtocolBuffers;

namespace Game
{
  public sealed class ItemSlot :
    pb::Message,
    IReadOnlyItemSlot, ISlot<IReadOnlyItemData>, IReadOnlySlot<IReadOnlyItemData>
  {
    private IReadOnlyItemBox itemBox_;
    
    public int Index = 0;
    public List<int> ItemIds = new List<int>();
    /// <summary>
    /// Step size for cursor moves and length of the range getters. It is not serialized, so it is 1
    /// after parsing.
    /// </summary>
    public int SlotNumByIndex = 1;
    
    /// <summary>
    /// Resolved items for ItemIds; only updateItems rebuilds it.
    /// </summary>
    private List<IReadOnlyItemData> items_ = new List<IReadOnlyItemData>();
    
    public ItemSlot() {}
    
    private static readonly ItemSlot defaultInstance = new ItemSlot();
    
    public static ItemSlot CreateInstance()
    {
      var result = new ItemSlot();
      result.Finish();

      return result;
    }
    public static ItemSlot CreateEmpty()
    {
      return new ItemSlot();
    }
    
    public static ItemSlot DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override void Init()
    {
    
    }
    public override void Finish()
    {
    
    }
     
    public static ItemSlot ParseFrom( byte[] data ) 
    {
      var result = CreateInstance();
      result.MergeFrom( data );
      return result;
    }
    
    public static ItemSlot ParseFrom( global::System.IO.Stream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }

    public static ItemSlot ParseFrom( pb::CodedInputStream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }
    
    public override void MergeFrom( pb::CodedInputStream input ) 
    {
      uint tag = 0;
      while( input.ReadTag(ref tag))
      {
        switch( tag )
        {
          case 0 :
          {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default :
          {
            if( pb::WireFormat.IsEndGroupTag(tag) )
            {
              return;
            }
            input.SkipField();
            break;
          }
          case 8:
          {
             input.ReadInt32(ref Index);
             break;
          }
          // Field 2 is accepted in both encodings. Tag 16 is one unpacked varint, and tag 18 is a
          // packed length-delimited run (2<<3 | 2). Both append to ItemIds.
          case 16:
          case 18:
          {
            if (ItemIds == null) ItemIds = new List<int>();
            input.ReadInt32Array(tag, ItemIds);
            break;
          }
        }
      }
    }
    
    
    public override void WriteTo(pb::CodedOutputStream output)
    {
      if( Index != 0)
      {
        output.WriteInt32( 1, Index);
      }
      if( ItemIds != null)
      {
        output.WriteInt32Array( 2, ItemIds);
      }
    }

    public override int SerializedSize
    {
      get
      {
        return calcSerializedSize();
      }
    }
   
    
    private int calcSerializedSize() 
    {
      int size = 0;
      if(Index != 0)
    	{
        size += pb::CodedOutputStream.ComputeInt32Size( 1, Index);
      }
      if(ItemIds != null)
    	{
        foreach(var itemIdsElement in ItemIds)
    	  {
          size += pb::CodedOutputStream.ComputeInt32Size( 2, itemIdsElement);
        }
      }
      return size;
    }

    #region IReadOnlyItemSlot
    int IReadOnlyItemSlot.Index => Index;
    List<int> IReadOnlyItemSlot.ItemIds => ItemIds;

    public int Count => ItemIds.Count;

    int IReadOnlySlot<IReadOnlyItemData>.Index => Index;

    public bool CanUse => Index < Count && this[Index].CanUse;

    public IEnumerable<IReadOnlyItemData> Items => items_;

    public IReadOnlyItemData this[int i] => items_[i];

    /// <summary>
    /// Falls back to the box's NoneItem when the cursor is past the resolved items.
    /// </summary>
    public IReadOnlyItemData Current => Index < items_.Count ? items_[Index] : itemBox_.NoneItem;

    /// <summary>
    /// Needs SlotNumByIndex items from Index onward in items_; GetRange throws otherwise, for
    /// example with Index 4, size 2 and five items.
    /// </summary>
    public List<IReadOnlyItemData> CurrentByRange => items_.GetRange(Index, SlotNumByIndex);
    #endregion

    public IReadOnlyItemData GetNextPrevItem(int value) => this[getNextPrevIndex(value)];
    public List<IReadOnlyItemData> GetNextPrevItemByRange(int value) => items_.GetRange(getNextPrevIndex(value), SlotNumByIndex);
    

    public void Init(IReadOnlyItemBox itemBox)
    {
      itemBox_ = itemBox;

      // With no ids, items_ keeps whatever it held before.
      if (Count > 0)
      {
        updateItems();
      }
    }

    public void OverwriteItemIds(IEnumerable<int> ids)
    {
      ItemIds.Clear();
      ItemIds.AddRange(ids);

      // An empty list resets the cursor to 0, and a cursor past the new end moves to the last id:
      // Index 5 with three new ids becomes 2. A smaller Index stays where it is.
      if (ItemIds.Count == 0)
      {
        SetIndex(0);
      }
      else if (ItemIds.Count <= Index)
      {
        SetIndex(ItemIds.Count - 1);
      }

      updateItems();
    }

    public void Add(int itemId)
    {
      ItemIds.Add(itemId);
      updateItems();
    }

    private void updateItems()
    {
      // Requires Init to have set itemBox_. Items whose template has NoItemType are filtered out,
      // so positions in items_ can differ from positions in ItemIds.
      items_ = ItemIds.Select(id => itemBox_.GetItemById(id)).Where(item => item.Template.ItemType != ItemType.NoItemType).ToList();
    }

    public void SetIndex(int index)
    {
      if (Count == 0)
      {
        Index = 0;
      }
      else
      {
        Index = Math.Clamp(index, 0, Count - 1);
      }
    }

    public void NextOrPrev(int value)
    {
      Index = getNextPrevIndex(value);
    }
    
    public void Next()
    {
      Index = getNextPrevIndex(1);
    }

    public void Prev()
    {
      Index = getNextPrevIndex(-1);
    }

    private int getNextPrevIndex(int value)
    {
      // With one entry or none the cursor stays at 0 regardless of step.
      if (Count <= 1)
      {
        return 0;
      }
      
      // Moves by whole pages. With six ids and SlotNumByIndex 2, Index 4 going forward gives 6 % 6
      // = 0, and Index 0 going back gives (6 + -2 % 6) % 6 = 4.
      var next = Index + (value * SlotNumByIndex);
      if (next >= Count)
      {
        return next % Count;
      }
      else if(next < 0)
      {
        // The outer modulo covers a step that lands on a negative multiple of Count: -6 with six
        // ids gives (6 + 0) % 6 = 0 rather than 6.
        return (Count + next % Count) % Count;
      }
      else
      {
        return next;
      }
    }
  }
}
