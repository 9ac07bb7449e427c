/*
 * Maps shortcut slot types to item ids, stored as a repeated protobuf message, and resolves those
 * ids to items through an item box. Init must supply the box before Set, Remove, Get or TryGet
 * run, since each of them resolves ids through it. Set and Remove rebuild the Items list after
 * changing Data. Set clears any entry of the same type first, so entries added through it stay
 * unique per type, while entries read by MergeFrom are kept as parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using pb = global::Google.ProtocolBuffers;

namespace Game
{
  public sealed class ItemShortcut :
    pb::Message,
    IReadOnlyItemShortcut
  {
    /// <summary>
    /// Assigned by Init and needed by every id lookup in this class.
    /// </summary>
    private IReadOnlyItemBox itemBox_;
    
    /// <summary>
    /// Stored (ItemId, Type) entries in insertion order; Items is derived from this list.
    /// </summary>
    public List<ItemShortcutData> Data = new List<ItemShortcutData>();
    
    /// <summary>
    /// Rebuilt by updateItems in the same order as Data, with one resolved item per entry whatever
    /// its slot type.
    /// </summary>
    public List<IReadOnlyItemData> Items { get; private set; } =
      new List<IReadOnlyItemData>();
    
    public ItemShortcut() {}
    
    private static readonly ItemShortcut defaultInstance = new ItemShortcut();
    
    public static ItemShortcut CreateInstance()
    {
      var result = new ItemShortcut();
      result.Finish();

      return result;
    }
    public static ItemShortcut CreateEmpty()
    {
      return new ItemShortcut();
    }
    
    public static ItemShortcut DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override void Init()
    {
    
    }
    public override void Finish()
    {
    
    }
     
    public static ItemShortcut ParseFrom( byte[] data ) 
    {
      var result = CreateInstance();
      result.MergeFrom( data );
      return result;
    }
    
    public static ItemShortcut ParseFrom( global::System.IO.Stream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }

    public static ItemShortcut ParseFrom( pb::CodedInputStream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }
    
    /// <summary>
    /// Tag 10 is field 1 with the length-delimited wire type (1&lt;&lt;3 | 2). Each occurrence
    /// appends a parsed entry to Data rather than replacing the list.
    /// </summary>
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
          case 10:
          {
            if (Data == null) Data = new List<ItemShortcutData>();
            input.ReadMessageArray(tag, Data, ItemShortcutData.CreateInstance);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output)
    {
      // Each entry is written as its own field-1 message, which matches the per-element sizes
      // summed in calcSerializedSize.
      if( Data != null)
      {
        output.WriteMessageArray( 1, Data);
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
      if(Data != null)
    	{
        foreach(var dataElement in Data)
    	  {
          size += pb::CodedOutputStream.ComputeMessageSize(1, dataElement);
        }
      }
      return size;
    }

    #region IReadOnlyItemShortcut
    /// <summary>
    /// Builds a new list on every access, so changes to that list do not reach Data.
    /// </summary>
    List<IReadOnlyItemShortcutData> IReadOnlyItemShortcut.Data  => this.Data.Select(x => (IReadOnlyItemShortcutData) x).ToList();

    #endregion

    /// <summary>
    /// メインアイテムを取得します
    /// </summary>
    public IReadOnlyItemData Main => Get(ItemShortcutData.Types.ShortcutType.Main);
    
    /// <summary>
    /// サブアイテムを取得します
    /// </summary>
    public IReadOnlyItemData Sub => Get(ItemShortcutData.Types.ShortcutType.Sub);

    /// <summary>
    /// オプションアイテム1を取得します
    /// </summary>
    public IReadOnlyItemData Opt1 => Get(ItemShortcutData.Types.ShortcutType.Opt1);
    
    /// <summary>
    /// オプションアイテム2を取得します
    /// </summary>
    public IReadOnlyItemData Opt2 => Get(ItemShortcutData.Types.ShortcutType.Opt2);


    /// <summary>
    /// 指定されたショートカットに何かしらのアイテムが登録されているか
    /// </summary>
    public bool IsSetItem(ItemShortcutData.Types.ShortcutType shortcutType) =>
      Data.AnyFast(d => d.Type == shortcutType && d.ItemId > 0);

    public void Init(IReadOnlyItemBox itemBox)
    {
      itemBox_ = itemBox;

      updateItems();
    }

    /// <summary>
    /// 指定したアイテムをショートカットに登録します
    /// </summary>
    public void Set(int itemId, ItemShortcutData.Types.ShortcutType type)
    {
      // Removing first keeps one entry per type. Remove also rebuilds Items, so Items is rebuilt
      // twice per Set.
      Remove(type);
      
      Data.Add(new ItemShortcutData()
      {
        ItemId = itemId,
        Type = type,
      });

      updateItems();
    }
    
    /// <summary>
    /// 指定したスロットの登録を解除します
    /// </summary>
    public void Remove(ItemShortcutData.Types.ShortcutType type)
    {
      // Only the first entry of this type is removed. If there is none, Data is unchanged but
      // Items is still rebuilt.
      var shortcutData = Data.Find(data => data.Type == type);
      
      if (shortcutData != null)
      {
        Data.Remove(shortcutData);  
      }
      
      updateItems();
    }

    private void updateItems()
    {
      // Ids are resolved through itemBox_ on each rebuild, so Init must have run first.
      Items = Data.Select(data => itemBox_.GetItemById(data.ItemId)).ToList();
    }

    /// <summary>
    /// 指定したアイテムが登録されているか
    /// </summary>
    public bool Contains(int itemId)
    {
      foreach (ItemShortcutData shortcutData in Data)
      {
        if (shortcutData.ItemId == itemId)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns the first entry of the type even when its ItemId is 0, unlike IsSetItem, which also
    /// requires ItemId &gt; 0. What comes back for such an id depends on GetItemById.
    /// </summary>
    public bool TryGet(ItemShortcutData.Types.ShortcutType type, out IReadOnlyItemData itemData)
    {
      itemData = null;
      
      foreach (ItemShortcutData shortcutData in Data)
      {
        if (shortcutData.Type == type)
        {
          itemData = itemBox_.GetItemById(shortcutData.ItemId);
          return true;
        }
      }

      return false;
    }
    public IReadOnlyItemData Get(ItemShortcutData.Types.ShortcutType type)
    {
      if (TryGet(type, out var itemData))
      {
        return itemData;
      }

      // An empty slot yields the box's NoneItem instead of null.
      return itemBox_.NoneItem;
    }

    public static ItemShortcutData.Types.ShortcutType ItemTypeToShortcutType(ItemType itemType)
    {
      switch (itemType)
      {
        case ItemType.AttackTech: return ItemShortcutData.Types.ShortcutType.Main;
        case ItemType.SupportTech: return ItemShortcutData.Types.ShortcutType.Sub;
        case ItemType.PassiveItem: return ItemShortcutData.Types.ShortcutType.Opt1;
      }

      // Only these three item types map to a slot, so Opt2 is never returned here; every other
      // type gives None.
      return ItemShortcutData.Types.ShortcutType.None;
    }
  }
}
