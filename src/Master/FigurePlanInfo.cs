/*
 * Carries an Id, a plan key string, an ActiveFrame number and an IsAddSub flag in protocol buffer
 * wire format. ParseFrom builds an instance and merges the input into it. WriteTo leaves out
 * fields equal to their initializers, and CalcSerializedSize applies the same tests so
 * SerializedSize matches.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {
  
  #region Messages
  public sealed class FigurePlanInfo : pb::Message {
    public FigurePlanInfo() { }
    public static FigurePlanInfo CreateInstance()
    {
      var msg = new FigurePlanInfo(); msg.Finish(); return msg;
    }
    private static readonly FigurePlanInfo defaultInstance = new FigurePlanInfo();
    public static FigurePlanInfo CreateEmpty()
    {
      return new FigurePlanInfo();
    }
    public static FigurePlanInfo DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public string Id = "";
    
    public string PlanKey = "";
    
    public int ActiveFrame = 0;
    public bool IsAddSub = false;
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static FigurePlanInfo ParseFrom(byte[] data) {
      FigurePlanInfo msg = FigurePlanInfo.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static FigurePlanInfo ParseFrom(global::System.IO.Stream input) {
      FigurePlanInfo msg = FigurePlanInfo.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static FigurePlanInfo ParseFrom(pb::CodedInputStream input) {
      FigurePlanInfo msg = FigurePlanInfo.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Tags 10 and 18 are fields 1 and 2 as strings, and 24 and 32 are fields 3 and 4 as varints.
      // Tag 0 is rejected, other unknown tags are skipped, and an end-group tag stops the read.
      while (input.ReadTag(ref tag)) {
        switch (tag) {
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
            input.ReadString(ref this.Id);
            break;
          }
          case 18: {
            input.ReadString(ref this.PlanKey);
            break;
          }
          case 24: {
            input.ReadInt32(ref this.ActiveFrame);
            break;
          }
          case 32: {
            input.ReadBool(ref this.IsAddSub);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (PlanKey != "") {
        output.WriteString(2, PlanKey);
      }
      if (ActiveFrame != 0) {
        output.WriteInt32(3, ActiveFrame);
      }
      // false is never written, so a reader sees a missing field 4 as false from its initializer.
      if (IsAddSub != false) {
        output.WriteBool(4, IsAddSub);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (PlanKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, PlanKey);
      }
      // ActiveFrame 60 adds 2 bytes and 1000 adds 3, since 1000 needs two varint bytes.
      if (ActiveFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, ActiveFrame);
      }
      if (IsAddSub != false) {
        // A true flag costs 2 bytes, one tag byte and one value byte.
        size += pb::CodedOutputStream.ComputeBoolSize(4, IsAddSub);
      }
      return size;
    }
    
  }
  
  #endregion
}
