/*
 * Pairs an item id with an equip or unequip method and moves the pair across the protocol buffer
 * wire format. ParseFrom builds a default instance, and MergeFrom fills it from tags 8 (field 1)
 * and 16 (field 2) while skipping any other field. WriteTo and CalcSerializedSize apply identical
 * default checks, so the reported size equals the written length.
 */
using Google.ProtocolBuffers;
namespace Command {
  public sealed class ChangeEquipmentResponse : Google.ProtocolBuffers.Message {

    public int ItemId = 0;
    /// <summary>
    /// Equip is 0, the wire default. A message holding Equip writes only the item id, and a reader
    /// that gets no tag 16 keeps Equip.
    /// </summary>
    public ChangeEquipmentResponse.Types.MethodType Method = ChangeEquipmentResponse.Types.MethodType.Equip;

    public ChangeEquipmentResponse() {
    }

    public static ChangeEquipmentResponse CreateInstance() {
      ChangeEquipmentResponse result = new ChangeEquipmentResponse();
      result.Finish();
      return result;
    }

    public static ChangeEquipmentResponse CreateEmpty() {
      return new ChangeEquipmentResponse();
    }

    public static ChangeEquipmentResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static ChangeEquipmentResponse ParseFrom(byte[] data) {
      ChangeEquipmentResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ChangeEquipmentResponse ParseFrom(System.IO.Stream input) {
      ChangeEquipmentResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ChangeEquipmentResponse ParseFrom(CodedInputStream input) {
      ChangeEquipmentResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(CodedInputStream input) {
      uint tag = 0;
      int field_number;
      while(input.ReadTag(ref tag)) {
        switch(tag) {
          // A zero tag is not a valid field, so parsing stops with an exception; any fields
          // already read stay set on the instance being filled.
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
            input.ReadInt32(ref ItemId);
            break;
          }
          case 16: {
            input.ReadEnum<ChangeEquipmentResponse.Types.MethodType>(ref Method);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      if(ItemId != 0) {
        output.WriteInt32(1, ItemId);
      }
      if(Method != ChangeEquipmentResponse.Types.MethodType.Equip) {
        output.WriteEnum(2, (int) Method, Method);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if(ItemId != 0) {
        size += CodedOutputStream.ComputeInt32Size(1, ItemId);
      }
      // Example: Method Unequip adds one tag byte plus one varint byte for the value 1, two bytes
      // in all. If ItemId is 0 it adds nothing, so the whole message is two bytes long.
      if(Method != ChangeEquipmentResponse.Types.MethodType.Equip) {
        size += CodedOutputStream.ComputeEnumSize(2, (int) Method);
      }
      return size;
    }

    private static readonly ChangeEquipmentResponse defaultInstance = new ChangeEquipmentResponse();
    public static class Types {
      public enum MethodType {
        Equip = 0,
        Unequip = 1,
      }
    }
  }
}
