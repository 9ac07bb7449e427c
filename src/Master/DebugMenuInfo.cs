/*
 * Holds three strings (Name, Action, Shortcut) and converts them to and from protocol buffer wire
 * format. Each ParseFrom overload builds an instance with CreateInstance and merges the input into
 * it. WriteTo writes the fields, and SerializedSize reports how many bytes WriteTo produces by
 * checking the same conditions. Empty strings are never written, so a parsed message leaves any
 * missing field at its "" initializer.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {
  
  #region Messages
  public sealed class DebugMenuInfo : pb::Message {
    public DebugMenuInfo() { }
    public static DebugMenuInfo CreateInstance()
    {
      var msg = new DebugMenuInfo(); msg.Finish(); return msg;
    }
    /// <summary>
    /// One instance shared by every caller of DefaultInstance; its fields are public, so a write to
    /// it is seen by all of them.
    /// </summary>
    private static readonly DebugMenuInfo defaultInstance = new DebugMenuInfo();
    public static DebugMenuInfo CreateEmpty()
    {
      return new DebugMenuInfo();
    }
    public static DebugMenuInfo DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public string Name = "";
    
    public string Action = "";
    
    public string Shortcut = "";
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static DebugMenuInfo ParseFrom(byte[] data) {
      DebugMenuInfo msg = DebugMenuInfo.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static DebugMenuInfo ParseFrom(global::System.IO.Stream input) {
      DebugMenuInfo msg = DebugMenuInfo.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static DebugMenuInfo ParseFrom(pb::CodedInputStream input) {
      DebugMenuInfo msg = DebugMenuInfo.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Reads tags until the input ends or an end-group tag appears. A tag is the field number
      // times 8 plus the wire type, so 10, 18 and 34 are fields 1, 2 and 4 sent as
      // length-delimited strings.
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            // Unknown fields are skipped rather than rejected, and that includes field 3 (tag 26).
            input.SkipField();
            break;
          }
          case 10: {
            // A field that appears twice overwrites the earlier value, so the last occurrence
            // wins.
            input.ReadString(ref this.Name);
            break;
          }
          case 18: {
            input.ReadString(ref this.Action);
            break;
          }
          case 34: {
            input.ReadString(ref this.Shortcut);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Name != "") {
        output.WriteString(1, Name);
      }
      if (Action != "") {
        output.WriteString(2, Action);
      }
      if (Shortcut != "") {
        output.WriteString(4, Shortcut);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    /// <summary>
    /// Must test the same conditions as WriteTo; a field counted here but not written, or the
    /// reverse, would make the reported size disagree with the bytes written.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (Action != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Action);
      }
      if (Shortcut != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, Shortcut);
      }
      return size;
    }
    
  }
  
  #endregion
  
}
