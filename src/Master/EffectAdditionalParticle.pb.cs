/*
 * Protocol-buffer record of seven text settings for effects and sounds, including two exclusion
 * hit names and a sound group name. All seven fields are strings on length-prefixed tags.
 * MergeFrom reads them by tag, and WriteTo and CalcSerializedSize both leave out any empty string
 * in field order 1 to 7, so "" means unset and the size matches the output.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  #region Messages
  public sealed class EffectAdditionalParticle : pb::Message {
    public EffectAdditionalParticle() {
    }
    
    private static readonly EffectAdditionalParticle defaultInstance = new EffectAdditionalParticle();
    /// <summary>
    /// Finish is empty, so this returns the same fresh all-empty record as CreateEmpty.
    /// </summary>
    public static EffectAdditionalParticle CreateInstance() { EffectAdditionalParticle obj = new EffectAdditionalParticle(); obj.Finish(); return obj; }
    
    public static EffectAdditionalParticle CreateEmpty() { return new EffectAdditionalParticle(); }
    
    public static EffectAdditionalParticle DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static EffectAdditionalParticle ParseFrom(byte[] data) {
      EffectAdditionalParticle obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static EffectAdditionalParticle ParseFrom(global::System.IO.Stream input) {
      EffectAdditionalParticle obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static EffectAdditionalParticle ParseFrom(pb::CodedInputStream input) {
      EffectAdditionalParticle obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    /// <summary>
    /// Tags rise in steps of 8 from 10 to 58, each being (field &lt;&lt; 3) | 2 for fields 1 to 7.
    /// For example, 34 &gt;&gt; 3 = 4, which is EffectNames. A later occurrence of the same tag
    /// replaces the earlier string. Unknown tags are skipped, tag 0 throws, and an end-group tag
    /// stops reading.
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
    /// Written in field order 1 to 7, the same order that CalcSerializedSize counts.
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
      get { return CalcSerializedSize(); }
    }
    /// <summary>
    /// Each non-empty string costs one tag byte, a varint length and its UTF-8 bytes. For example,
    /// a 10-character ASCII value in field 1 adds 1 + 1 + 10 = 12.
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
    #endregion
    
    /// <summary>
    /// Each field holds a single string as read from the wire. Any splitting into several names is
    /// up to the code that uses it.
    /// </summary>
    public string SourceNames = "";
    public string HitNames = "";
    public string EffectExclusionHitName = "";
    public string EffectNames = "";
    public string SoundExclusionHitName = "";
    public string SoundGroupName = "";
    public string SoundNames = "";
  }
  
  #endregion
  
}
