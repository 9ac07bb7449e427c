/*
 * Holds one notification record of a timing enum, two strings and a flag, and reads and writes it
 * in the protocol buffer wire format. ParseFrom builds a fresh instance and MergeFrom fills only
 * the fields found in the input. WriteTo and CalcSerializedSize share the same skip-the-default
 * conditions, so the computed size matches the bytes written.
 */
using System.IO;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  public sealed class GameNotification : pb::Message {
    public GameNotification() {
    }
    /// <summary>
    /// Returned by DefaultInstance to every caller; its public fields can be changed, and every
    /// caller then sees the change.
    /// </summary>
    private static readonly GameNotification defaultInstance = new GameNotification();
    
    /// <summary>
    /// FigureDeath doubles as the wire default: a Timing equal to it is not written, and a reader
    /// falls back to this initializer.
    /// </summary>
    public GameNotificationTiming Timing = GameNotificationTiming.FigureDeath;
    public string Icon = "";
    public string Message = "";
    public bool UndisplayOnPlayer = false;
    
        public static GameNotification CreateInstance() {
      GameNotification result = new GameNotification();
      result.Finish();
      return result;
    }
    
    public static GameNotification CreateEmpty() {
      return new GameNotification();
    }
    
    public static GameNotification DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    public static GameNotification ParseFrom(byte[] data) {
        GameNotification result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    /// <summary>
    /// Fields absent from the input stay at their initializers, so an empty input yields Timing
    /// FigureDeath, empty strings and a false flag.
    /// </summary>
    public static GameNotification ParseFrom(global::System.IO.Stream input) {
        GameNotification result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static GameNotification ParseFrom(pb::CodedInputStream input) {
        GameNotification result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Tag 8 is field 1 as a varint, 18 and 26 are fields 2 and 3 length-delimited, and 32 is field
    /// 4 as a varint. Tag 0 is rejected, an end-group tag stops this message, and other unknown
    /// tags are skipped with their data discarded.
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
          case 8: {
            input.ReadEnum(ref Timing);
            break;
          }
          case 18: {
            input.ReadString(ref Icon);
            break;
          }
          case 26: {
            input.ReadString(ref Message);
            break;
          }
          case 32: {
            input.ReadBool(ref UndisplayOnPlayer);
            break;
          }
        }
      }
    }
    
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Timing != GameNotificationTiming.FigureDeath) {
        output.WriteEnum(1, (int) Timing, Timing);
      }
      if (Icon != "") {
        output.WriteString(2, Icon);
      }
      if (Message != "") {
        output.WriteString(3, Message);
      }
      // The flag is written only when true, taking two bytes: the tag 32 and the value 1.
      if (UndisplayOnPlayer != false) {
        output.WriteBool(4, UndisplayOnPlayer);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Tests the same conditions as WriteTo; an all-default notification sizes to 0 and writes no
    /// bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Timing != GameNotificationTiming.FigureDeath) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Timing);
      }
      if (Icon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Icon);
      }
      if (Message != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Message);
      }
      if (UndisplayOnPlayer != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(4, UndisplayOnPlayer);
      }
      return size;
    }
    #endregion
    
  }
  
}
