/*
 * Defines a protocol-buffer message that wraps a single repeated field of SectionLot messages.
 * MergeFrom appends each field-1 entry, WriteTo writes the list under field 1, and
 * CalcSerializedSize totals each element's tag, length prefix and body for SerializedSize.
 */
namespace Master {
  public sealed class SectionLots : Google.ProtocolBuffers.Message {
    /// <summary>
    /// The field has the same name as the SectionLot type, so inside this class the bare name means
    /// the field; the code therefore writes this.SectionLot for the list and Master.SectionLot for
    /// the type.
    /// </summary>
    public System.Collections.Generic.List<SectionLot> SectionLot = new System.Collections.Generic.List<SectionLot>();
    private static readonly SectionLots defaultInstance = new SectionLots();

    public SectionLots()
    {
    }

    public static SectionLots CreateInstance() {
      var result = new SectionLots();
      result.Finish();
      return result;
    }

    public static SectionLots CreateEmpty()
    {
      return new SectionLots();
    }

    public static SectionLots DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }

    public static SectionLots ParseFrom(byte[] data)
    {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static SectionLots ParseFrom(global::System.IO.Stream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static SectionLots ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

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
          // Tag 10 is field 1 length-delimited (1*8+2). Each occurrence yields one element built
          // by Master.SectionLot.CreateInstance and appended, and the list is recreated first if a
          // caller set it to null.
          case 10: {
            if (this.SectionLot == null) this.SectionLot = new System.Collections.Generic.List<SectionLot>();
            (input).ReadMessageArray(tag, this.SectionLot, () => Master.SectionLot.CreateInstance());
            break;
          }
        }
      }
    }

    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      if (this.SectionLot != null) {
        output.WriteMessageArray(1, this.SectionLot);
      }
    }

    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// A null or empty list gives a size of 0, and a null list is also skipped by WriteTo.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (this.SectionLot != null) {
        foreach (Master.SectionLot element in this.SectionLot) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(1, element);
        }
      }
      return size;
    }
  }
}
