/*
 * Defines a protocol-buffer message with an id, a name, a file name, an integer weight, a once
 * flag, an integer ratio, a float food value and a list of SectionLots in fields 1 to 8. ParseFrom
 * builds a new instance and MergeFrom fills it tag by tag, creating nested entries through
 * SectionLots.CreateInstance. WriteTo and CalcSerializedSize walk the fields in the same order and
 * skip the same default values.
 */
namespace Master {
  public sealed class AreaSet : Google.ProtocolBuffers.Message {
    public string Id = "";
    public string Name = "";
    public string FileName = "";
    /// <summary>
    /// Written as a varint under field 4; a negative value takes ten bytes because protocol buffers
    /// sign-extend int32 varints.
    /// </summary>
    public int Weight = 0;
    public bool Once = false;
    public int Ratio = 0;
    /// <summary>
    /// Sent as a fixed 32-bit value under field 7, so when written it always costs 4 bytes plus its
    /// one-byte tag.
    /// </summary>
    public float Food = 0f;
    public System.Collections.Generic.List<SectionLots> Lots = new System.Collections.Generic.List<SectionLots>();
    private static readonly AreaSet defaultInstance = new AreaSet();

    public AreaSet()
    {
    }

    public static AreaSet CreateInstance() {
      var result = new AreaSet();
      result.Finish();
      return result;
    }

    public static AreaSet CreateEmpty()
    {
      return new AreaSet();
    }

    public static AreaSet DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }

    public static AreaSet ParseFrom(byte[] data)
    {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static AreaSet ParseFrom(global::System.IO.Stream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static AreaSet ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag 32 is field 4 as a varint (4*8+0), 61 is field 7 as a fixed 32-bit value (7*8+5), and 66
    /// is field 8 length-delimited (8*8+2). A known field that arrives with a different wire type
    /// matches no case and is skipped by the default branch.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
    {
      uint tag = 0;

      while (input.ReadTag(ref tag))
      {
        switch (tag)
        {
          case 0:
            {
              throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
            }
          default:
            {
              if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
              {
                return;
              }
              input.SkipField();
              break;
            }
          case 10: {
            (input).ReadString(ref Id);
            break;
          }
          case 18: {
            (input).ReadString(ref Name);
            break;
          }
          case 26: {
            (input).ReadString(ref FileName);
            break;
          }
          case 32: {
            (input).ReadInt32(ref Weight);
            break;
          }
          case 40: {
            (input).ReadBool(ref Once);
            break;
          }
          case 48: {
            (input).ReadInt32(ref Ratio);
            break;
          }
          case 61: {
            (input).ReadFloat(ref Food);
            break;
          }
          // Each tag-66 entry becomes one SectionLots element appended to Lots, so repeated
          // entries accumulate in wire order.
          case 66: {
            if (Lots == null) Lots = new System.Collections.Generic.List<SectionLots>();
            (input).ReadMessageArray(tag, Lots, () => Master.SectionLots.CreateInstance());
            break;
          }
        }
      }
    }

    /// <summary>
    /// Values equal to the starting defaults are left out: Weight and Ratio of 0, Once false and
    /// Food 0f. Because -0f == 0f is true in C#, a negative-zero Food is omitted and reads back as
    /// positive zero, while NaN compares unequal and is written.
    /// </summary>
    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (FileName != "") {
        output.WriteString(3, FileName);
      }
      if (Weight != 0) {
        output.WriteInt32(4, Weight);
      }
      if (Once != false) {
        output.WriteBool(5, Once);
      }
      if (Ratio != 0) {
        output.WriteInt32(6, Ratio);
      }
      if (Food != 0f) {
        output.WriteFloat(7, Food);
      }
      if (Lots != null) {
        output.WriteMessageArray(8, Lots);
      }
    }

    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Mirrors WriteTo's conditions exactly; for example, Weight = 300 needs a two-byte varint, so
    /// ComputeInt32Size(4, 300) = 1 tag byte + 2 = 3.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (Name != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (FileName != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, FileName);
      }
      if (Weight != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(4, Weight);
      }
      if (Once != false) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize(5, Once);
      }
      if (Ratio != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(6, Ratio);
      }
      if (Food != 0f) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(7, Food);
      }
      if (Lots != null) {
        foreach (Master.SectionLots element in Lots) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(8, element);
        }
      }
      return size;
    }
  }
}
