/*
 * Holds a set of integer and text settings as a flat protobuf message. ParseFrom creates an
 * instance via CreateInstance and fills it in MergeFrom. WriteTo emits every field not at 0 or "".
 * CalcSerializedSize totals the bytes of exactly that output, so the two methods must stay in
 * step. All data lives in public fields with no derived state.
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
  public sealed class MapTemplate : pb::Message {
    public MapTemplate() { }
    /// <summary>
    /// Returned to every caller of DefaultInstance. Its public fields can be assigned, and any such
    /// change would be visible to all of those callers.
    /// </summary>
    private static readonly MapTemplate defaultInstance = new MapTemplate();
    
    /// <summary>
    /// The three int fields default to 0, and the four strings default to "". Defaults are not
    /// written, so a 0 or "" cannot be told apart from a missing field after a round trip.
    /// </summary>
    public int        Id = 0;
    public string     Name = "";
    public string     Prefab = "";
    public int        StartStageId = 0;
    public int        CustomPresetId = 0;
    public string     DefaultGlobalVolume = "";
    public string     DefaultGlobalLight = "";
    
    public static MapTemplate CreateInstance() {
      var message = new MapTemplate();
      message.Finish();
      return message;
    }
    
    public static MapTemplate CreateEmpty() {
      return new MapTemplate();
    }
    
    public static MapTemplate DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static MapTemplate ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static MapTemplate ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static MapTemplate ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// The integer fields use varint tags 8, 32 and 40, that is (1 &lt;&lt; 3) | 0, (4 &lt;&lt; 3)
    /// | 0 and (5 &lt;&lt; 3) | 0. The strings use tags with wire type 2: 18, 26, 50 and 58. Later
    /// values replace earlier ones, and unknown tags are skipped without being kept.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            // Tag 0 has no field, so parsing fails at once.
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
            input.ReadString(ref Prefab);
            break;
          }
          case 32: {
            input.ReadInt32(ref StartStageId);
            break;
          }
          case 40: {
            input.ReadInt32(ref CustomPresetId);
            break;
          }
          case 50: {
            input.ReadString(ref DefaultGlobalVolume);
            break;
          }
          case 58: {
            input.ReadString(ref DefaultGlobalLight);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Writes fields 1 through 7 in order, skipping each int equal to 0 and each string equal to
    /// "".
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (Prefab != "") {
        output.WriteString(3, Prefab);
      }
      if (StartStageId != 0) {
        output.WriteInt32(4, StartStageId);
      }
      if (CustomPresetId != 0) {
        output.WriteInt32(5, CustomPresetId);
      }
      if (DefaultGlobalVolume != "") {
        output.WriteString(6, DefaultGlobalVolume);
      }
      if (DefaultGlobalLight != "") {
        output.WriteString(7, DefaultGlobalLight);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// For example, Id = 1, Name = "map" and StartStageId = 130 give (1 + 1) + (1 + 1 + 3) + (1 +
    /// 2) = 10, since 130 needs two varint bytes. Negative ints cost 10 varint bytes each.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (Prefab != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Prefab);
      }
      if (StartStageId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, StartStageId);
      }
      if (CustomPresetId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, CustomPresetId);
      }
      if (DefaultGlobalVolume != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, DefaultGlobalVolume);
      }
      if (DefaultGlobalLight != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, DefaultGlobalLight);
      }
      return size;
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
