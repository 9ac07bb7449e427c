/*
 * Holds one text entry (Id, Text, Tag, Variant and a LangType) and converts it to and from
 * protocol buffer wire format. ParseFrom creates an instance and merges the input into it. WriteTo
 * writes only strings that are not empty and a Lang other than Ja, and CalcSerializedSize repeats
 * those tests so SerializedSize agrees.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
using Game;
namespace Master {
  
  #region Messages
  public sealed class I18nMessage : pb::Message {
    public I18nMessage() { }
    public static I18nMessage CreateInstance()
    {
      var msg = new I18nMessage(); msg.Finish(); return msg;
    }
    private static readonly I18nMessage defaultInstance = new I18nMessage();
    public static I18nMessage CreateEmpty()
    {
      return new I18nMessage();
    }
    public static I18nMessage DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public string Id = "";
    
    public string Text = "";
    
    public string Tag = "";
    
    public string Variant = "";
    
    /// <summary>
    /// Ja serves as the absent value: it is never written, so a reader gets Ja only through this
    /// initializer. Both sides must share this default for the language to survive a round trip.
    /// </summary>
    public LangType Lang = LangType.Ja;
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static I18nMessage ParseFrom(byte[] data) {
      I18nMessage msg = I18nMessage.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static I18nMessage ParseFrom(global::System.IO.Stream input) {
      I18nMessage msg = I18nMessage.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static I18nMessage ParseFrom(pb::CodedInputStream input) {
      I18nMessage msg = I18nMessage.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Tags 10 to 34 step by 8 through fields 1 to 4, all of them strings; tag 40 is field 5,
      // Lang, as a varint enum.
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
            input.ReadString(ref this.Text);
            break;
          }
          case 26: {
            input.ReadString(ref this.Tag);
            break;
          }
          case 34: {
            input.ReadString(ref this.Variant);
            break;
          }
          case 40: {
            // A value arriving here replaces whatever Lang held, including Ja.
            input.ReadEnum(ref this.Lang);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Text != "") {
        output.WriteString(2, Text);
      }
      if (Tag != "") {
        output.WriteString(3, Tag);
      }
      if (Variant != "") {
        output.WriteString(4, Variant);
      }
      if (Lang != global::Game.LangType.Ja) {
        output.WriteEnum(5, (int) Lang, Lang);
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
      if (Text != "") {
        // Example: Text "Hello" costs 7 bytes, which is 1 tag, 1 length and 5 data bytes. The
        // length counts UTF-8 bytes, not characters.
        size += pb::CodedOutputStream.ComputeStringSize(2, Text);
      }
      if (Tag != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Tag);
      }
      if (Variant != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, Variant);
      }
      if (Lang != global::Game.LangType.Ja) {
        size += pb::CodedOutputStream.ComputeEnumSize(5, (int) Lang);
      }
      return size;
    }
    
  }
  
  #endregion
}
