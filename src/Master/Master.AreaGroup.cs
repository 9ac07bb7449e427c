/*
 * Protocol-buffer message for an area group with four fields: a palette string, a list of int area
 * ids, a list of AreaLots sub-messages and a LotTypes enum. ParseFrom creates an instance and
 * MergeFrom decodes tagged input into the public fields. WriteTo emits only fields that differ
 * from their defaults, and CalcSerializedSize adds up the same fields to report the byte count.
 * MapStage parses its AreaGroups entries through CreateInstance, and the Validate partial checks
 * AreaLots.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {

  #region Messages

  public sealed partial class AreaGroup : pb::Message {
    /// <summary>
    /// One object shared by every DefaultInstance caller; it holds field defaults and nothing is
    /// parsed into it.
    /// </summary>
    private static readonly AreaGroup defaultInstance = new AreaGroup();

    public AreaGroup() {
    }
    /// <summary>
    /// MapStage's parser passes this method as the factory for each AreaGroups element. Finish is
    /// empty here, so the result matches CreateEmpty.
    /// </summary>
    public static AreaGroup CreateInstance() {
      AreaGroup defaultInstance = new AreaGroup();
      defaultInstance.Finish();

      return defaultInstance;
    }
    public static AreaGroup CreateEmpty() => new AreaGroup();
    public static AreaGroup DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    #region Parsing Constructors
    public static AreaGroup ParseFrom(byte[] data) {
      AreaGroup message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static AreaGroup ParseFrom(global::System.IO.Stream input) {
      AreaGroup message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    public static AreaGroup ParseFrom(pb::CodedInputStream input) {
      AreaGroup message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Each tag is (field number &lt;&lt; 3) | wire type. 10 = 1&lt;&lt;3|2 is Palette, 16 and 18
    /// are field 2 as one varint or a packed block, 26 is an AreaLots message and 32 = 4&lt;&lt;3|0
    /// is LotType. Unknown tags are skipped, and lists append, so merging into a filled message
    /// keeps the entries it already has.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        // Field number 0 is never valid in protobuf, so a zero tag marks corrupt input.
        if(tag == 0) {
          throw pb::InvalidProtocolBufferException.InvalidTag();
        }
        // An end-group marker ends this message when it is nested as a group.
        if (pb::WireFormat.IsEndGroupTag(tag)) {
          return;
        }
        switch (tag) {
          default: {
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref this.Palette);
            break;
          }
          case 16:
          case 18: {
            // Recreates the list if code set it to null, since WriteTo also accepts a null list.
            if (Areas == null) Areas = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, Areas);
            break;
          }
          case 26: {
            if (this.AreaLots == null) this.AreaLots = new global::System.Collections.Generic.List<global::Master.AreaLots>();
            input.ReadMessageArray(tag, this.AreaLots, global::Master.AreaLots.CreateInstance);
            break;
          }
          case 32: {
            input.ReadEnum(ref LotType);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      // Default values (empty string, zero enum) are not written, so after a round trip an unset
      // field and one set to its default look the same.
      if (this.Palette != "") {
        output.WriteString(1, this.Palette);
      }
      if (Areas != null) {
        output.WriteInt32Array(2, Areas);
      }
      if (this.AreaLots != null) {
        output.WriteMessageArray(3, this.AreaLots);
      }
      // Standard is 0, so it is never written and parses back as the default.
      if ((int)LotType != 0) {
        output.WriteEnum(4, (int)LotType, LotType);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (this.Palette != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, this.Palette);
      }
      if (Areas != null) {
        foreach (int element in Areas) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (this.AreaLots != null) {
        foreach (global::Master.AreaLots element in this.AreaLots) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, element);
        }
      }
      if ((int)LotType != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(4, (int)LotType);
      }
      return size;
    }
    #endregion

    #region Fields
    public string Palette = "";
    
    public scg::List<int> Areas = new global::System.Collections.Generic.List<int>();
    
    public scg::List<global::Master.AreaLots> AreaLots = new global::System.Collections.Generic.List<global::Master.AreaLots>();
    
    public global::Master.AreaGroup.Types.LotTypes LotType = global::Master.AreaGroup.Types.LotTypes.Standard;
    #endregion

    #region Enums
    public static partial class Types {
      /// <summary>
      /// Stored in field 4 as its integer value: Standard 0, RequiredAny 1, RequiredAll 2.
      /// </summary>
      public enum LotTypes {
        Standard,
        RequiredAny,
        RequiredAll
      }
    }
    #endregion
  }
  #endregion Messages
}
#endregion Designer generated code
