/*
 * Holds seven text settings as one protobuf message and converts them to and from the protobuf
 * wire format. Each ParseFrom overload builds a fresh instance through CreateInstance and passes
 * the input to MergeFrom, which matches each tag to a field. WriteTo emits the non-empty fields in
 * field-number order. CalcSerializedSize predicts the byte count of exactly that output. All state
 * sits in the public string fields, which callers read and assign directly.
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
  public sealed class EffectAdditionalGround : pb::Message {
    public EffectAdditionalGround() { }
    /// <summary>
    /// Returned by DefaultInstance to every caller. Only the reference is readonly: the fields stay
    /// public and writable, so an assignment to one of them is seen by everyone who uses
    /// DefaultInstance.
    /// </summary>
    private static readonly EffectAdditionalGround defaultInstance = new EffectAdditionalGround();
    
    /// <summary>
    /// Every string starts as "" rather than null. WriteTo and CalcSerializedSize compare each
    /// field against "", so an empty value counts as absent and is never put on the wire.
    /// </summary>
    public string                             SourceNames = "";
    public string                             HitNames = "";
    public string                             EffectExclusionHitName = "";
    public string                             EffectNames = "";
    public string                             SoundExclusionHitName = "";
    public string                             SoundGroupName = "";
    public string                             SoundNames = "";
    
    /// <summary>
    /// Finish has an empty body in this class, so today the result matches CreateEmpty. If Finish
    /// ever gains work, the ParseFrom overloads pick it up because they build through this method.
    /// </summary>
    public static EffectAdditionalGround CreateInstance() {
      var message = new EffectAdditionalGround();
      message.Finish();
      return message;
    }
    
    public static EffectAdditionalGround CreateEmpty() {
      return new EffectAdditionalGround();
    }
    
    public static EffectAdditionalGround DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EffectAdditionalGround ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static EffectAdditionalGround ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static EffectAdditionalGround ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// Reads tags until the input ends or an end-group tag arrives, so the same loop also serves
    /// when this message is embedded as a group. A tag is the field number shifted left three bits,
    /// combined with the wire type: 10 = (1 &lt;&lt; 3) | 2 is field 1, length-delimited. When a
    /// field appears twice, the second read overwrites the first, so the last occurrence wins.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            // A tag of 0 never encodes a field, so the input is rejected instead of being read as
            // data.
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            // Unknown fields are discarded, not stored, so writing the message back drops them.
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref SourceNames);
            break;
          }
          case 18: {
            input.ReadString(ref HitNames);
            break;
          }
          case 26: {
            input.ReadString(ref EffectExclusionHitName);
            break;
          }
          case 34: {
            input.ReadString(ref EffectNames);
            break;
          }
          case 42: {
            input.ReadString(ref SoundExclusionHitName);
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
    /// A field holding "" is left out. Parsing an empty value and writing it again therefore
    /// produces no bytes for that field.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (SourceNames != "") {
        output.WriteString(1, SourceNames);
      }
      if (HitNames != "") {
        output.WriteString(2, HitNames);
      }
      if (EffectExclusionHitName != "") {
        output.WriteString(3, EffectExclusionHitName);
      }
      if (EffectNames != "") {
        output.WriteString(4, EffectNames);
      }
      if (SoundExclusionHitName != "") {
        output.WriteString(5, SoundExclusionHitName);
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
    /// Must test the same conditions as WriteTo, field for field, so that the predicted size equals
    /// the written bytes. For example, SourceNames = "abc" adds 1 tag byte + 1 length byte + 3
    /// UTF-8 bytes = 5. If a field is added to only one of the two methods, the size no longer
    /// matches the output.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (SourceNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, SourceNames);
      }
      if (HitNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, HitNames);
      }
      if (EffectExclusionHitName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, EffectExclusionHitName);
      }
      if (EffectNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, EffectNames);
      }
      if (SoundExclusionHitName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, SoundExclusionHitName);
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
