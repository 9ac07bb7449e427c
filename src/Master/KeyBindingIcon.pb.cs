/*
 * Protocol-buffer record of four strings: an Id and one value each for XBox, Switch and Ps4.
 * MergeFrom reads them by tag. WriteTo and CalcSerializedSize leave out empty strings in the same
 * order, so "" means the value is absent.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  #region Messages
  public sealed class KeyBindingIcon : pb::Message {
    public KeyBindingIcon() {
    }
    
    private static readonly KeyBindingIcon defaultInstance = new KeyBindingIcon();
    /// <summary>
    /// Finish is empty, so this gives the same fresh all-empty record as CreateEmpty.
    /// </summary>
    public static KeyBindingIcon CreateInstance() { KeyBindingIcon obj = new KeyBindingIcon(); obj.Finish(); return obj; }
    
    public static KeyBindingIcon CreateEmpty() { return new KeyBindingIcon(); }
    
    public static KeyBindingIcon DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static KeyBindingIcon ParseFrom(byte[] data) {
      KeyBindingIcon obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static KeyBindingIcon ParseFrom(global::System.IO.Stream input) {
      KeyBindingIcon obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static KeyBindingIcon ParseFrom(pb::CodedInputStream input) {
      KeyBindingIcon obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    /// <summary>
    /// Tags 10, 18, 26 and 34 are fields 1 to 4, each length-prefixed as (field &lt;&lt; 3) | 2. A
    /// repeated tag replaces the earlier string. Unknown tags are skipped and tag 0 throws.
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
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref XBox);
            break;
          }
          case 26: {
            input.ReadString(ref Switch);
            break;
          }
          case 34: {
            input.ReadString(ref Ps4);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// A record whose only non-empty value is Id writes one field. An all-empty record writes
    /// nothing.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (XBox != "") {
        output.WriteString(2, XBox);
      }
      if (Switch != "") {
        output.WriteString(3, Switch);
      }
      if (Ps4 != "") {
        output.WriteString(4, Ps4);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    /// <summary>
    /// Each non-empty string adds one tag byte, a varint length and its UTF-8 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (XBox != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, XBox);
      }
      if (Switch != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Switch);
      }
      if (Ps4 != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, Ps4);
      }
      return size;
    }
    #endregion
    
    /// <summary>
    /// Id is a string and, like the others, is left out when empty.
    /// </summary>
    public string Id = "";
    public string XBox = "";
    public string Switch = "";
    public string Ps4 = "";
  }
  
  #endregion
  
}
