/*
 * Holds one event record of four strings and five flags and converts it to and from the protocol
 * buffer wire format. Parsing goes ParseFrom, CreateInstance and MergeFrom, which overwrites only
 * the fields present in the input. WriteTo and CalcSerializedSize omit empty strings and false
 * flags under the same conditions, so the computed size equals the bytes written.
 */
using System.IO;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  public sealed class ShortEventInfo : pb::Message {
    public ShortEventInfo() {
    }
    /// <summary>
    /// Returned by DefaultInstance to every caller; its public fields are writable, so changes to
    /// them are seen by every caller.
    /// </summary>
    private static readonly ShortEventInfo defaultInstance = new ShortEventInfo();
    
    public string ShortEventKey = "";
    public string AssetName = "";
    public bool IsWarp = false;
    public bool IsLookAtPartner = false;
    public bool ActiveOwnerPushbox = false;
    public bool ActivePartnerPushbox = false;
    public bool IsDeath = false;
    public string CameraSetting = "";
    public string ActionSkillId = "";
    
        /// <summary>
        /// Finish is empty, so this gives the same object state as CreateEmpty; every ParseFrom
        /// starts here.
        /// </summary>
        public static ShortEventInfo CreateInstance() {
      ShortEventInfo result = new ShortEventInfo();
      result.Finish();
      return result;
    }
    
    public static ShortEventInfo CreateEmpty() {
      return new ShortEventInfo();
    }
    
    public static ShortEventInfo DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    /// <summary>
    /// Fields absent from the input stay at their initializers, such as IsDeath staying false.
    /// </summary>
    public static ShortEventInfo ParseFrom(byte[] data) {
        ShortEventInfo result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ShortEventInfo ParseFrom(global::System.IO.Stream input) {
        ShortEventInfo result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ShortEventInfo ParseFrom(pb::CodedInputStream input) {
        ShortEventInfo result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// The tag is the field number times eight plus the wire type: strings use type 2 (10, 18, 66,
    /// 74 for fields 1, 2, 8, 9), and flags use varint type 0 (24 to 56 for fields 3 to 7). A field
    /// repeated in the input keeps its last value; unknown tags are skipped and not kept.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int __tag_count__ = 0;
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
            input.ReadString(ref ShortEventKey);
            break;
          }
          case 18: {
            input.ReadString(ref AssetName);
            break;
          }
          case 24: {
            input.ReadBool(ref IsWarp);
            break;
          }
          case 32: {
            input.ReadBool(ref IsLookAtPartner);
            break;
          }
          case 40: {
            input.ReadBool(ref ActiveOwnerPushbox);
            break;
          }
          case 48: {
            input.ReadBool(ref ActivePartnerPushbox);
            break;
          }
          case 56: {
            input.ReadBool(ref IsDeath);
            break;
          }
          case 66: {
            input.ReadString(ref CameraSetting);
            break;
          }
          case 74: {
            input.ReadString(ref ActionSkillId);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Fields are written in field-number order and only when they differ from their initializers;
    /// a false flag is not written, so a reader leaves it false.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (ShortEventKey != "") {
        output.WriteString(1, ShortEventKey);
      }
      if (AssetName != "") {
        output.WriteString(2, AssetName);
      }
      // Each true flag costs two bytes: its one-byte tag and the value 1.
      if (IsWarp != false) {
        output.WriteBool(3, IsWarp);
      }
      if (IsLookAtPartner != false) {
        output.WriteBool(4, IsLookAtPartner);
      }
      if (ActiveOwnerPushbox != false) {
        output.WriteBool(5, ActiveOwnerPushbox);
      }
      if (ActivePartnerPushbox != false) {
        output.WriteBool(6, ActivePartnerPushbox);
      }
      if (IsDeath != false) {
        output.WriteBool(7, IsDeath);
      }
      if (CameraSetting != "") {
        output.WriteString(8, CameraSetting);
      }
      if (ActionSkillId != "") {
        output.WriteString(9, ActionSkillId);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Mirrors WriteTo condition for condition; with only IsWarp true and ShortEventKey "ab", the
    /// size is 2 + (1 + 1 + 2) = 6 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (ShortEventKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, ShortEventKey);
      }
      if (AssetName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, AssetName);
      }
      if (IsWarp != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(3, IsWarp);
      }
      if (IsLookAtPartner != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(4, IsLookAtPartner);
      }
      if (ActiveOwnerPushbox != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(5, ActiveOwnerPushbox);
      }
      if (ActivePartnerPushbox != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(6, ActivePartnerPushbox);
      }
      if (IsDeath != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(7, IsDeath);
      }
      if (CameraSetting != "") {
        size += pb::CodedOutputStream.ComputeStringSize(8, CameraSetting);
      }
      if (ActionSkillId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, ActionSkillId);
      }
      return size;
    }
    #endregion
    
  }
  
}
