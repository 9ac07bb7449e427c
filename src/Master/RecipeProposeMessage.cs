/*
 * Holds one recipe proposal record (an id, message text, an icon name, a list of member ids and a
 * list of emoticon keys) and reads and writes it in protocol buffer wire format. ParseFrom creates
 * an instance and fills it through MergeFrom. WriteTo and CalcSerializedSize emit fields 1 to 5 in
 * order, skip zero and empty scalars, and must stay in step with each other.
 */
using Google.ProtocolBuffers;
using System.IO;
using System.Collections.Generic;
using Game;
using pb = global::Google.ProtocolBuffers;
namespace Master {
  public sealed class RecipeProposeMessage : Google.ProtocolBuffers.Message {  
    public static RecipeProposeMessage CreateInstance() {
        RecipeProposeMessage result = new RecipeProposeMessage();
        result.Finish();
        return result;
    }

    public static RecipeProposeMessage CreateEmpty() {
      return new RecipeProposeMessage();
    }
    private static readonly RecipeProposeMessage defaultInstance = new RecipeProposeMessage();
    public static RecipeProposeMessage DefaultInstance {
      get { return defaultInstance; }
    }
  
    public override void Init() {
    }

    public override void Finish() {
    }

    // Fields //
    public int Id = 0;
    public string Message = "";
    public string ProposeIcon = "";
    /// <summary>
    /// Field 4; MergeFrom accepts these ids both as one value per tag and as a packed block.
    /// </summary>
    public List<int> MemberIds = new List<int>();
    public List<string> EmoticonKey = new List<string>();


    public static RecipeProposeMessage ParseFrom(byte[] data) {
      RecipeProposeMessage result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static RecipeProposeMessage ParseFrom(Stream input) {
      RecipeProposeMessage result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static RecipeProposeMessage ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      RecipeProposeMessage result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tags are the field number shifted left three bits ORed with the wire type, so Message
    /// arrives as 2 &lt;&lt; 3 | 2 = 18. Unknown tags are skipped, and tag 0 fails the parse.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
      uint tag; int field_number;
      while (input.ReadTag(out tag)) {
        switch(tag) {
          case 0: {  
            throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) { return; }
            if (input.SkipField()) {
              continue;
            }
            {
              input.SkipLastField();
            }
            break;
          }
          case 8: {
						input.ReadInt32(ref Id);
						break;
          }
          case 18: {
          	input.ReadString(ref Message);
						break;
          }
          case 26: {
          	input.ReadString(ref ProposeIcon);
						break;
          }
          // Tag 32 is field 4 as a single varint and tag 34 is field 4 as a length-delimited
          // packed block. Both go through ReadInt32Array into the same list, which is recreated
          // first if it was set to null.
          case 32:
          case 34: {
						if(MemberIds == null) MemberIds = new List<int>();
						input.ReadInt32Array(tag, MemberIds);
						break;
          }
          case 42: {
						if(EmoticonKey == null) EmoticonKey = new List<string>();
						input.ReadStringArray(tag, EmoticonKey);
						break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Message != "") {
        output.WriteString(2, Message);
      }
      if (ProposeIcon != "") {
        output.WriteString(3, ProposeIcon);
      }
      if(MemberIds != null) {
      	output.WriteInt32Array(4, MemberIds);
      }
      if(EmoticonKey != null) {
      	output.WriteStringArray(5, EmoticonKey);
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
      if (Message != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Message);
      }
      if (ProposeIcon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, ProposeIcon);
      }
      // Sized per element with field 4's tag, so ids are counted one tagged varint each rather
      // than packed. For ids 3 and 200 the cost is 1+1 and 1+2 bytes, 5 in total; an empty list
      // adds nothing.
      if(MemberIds != null) {
        foreach (int element in MemberIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      if(EmoticonKey != null) {
        foreach (string element in EmoticonKey) {
          size += pb::CodedOutputStream.ComputeStringSize(5, element);
        }
      }
      return size;
    }
  }
}
