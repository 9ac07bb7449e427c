/*
 * Encodes a list of template/count entries, a PickUp-or-Choice kind, a position, a PrefabAddr
 * string and a LottId as protocol buffer fields 1 to 5. The nested DropItemInfo is itself a
 * message with the same ParseFrom, MergeFrom, WriteTo and size methods; the outer class passes it
 * to ReadMessageArray and WriteMessageArray for field 1. Each WriteTo mirrors its
 * CalcSerializedSize check for check, so a field added to one must be added to the other. Default
 * values (0, empty string, PickUp) are not written; Items and Position are written whenever they
 * are non-null.
 */
using System.Collections.Generic;
using Google.ProtocolBuffers;
using System;
using Game;
namespace Command {
  public sealed class DropItemResponse : Google.ProtocolBuffers.Message {

    /// <summary>
    /// Field 1 is repeated: each entry goes on the wire as its own tag-10 record, and an empty list
    /// writes nothing.
    /// </summary>
    public List<DropItemResponse.Types.DropItemInfo> Items = new List<DropItemResponse.Types.DropItemInfo>();
    public DropItemResponse.Types.Type Type = DropItemResponse.Types.Type.PickUp;
    public QuabetroVector3 Position = new QuabetroVector3();
    public string PrefabAddr = "";
    public int LottId = 0;

    public DropItemResponse() {
    }

    public static DropItemResponse CreateInstance() {
      DropItemResponse result = new DropItemResponse();
      result.Finish();
      return result;
    }

    public static DropItemResponse CreateEmpty() {
      return new DropItemResponse();
    }

    public static DropItemResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static DropItemResponse ParseFrom(byte[] data) {
      DropItemResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static DropItemResponse ParseFrom(System.IO.Stream input) {
      DropItemResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static DropItemResponse ParseFrom(CodedInputStream input) {
      DropItemResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(CodedInputStream input) {
      uint tag = 0;
      int field_number;
      while(input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            throw InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            // The list may have been set to null from outside, so it is recreated before
            // appending. Entries read from the input are added after any already present rather
            // than replacing them.
            if(Items == null) Items = new List<DropItemResponse.Types.DropItemInfo>();
            // CreateInstance is passed as the factory, so each decoded entry starts from default
            // values.
            input.ReadMessageArray<DropItemResponse.Types.DropItemInfo>(tag, Items, DropItemResponse.Types.DropItemInfo.CreateInstance);
            break;
          }
          case 16: {
            input.ReadEnum<DropItemResponse.Types.Type>(ref Type);
            break;
          }
          case 26: {
            // Tag 26 is field 3 with the length-delimited wire type; the bytes are read into the
            // existing Position object.
            input.ReadMessage(Position);
            break;
          }
          case 34: {
            // Tag 34 is field 4 with the length-delimited wire type, so the string's UTF-8 bytes
            // follow a length prefix.
            input.ReadString(ref PrefabAddr);
            break;
          }
          case 40: {
            input.ReadInt32(ref LottId);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      if(Items != null) {
        output.WriteMessageArray<DropItemResponse.Types.DropItemInfo>(1, Items);
      }
      if(Type != DropItemResponse.Types.Type.PickUp) {
        output.WriteEnum(2, (int) Type, Type);
      }
      if(Position != null) {
        output.WriteMessage(3, Position);
      }
      if(PrefabAddr != "") {
        output.WriteString(4, PrefabAddr);
      }
      if(LottId != 0) {
        output.WriteInt32(5, LottId);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if(Items != null) {
        // Each element is sized with its own field-1 tag, matching the one-record-per-entry layout
        // WriteMessageArray produces. Example: an entry with TemplateId 5 and Count 1 has a 4-byte
        // body, so it costs 1 tag byte plus 1 length byte plus 4, which is 6 bytes; two such
        // entries add 12.
        foreach(DropItemResponse.Types.DropItemInfo i in Items) {
          size += CodedOutputStream.ComputeMessageSize(1, i);
        }
      }
      if(Type != DropItemResponse.Types.Type.PickUp) {
        size += CodedOutputStream.ComputeEnumSize(2, (int) Type);
      }
      if(Position != null) {
        size += CodedOutputStream.ComputeMessageSize(3, Position);
      }
      // A string's size is its tag plus a length varint plus its UTF-8 byte count. For example, a
      // 3-byte ASCII address costs 1 + 1 + 3 = 5 bytes.
      if(PrefabAddr != "") {
        size += CodedOutputStream.ComputeStringSize(4, PrefabAddr);
      }
      if(LottId != 0) {
        size += CodedOutputStream.ComputeInt32Size(5, LottId);
      }
      return size;
    }

    private static readonly DropItemResponse defaultInstance = new DropItemResponse();
    public static class Types {
      /// <summary>
      /// Holds one template id and one count. An entry with both at 0 has an empty body, but it
      /// still takes up a tag byte and a zero-length byte in the outer list.
      /// </summary>
      public sealed class DropItemInfo : Google.ProtocolBuffers.Message {

        public int TemplateId = 0;
        public int Count = 0;

        public DropItemInfo() {
        }

        public static DropItemResponse.Types.DropItemInfo CreateInstance() {
          DropItemResponse.Types.DropItemInfo result = new DropItemResponse.Types.DropItemInfo();
          result.Finish();
          return result;
        }

        public static DropItemResponse.Types.DropItemInfo CreateEmpty() {
          return new DropItemResponse.Types.DropItemInfo();
        }

        public static DropItemResponse.Types.DropItemInfo DefaultInstance {
          get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }
        
        public static DropItemResponse.Types.DropItemInfo ParseFrom(byte[] data) {
          DropItemResponse.Types.DropItemInfo result = CreateInstance();
          result.MergeFrom(data);
          return result;
        }
        public static DropItemResponse.Types.DropItemInfo ParseFrom(System.IO.Stream input) {
          DropItemResponse.Types.DropItemInfo result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }
        public static DropItemResponse.Types.DropItemInfo ParseFrom(CodedInputStream input) {
          DropItemResponse.Types.DropItemInfo result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

        public override void MergeFrom(CodedInputStream input) {
          uint tag = 0;
          int field_number;
          while(input.ReadTag(ref tag)) {
            switch(tag) {
              case 0: {
                throw InvalidProtocolBufferException.InvalidTag();
              }
              default: {
                if (WireFormat.IsEndGroupTag(tag)) {
                  return;
                }
                input.SkipField();
                break;
              }
              case 8: {
                input.ReadInt32(ref TemplateId);
                break;
              }
              case 16: {
                input.ReadInt32(ref Count);
                break;
              }
            }
          }
        }

        public override void WriteTo(CodedOutputStream output) {
          if(TemplateId != 0) {
            output.WriteInt32(1, TemplateId);
          }
          if(Count != 0) {
            output.WriteInt32(2, Count);
          }
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        private int CalcSerializedSize() {
          int size = 0;
          if(TemplateId != 0) {
            size += CodedOutputStream.ComputeInt32Size(1, TemplateId);
          }
          if(Count != 0) {
            size += CodedOutputStream.ComputeInt32Size(2, Count);
          }
          return size;
        }

        private static readonly DropItemResponse.Types.DropItemInfo defaultInstance = new DropItemResponse.Types.DropItemInfo();
      }
      /// <summary>
      /// PickUp is 0, so it is never written; a reader that gets no tag 16 keeps PickUp.
      /// </summary>
      public enum Type {
        PickUp = 0,
        Choice = 1,
      }
    }
  }
}
