/*
 * Carries two integer lists as a protobuf message. The ParseFrom overloads create an instance and
 * merge the input, adding values to each list. WriteTo hands each non-null list to the library's
 * array writer. CalcSerializedSize adds a tag plus a varint for every element.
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
  public sealed class MapTmxRoute : pb::Message {
    public MapTmxRoute() { }
    private static readonly MapTmxRoute defaultInstance = new MapTmxRoute();
    
    /// <summary>
    /// Both lists start empty rather than null. MergeFrom adds to them without clearing first, so
    /// merging into a filled instance keeps the old entries.
    /// </summary>
    public scg::List<int> Connection = new scg::List<int>();
    public scg::List<int> OnewayPth = new scg::List<int>();
    
    public static MapTmxRoute CreateInstance() {
      var message = new MapTmxRoute();
      message.Finish();
      return message;
    }
    
    public static MapTmxRoute CreateEmpty() {
      return new MapTmxRoute();
    }
    
    public static MapTmxRoute DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static MapTmxRoute ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static MapTmxRoute ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static MapTmxRoute ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// Each list accepts two tags, one per encoding. Any other tag is skipped, except an end-group
    /// tag, which stops the loop.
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
          // 8 = (1 << 3) | 0 is one varint element, and 10 = (1 << 3) | 2 is a packed,
          // length-delimited run. Both go into Connection.
          case 8:
          case 10: {
            if (Connection == null) Connection = new scg::List<int>();
            input.ReadInt32Array(tag, Connection);
            break;
          }
          case 16:
          case 18: {
            // Recreated if a caller left the list null. Tags 16 and 18 are field 2 in varint and
            // packed form.
            if (OnewayPth == null) OnewayPth = new scg::List<int>();
            input.ReadInt32Array(tag, OnewayPth);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Checks only for null, so empty lists are still passed to WriteInt32Array.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Connection != null) {
        output.WriteInt32Array(1, Connection);
      }
      if (OnewayPth != null) {
        output.WriteInt32Array(2, OnewayPth);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// For example, Connection = [3, 200] adds (1 + 1) + (1 + 2) = 5, because 200 needs two varint
    /// bytes. A negative element costs 1 + 10 = 11.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Connection != null) {
        foreach (int element in Connection) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      if (OnewayPth != null) {
        foreach (int element in OnewayPth) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      return size;
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
