/*
 * Keeps a list of shortcut sets with a cursor Index that selects the current set, serialized with
 * the index as field 1 and the sets as repeated field 2. SetIndex clamps the cursor into range.
 * Next, Prev and NextOrPrev move it with wrap-around through getNextPrevIndex. Current and
 * GetNextPrevItem index Shortcuts directly, so they expect a non-empty list.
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
  public sealed class ItemShortcutSlot :
    pb::Message,
    IReadOnlyItemShortcutSlot, IReadOnlySlot<IReadOnlyItemShortcut>, ISlot<IReadOnlyItemShortcut>
  {
    /// <summary>
    /// Position in Shortcuts. A zero value is not written, so it reads back as 0.
    /// </summary>
    public int Index = 0;
    public List<ItemShortcut> Shortcuts = new List<ItemShortcut>();
    
    public ItemShortcutSlot() {}
    
    private static readonly ItemShortcutSlot defaultInstance = new ItemShortcutSlot();
    
    public static ItemShortcutSlot CreateInstance()
    {
      var result = new ItemShortcutSlot();
	      result.Finish();

      return result;
    }
    public static ItemShortcutSlot CreateEmpty()
    {
      return new ItemShortcutSlot();
    }
    
    public static ItemShortcutSlot DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override void Init()
    {
    
    }
    public override void Finish()
    {
    
    }
     
    public static ItemShortcutSlot ParseFrom( byte[] data ) 
    {
      var result = CreateInstance();
      result.MergeFrom( data );
      return result;
    }
    
    public static ItemShortcutSlot ParseFrom( global::System.IO.Stream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }

    public static ItemShortcutSlot ParseFrom( pb::CodedInputStream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }
    
    /// <summary>
    /// Tag 8 is field 1 as a varint, and tag 18 is field 2 length-delimited (2&lt;&lt;3 | 2). Each
    /// field-2 occurrence parses one more ItemShortcut and appends it to the list.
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
          case 8:
          {
             input.ReadInt32(ref Index);
             break;
          }
          case 18:
          {
            if (Shortcuts == null) Shortcuts = new List<ItemShortcut>();
            input.ReadMessageArray(tag, Shortcuts, ItemShortcut.CreateInstance);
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
      if( Shortcuts != null)
      {
        output.WriteMessageArray( 2, Shortcuts);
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
      if(Shortcuts != null)
    	{
        foreach(var shortcutsElement in Shortcuts)
    	  {
          size += pb::CodedOutputStream.ComputeMessageSize(2, shortcutsElement);
        }
      }
      return size;
    }

    #region IReadOnlyItemShortcutSlot
    int IReadOnlyItemShortcutSlot.Index => Index;
    /// <summary>
    /// Casts into a new list on each call, whereas Items hands out the live Shortcuts list.
    /// </summary>
    List<IReadOnlyItemShortcut> IReadOnlyItemShortcutSlot.Shortcuts => this.Shortcuts.Select(x => (IReadOnlyItemShortcut) x).ToList();

    public IEnumerable<IReadOnlyItemShortcut> Items => Shortcuts;

    /// <summary>
    /// Throws if Index is outside Shortcuts, for example on an empty list.
    /// </summary>
    public ItemShortcut Current => Shortcuts[Index];

    IReadOnlyItemShortcut IReadOnlySlot<IReadOnlyItemShortcut>.Current => Shortcuts[Index];
    int IReadOnlySlot<IReadOnlyItemShortcut>.Index => Index;
    #endregion
    
    public IReadOnlyItemShortcut GetNextPrevItem(int value) => Shortcuts[getNextPrevIndex(value)];
    
    public void Add(ItemShortcut itemShortcut)
    {
      Shortcuts.Add(itemShortcut);
    }

    public void SetIndex(int index)
    {
      // An empty list pins the cursor to 0. Otherwise an out-of-range request is clamped, so
      // SetIndex(9) with three sets gives 2.
      if (Shortcuts.Count == 0)
      {
        Index = 0;
      }
      else
      {
        Index = Math.Clamp(index, 0, Shortcuts.Count - 1);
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

    /// <summary>
    /// Wraps in both directions. With three sets, Index 2 plus 1 gives 3 % 3 = 0, and Index 0 minus
    /// 1 gives 3 + (-1 % 3) = 2.
    /// </summary>
    private int getNextPrevIndex(int value)
    {
      var next = Index + value;

      if (next >= Shortcuts.Count)
      {
        return next % Shortcuts.Count;
      }
      else if(next < 0)
      {
        return Shortcuts.Count + next % Shortcuts.Count;
      }
      else
      {
        return next;
      }
    }

  }
}
