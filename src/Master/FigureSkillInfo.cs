/*
 * Pairs an int Id with a list of skill item template ids and converts them to and from protocol
 * buffer wire format. MergeFrom appends list entries as they are read, and WriteTo writes the list
 * whenever it is not null. CalcSerializedSize mirrors WriteTo so SerializedSize matches.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {
  
  #region Messages
  public sealed class FigureSkillInfo : pb::Message {
    public FigureSkillInfo() { }
    public static FigureSkillInfo CreateInstance()
    {
      var msg = new FigureSkillInfo(); msg.Finish(); return msg;
    }
    private static readonly FigureSkillInfo defaultInstance = new FigureSkillInfo();
    public static FigureSkillInfo CreateEmpty()
    {
      return new FigureSkillInfo();
    }
    public static FigureSkillInfo DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public int Id = 0;
    
    public scg::List<int> SkillItemTemplateIds = new scg::List<int>();
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static FigureSkillInfo ParseFrom(byte[] data) {
      FigureSkillInfo msg = FigureSkillInfo.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static FigureSkillInfo ParseFrom(global::System.IO.Stream input) {
      FigureSkillInfo msg = FigureSkillInfo.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static FigureSkillInfo ParseFrom(pb::CodedInputStream input) {
      FigureSkillInfo msg = FigureSkillInfo.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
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
          case 8: {
            // Tag 8 is field 1 as a varint. An Id of 0 is never written and reads back as 0.
            input.ReadInt32(ref this.Id);
            break;
          }
          // Tag 16 reads field 2 one varint at a time, and tag 18 reads it as a packed
          // length-delimited block; both append to the same list.
          case 16:
          case 18: {
            // Rebuilt here if it was set to null, so parsing never hands ReadInt32Array a null
            // list.
            if (SkillItemTemplateIds == null) SkillItemTemplateIds = new scg::List<int>();
            input.ReadInt32Array(tag, SkillItemTemplateIds);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (SkillItemTemplateIds != null) {
        output.WriteInt32Array(2, SkillItemTemplateIds);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (SkillItemTemplateIds != null) {
        // Each element is sized with its own tag: ids {7, 8, 9} give 3 × 2 = 6 bytes.
        foreach (int element in SkillItemTemplateIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      return size;
    }
    
  }
  
  #endregion
}
