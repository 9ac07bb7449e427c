/*
 * Holds an item template id, a count, a first-acquisition flag and an acquisition kind, and
 * converts them to and from protocol buffer wire format. Each ParseFrom overload makes a default
 * instance and hands the input to MergeFrom, which fills the public fields tag by tag. WriteTo and
 * CalcSerializedSize check the same four fields in the same order, and each leaves out any field
 * still at its default, so the two must be changed together.
 */
using Google.ProtocolBuffers;
using Game;
using Master;

namespace Command {
  public sealed class AddItemResponse : Google.ProtocolBuffers.Message {

    public int ItemTemplateId = 0;
    public int Num = 0;
    public bool FirstAcquisition = false;
    /// <summary>
    /// Kill is value 0 and so acts as the wire default: a message holding Kill sends no field 4,
    /// and a reader that never sees tag 32 keeps Kill.
    /// </summary>
    public AddItemResponse.Types.AcquisitionType AcquisitionType = AddItemResponse.Types.AcquisitionType.Kill;

    public AddItemResponse() {
    }

    public static AddItemResponse CreateInstance() {
      AddItemResponse result = new AddItemResponse();
      result.Finish();
      return result;
    }

    public static AddItemResponse CreateEmpty() {
      return new AddItemResponse();
    }

    public static AddItemResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static AddItemResponse ParseFrom(byte[] data) {
      AddItemResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static AddItemResponse ParseFrom(System.IO.Stream input) {
      AddItemResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static AddItemResponse ParseFrom(CodedInputStream input) {
      AddItemResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(CodedInputStream input) {
      uint tag = 0;
      int field_number;
      // ReadTag returns false at end of input, which ends the loop. A tag is the field number
      // shifted left three bits plus the wire type, so 8, 16, 24 and 32 are fields 1 to 4 as
      // varints. If a field appears twice, the later copy overwrites the earlier one.
      while(input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            throw InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            // An end-group tag closes this message when it is embedded as a group, so decoding
            // stops here. Any other unknown tag is skipped, so fields this class does not know do
            // not break parsing.
            if (WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 8: {
            input.ReadInt32(ref ItemTemplateId);
            break;
          }
          case 16: {
            input.ReadInt32(ref Num);
            break;
          }
          case 24: {
            input.ReadBool(ref FirstAcquisition);
            break;
          }
          case 32: {
            input.ReadEnum<AddItemResponse.Types.AcquisitionType>(ref AcquisitionType);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      // Example: an ItemTemplateId of 150 is written as tag byte 8 followed by a two-byte varint,
      // three bytes in all, which matches ComputeInt32Size(1, 150).
      if(ItemTemplateId != 0) {
        output.WriteInt32(1, ItemTemplateId);
      }
      if(Num != 0) {
        output.WriteInt32(2, Num);
      }
      if(FirstAcquisition != false) {
        output.WriteBool(3, FirstAcquisition);
      }
      if(AcquisitionType != AddItemResponse.Types.AcquisitionType.Kill) {
        output.WriteEnum(4, (int) AcquisitionType, AcquisitionType);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if(ItemTemplateId != 0) {
        size += CodedOutputStream.ComputeInt32Size(1, ItemTemplateId);
      }
      if(Num != 0) {
        size += CodedOutputStream.ComputeInt32Size(2, Num);
      }
      if(FirstAcquisition != false) {
        size += CodedOutputStream.ComputeBoolSize(3, FirstAcquisition);
      }
      if(AcquisitionType != AddItemResponse.Types.AcquisitionType.Kill) {
        size += CodedOutputStream.ComputeEnumSize(4, (int) AcquisitionType);
      }
      return size;
    }

    public ItemTemplate ItemTemplate => G.FindItemById(ItemTemplateId, true);

    private static readonly AddItemResponse defaultInstance = new AddItemResponse();
    public static class Types {
      public enum AcquisitionType {
        Kill = 0,
        PickUp = 1,
        Purchase = 2,
      }
    }
  }
}
