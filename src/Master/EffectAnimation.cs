/*
 * Encodes six text fields and one integer as a protobuf message. ParseFrom creates an instance
 * through CreateInstance and fills it with MergeFrom. WriteTo writes every field that is not at
 * its default ("" or 0). CalcSerializedSize applies the same skip rules, so its total matches what
 * WriteTo produces. Callers read and write the public fields directly; no call order is needed
 * beyond parsing before reading.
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
  public sealed class EffectAnimation : pb::Message {
    public EffectAnimation() { }
    /// <summary>
    /// The same shared object is returned to all callers of DefaultInstance, and its public fields
    /// can still be assigned, so it must not be changed in place.
    /// </summary>
    private static readonly EffectAnimation defaultInstance = new EffectAnimation();
    
    public string               SourceNames = "";
    public string               TargetNames = "";
    public string               HitLayers = "";
    public string               EffectNames = "";
    /// <summary>
    /// 0 is the default. Because WriteTo omits 0, a stored 0 and a missing field read back the same
    /// way.
    /// </summary>
    public int                  ReturnValue = 0;
    public string               SoundGroupName = "";
    public string               SoundNames = "";
    
    public static EffectAnimation CreateInstance() {
      var message = new EffectAnimation();
      message.Finish();
      return message;
    }
    
    public static EffectAnimation CreateEmpty() {
      return new EffectAnimation();
    }
    
    public static EffectAnimation DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EffectAnimation ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static EffectAnimation ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static EffectAnimation ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// String fields arrive with wire type 2: 10, 18, 26, 34, 50 and 58 are fields 1 to 4, 6 and 7.
    /// Tag 40 = (5 &lt;&lt; 3) | 0 is the varint for ReturnValue. If field 5 arrives with any other
    /// wire type, for example 42, it goes to the default branch and is skipped, so ReturnValue
    /// keeps its earlier value.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            // Tag 0 cannot name a field, so parsing stops with an exception.
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref SourceNames);
            break;
          }
          case 18: {
            input.ReadString(ref TargetNames);
            break;
          }
          case 26: {
            input.ReadString(ref HitLayers);
            break;
          }
          case 34: {
            input.ReadString(ref EffectNames);
            break;
          }
          case 40: {
            // A negative value is read from a ten-byte varint and comes back as the same signed
            // int.
            input.ReadInt32(ref ReturnValue);
            break;
          }
          case 50: {
            input.ReadString(ref SoundGroupName);
            break;
          }
          case 58: {
            input.ReadString(ref SoundNames);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Output is in ascending field-number order. Empty strings and a zero ReturnValue are not
    /// written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (SourceNames != "") {
        output.WriteString(1, SourceNames);
      }
      if (TargetNames != "") {
        output.WriteString(2, TargetNames);
      }
      if (HitLayers != "") {
        output.WriteString(3, HitLayers);
      }
      if (EffectNames != "") {
        output.WriteString(4, EffectNames);
      }
      if (ReturnValue != 0) {
        output.WriteInt32(5, ReturnValue);
      }
      if (SoundGroupName != "") {
        output.WriteString(6, SoundGroupName);
      }
      if (SoundNames != "") {
        output.WriteString(7, SoundNames);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Adds the size of each field that WriteTo would emit. For example, ReturnValue = 5 costs 1
    /// tag byte + 1 varint byte = 2. ReturnValue = -1 costs 1 + 10 = 11, because a negative int32
    /// is sign-extended to 64 bits before varint encoding.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (SourceNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, SourceNames);
      }
      if (TargetNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, TargetNames);
      }
      if (HitLayers != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, HitLayers);
      }
      if (EffectNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, EffectNames);
      }
      if (ReturnValue != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, ReturnValue);
      }
      if (SoundGroupName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, SoundGroupName);
      }
      if (SoundNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, SoundNames);
      }
      return size;
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
