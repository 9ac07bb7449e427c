/*
 * Stores an integer key plus two lists, one of ints and one of strings, as a protobuf message. The
 * ParseFrom overloads create an instance and merge the input into it by tag. WriteTo writes Id
 * only when it is non-zero and passes each non-null list to the library's array writers.
 * CalcSerializedSize sums Id and every element of the two lists, each element with its own tag.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
using System.IO;
using global::System;
using global::System.Threading;

namespace Master {
  #region Messages
  public sealed class MapCustomPreset : pb::Message {
    public MapCustomPreset() { }
    private static readonly MapCustomPreset defaultInstance = new MapCustomPreset();
    
    /// <summary>
    /// 0 is the default and is not written. A preset with Id 0 therefore reads back the same as one
    /// with no Id.
    /// </summary>
    public int                             Id = 0;
    public scg::List<int>                  InventoryIds = new scg::List<int>();
    public scg::List<string>               DefaultStatsIds = new scg::List<string>();
    
    public static MapCustomPreset CreateInstance() {
      var message = new MapCustomPreset();
      message.Finish();
      return message;
    }
    
    public static MapCustomPreset CreateEmpty() {
      return new MapCustomPreset();
    }
    
    public static MapCustomPreset DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static MapCustomPreset ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static MapCustomPreset ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static MapCustomPreset ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// Tag 8 = (1 &lt;&lt; 3) | 0 is Id as a varint. Tag 26 = (3 &lt;&lt; 3) | 2 carries one string
    /// of DefaultStatsIds per occurrence. Unknown tags are skipped and lost.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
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
          // Field 2 arrives either as a single varint (16) or as a packed, length-delimited run
          // (18). Either form adds its values to InventoryIds without clearing the earlier ones.
          case 16:
          case 18: {
            if (InventoryIds == null) InventoryIds = new scg::List<int>();
            input.ReadInt32Array(tag, InventoryIds);
            break;
          }
          case 26: {
            if (DefaultStatsIds == null) DefaultStatsIds = new scg::List<string>();
            input.ReadStringArray(tag, DefaultStatsIds);
            break;
          }
        }
      }
    }
    
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      // Only null suppresses the call. An empty list still reaches WriteInt32Array.
      if (InventoryIds != null) {
        output.WriteInt32Array(2, InventoryIds);
      }
      if (DefaultStatsIds != null) {
        output.WriteStringArray(3, DefaultStatsIds);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// For example, Id = 300 adds 1 tag byte + 2 varint bytes = 3. InventoryIds = [1, 200] adds (1
    /// + 1) + (1 + 2) = 5. DefaultStatsIds = ["x"] adds 1 + 1 + 1 = 3.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (InventoryIds != null) {
        foreach (int element in InventoryIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (DefaultStatsIds != null) {
        foreach (string element in DefaultStatsIds) {
          size += pb::CodedOutputStream.ComputeStringSize(3, element);
        }
      }
      return size;
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
