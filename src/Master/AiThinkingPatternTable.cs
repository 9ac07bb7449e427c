/*
 * Holds one AI tuning record of two strings and six float distances, reads and writes it in the
 * protocol buffer wire format, and derives an observation band and a random distance inside it.
 * Parsing goes ParseFrom, then CreateInstance, then MergeFrom, which overwrites only the fields
 * present in the input. WriteTo and CalcSerializedSize skip the same default-valued fields, so the
 * computed size matches the bytes written. ObserveRandomDistance reads ObserveDistance and
 * ObserveSpace through the two band properties.
 */
using System;
using System.IO;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  public sealed class AiThinkingPatternTable : pb::Message {
    
    public AiThinkingPatternTable() {
    }
    
    /// <summary>
    /// Returned by DefaultInstance to every caller; the fields are public and writable, so
    /// assigning to one of them here changes what all those callers see.
    /// </summary>
    private static readonly AiThinkingPatternTable defaultInstance = new AiThinkingPatternTable();
    
    public string Id = "";
    public string Name = "";
    public float ObserveDistance = 0F;
    public float ObserveSpace = 0F;
    public float LostTargetDistance = 0F;
    public float AttackableDistance = 0F;
    public float CloseDistance = 0F;
    public float WalkToTargetDistance = 0F;
    
        /// <summary>
        /// Finish is empty here, so the result matches CreateEmpty; every ParseFrom starts from it.
        /// </summary>
        public static AiThinkingPatternTable CreateInstance() {
      AiThinkingPatternTable result = new AiThinkingPatternTable();
      result.Finish();
      return result;
    }
    
    public static AiThinkingPatternTable CreateEmpty() {
      return new AiThinkingPatternTable();
    }
    
    public static AiThinkingPatternTable DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    /// <summary>
    /// Fields missing from the input keep their initializers, so Id stays "" and each distance
    /// stays 0F.
    /// </summary>
    public static AiThinkingPatternTable ParseFrom(byte[] data) {
        AiThinkingPatternTable result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static AiThinkingPatternTable ParseFrom(global::System.IO.Stream input) {
        AiThinkingPatternTable result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static AiThinkingPatternTable ParseFrom(pb::CodedInputStream input) {
        AiThinkingPatternTable result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Each tag is the field number times eight plus the wire type: 10 is field 1 length-delimited
    /// (type 2), and 29 is field 3 as a 32-bit value (3*8+5). A field that appears twice keeps its
    /// last value. Tag 0 is rejected, an end-group tag ends this message inside an enclosing group,
    /// and other unknown tags are skipped with their data discarded.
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
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref Name);
            break;
          }
          case 29: {
            input.ReadFloat(ref ObserveDistance);
            break;
          }
          case 37: {
            input.ReadFloat(ref ObserveSpace);
            break;
          }
          case 45: {
            input.ReadFloat(ref LostTargetDistance);
            break;
          }
          case 53: {
            input.ReadFloat(ref AttackableDistance);
            break;
          }
          case 61: {
            input.ReadFloat(ref CloseDistance);
            break;
          }
          case 69: {
            input.ReadFloat(ref WalkToTargetDistance);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// A field equal to its initializer is not written, and a reader falls back to that
    /// initializer, so the round trip holds; -0F compares equal to 0F and comes back as 0F.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (ObserveDistance != 0F) {
        output.WriteFloat(3, ObserveDistance);
      }
      if (ObserveSpace != 0F) {
        output.WriteFloat(4, ObserveSpace);
      }
      if (LostTargetDistance != 0F) {
        output.WriteFloat(5, LostTargetDistance);
      }
      if (AttackableDistance != 0F) {
        output.WriteFloat(6, AttackableDistance);
      }
      if (CloseDistance != 0F) {
        output.WriteFloat(7, CloseDistance);
      }
      if (WalkToTargetDistance != 0F) {
        output.WriteFloat(8, WalkToTargetDistance);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Recomputed on each read of SerializedSize under exactly WriteTo's conditions, so changing
    /// one without the other breaks the match. Each nonzero float costs five bytes: a one-byte tag
    /// and four data bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (ObserveDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, ObserveDistance);
      }
      if (ObserveSpace != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, ObserveSpace);
      }
      if (LostTargetDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(5, LostTargetDistance);
      }
      if (AttackableDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(6, AttackableDistance);
      }
      if (CloseDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(7, CloseDistance);
      }
      if (WalkToTargetDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(8, WalkToTargetDistance);
      }
      return size;
    }
    
    /// <summary>
    /// With ObserveDistance 10 and ObserveSpace 3 the band runs from 7 to 13; a negative
    /// ObserveSpace makes the minimum larger than the maximum.
    /// </summary>
    public float ObserveMaxDistance => ObserveDistance + ObserveSpace;
    public float ObserveMinDistance => ObserveDistance - ObserveSpace;
    /// <summary>
    /// Draws a value spread evenly over [min, max). With 10 and 2, results fall between 8 and 12.
    /// </summary>
    public float ObserveRandomDistance {
      get {
        // A new Random is built on each read of the property and used for a single draw.
        var rd = new System.Random();
        // NextDouble lies in [0, 1); with a band from 7 to 13 and a draw of 0.5, dist is 7 + 0.5 *
        // 6 = 10.
        var dist = (float)(ObserveMinDistance + rd.NextDouble() * (ObserveMaxDistance - ObserveMinDistance));
        // With ObserveSpace -2 and ObserveDistance 10, min is 12 and dist falls in (8, 12], so the
        // result is always 12, the band's minimum.
        return Math.Max(ObserveMinDistance, dist);
      }
    }
    #endregion
    
  }
  
}
