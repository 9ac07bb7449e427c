/*
 * Carries ten text fields as a protobuf message and moves them to and from the wire format. The
 * ParseFrom overloads create an instance and feed it to MergeFrom, which assigns each known string
 * tag to its field and skips the rest. WriteTo outputs the non-empty fields in order, and
 * CalcSerializedSize sums the size of that same output. The fields are public and are used
 * directly by callers, with no other shared state.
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
  public sealed class EffectCharacterAnimation : pb::Message {
    public EffectCharacterAnimation() { }
    /// <summary>
    /// Shared by all callers of DefaultInstance. Assigning to its public fields changes what every
    /// caller sees.
    /// </summary>
    private static readonly EffectCharacterAnimation defaultInstance = new EffectCharacterAnimation();
    
    /// <summary>
    /// Each field defaults to "". An empty string is never serialized, so "" and a missing field
    /// are indistinguishable after a round trip.
    /// </summary>
    public string                           AvatarKeys = "";
    public string                           ActionStrings = "";
    public string                           RayKeys = "";
    public string                           RayTypes = "";
    public string                           HitLayers = "";
    public string                           HitNames = "";
    public string                           EffectGenerateOptions = "";
    public string                           EffectNames = "";
    public string                           SoundGroupName = "";
    public string                           SoundNames = "";
    
    /// <summary>
    /// Calls Finish, which does nothing in this class. The instance is therefore equal to one from
    /// CreateEmpty.
    /// </summary>
    public static EffectCharacterAnimation CreateInstance() {
      var message = new EffectCharacterAnimation();
      message.Finish();
      return message;
    }
    
    public static EffectCharacterAnimation CreateEmpty() {
      return new EffectCharacterAnimation();
    }
    
    public static EffectCharacterAnimation DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EffectCharacterAnimation ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static EffectCharacterAnimation ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static EffectCharacterAnimation ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// Every field here is a string, so every tag has wire type 2 and the tags rise in steps of 8:
    /// 10 = (1 &lt;&lt; 3) | 2 up to 82 = (10 &lt;&lt; 3) | 2. A repeated tag replaces the earlier
    /// value. An end-group tag ends the loop early, and any tag not listed is skipped without being
    /// stored.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            // Rejects tag 0, which cannot represent a field.
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            // Unknown data is thrown away here, so it does not survive being written back by
            // WriteTo.
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref AvatarKeys);
            break;
          }
          case 18: {
            input.ReadString(ref ActionStrings);
            break;
          }
          case 26: {
            input.ReadString(ref RayKeys);
            break;
          }
          case 34: {
            input.ReadString(ref RayTypes);
            break;
          }
          case 42: {
            input.ReadString(ref HitLayers);
            break;
          }
          case 50: {
            input.ReadString(ref HitNames);
            break;
          }
          case 58: {
            input.ReadString(ref EffectGenerateOptions);
            break;
          }
          case 66: {
            input.ReadString(ref EffectNames);
            break;
          }
          case 74: {
            input.ReadString(ref SoundGroupName);
            break;
          }
          // Field 10 is the highest number in this message. Field numbers up to 15 fit in one tag
          // byte, so every field here costs one tag byte.
          case 82: {
            input.ReadString(ref SoundNames);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Each non-empty field is written under its field number in ascending order, 1 through 10.
    /// WriteTo must keep the same skip conditions as CalcSerializedSize.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (AvatarKeys != "") {
        output.WriteString(1, AvatarKeys);
      }
      if (ActionStrings != "") {
        output.WriteString(2, ActionStrings);
      }
      if (RayKeys != "") {
        output.WriteString(3, RayKeys);
      }
      if (RayTypes != "") {
        output.WriteString(4, RayTypes);
      }
      if (HitLayers != "") {
        output.WriteString(5, HitLayers);
      }
      if (HitNames != "") {
        output.WriteString(6, HitNames);
      }
      if (EffectGenerateOptions != "") {
        output.WriteString(7, EffectGenerateOptions);
      }
      if (EffectNames != "") {
        output.WriteString(8, EffectNames);
      }
      if (SoundGroupName != "") {
        output.WriteString(9, SoundGroupName);
      }
      if (SoundNames != "") {
        output.WriteString(10, SoundNames);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Each non-empty string adds 1 tag byte, its length as a varint, and its UTF-8 bytes. For
    /// example, a 200-byte SoundNames adds 1 + 2 + 200 = 203, because lengths of 128 and above need
    /// two varint bytes. A 3-byte AvatarKeys adds 1 + 1 + 3 = 5.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (AvatarKeys != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, AvatarKeys);
      }
      if (ActionStrings != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, ActionStrings);
      }
      if (RayKeys != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, RayKeys);
      }
      if (RayTypes != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, RayTypes);
      }
      if (HitLayers != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, HitLayers);
      }
      if (HitNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, HitNames);
      }
      if (EffectGenerateOptions != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, EffectGenerateOptions);
      }
      if (EffectNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(8, EffectNames);
      }
      if (SoundGroupName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, SoundGroupName);
      }
      if (SoundNames != "") {
        size += pb::CodedOutputStream.ComputeStringSize(10, SoundNames);
      }
      return size;
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
