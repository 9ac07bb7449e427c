/*
 * Defines a protocol-buffer message with an integer id, a name, an integer weight and a once flag
 * in fields 1 to 4. MergeFrom reads each field by its tag, WriteTo writes the ones that differ
 * from their defaults, and CalcSerializedSize adds up the same ones for SerializedSize.
 */
namespace Master {
  public sealed class MetaMap : Google.ProtocolBuffers.Message {
    public int Id = 0;
    public string Name = "";
    public int Weight = 0;
    public bool Once = false;
    private static readonly MetaMap defaultInstance = new MetaMap();

    public MetaMap()
    {
    }

    public static MetaMap CreateInstance() {
      var result = new MetaMap();
      result.Finish();
      return result;
    }

    public static MetaMap CreateEmpty()
    {
      return new MetaMap();
    }

    public static MetaMap DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }

    public static MetaMap ParseFrom(byte[] data)
    {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static MetaMap ParseFrom(global::System.IO.Stream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static MetaMap ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tags 8, 24 and 32 are fields 1, 3 and 4 as varints, and 18 is field 2 length-delimited; each
    /// later occurrence of a field replaces the value read before it.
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
          case 8: {
            (input).ReadInt32(ref Id);
            break;
          }
          case 18: {
            (input).ReadString(ref Name);
            break;
          }
          case 24: {
            (input).ReadInt32(ref Weight);
            break;
          }
          case 32: {
            (input).ReadBool(ref Once);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Id 0, Name "", Weight 0 and Once false are left out, so an object holding only defaults
    /// writes nothing, and a reader cannot tell a stored 0 from one that was never set.
    /// </summary>
    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (Weight != 0) {
        output.WriteInt32(3, Weight);
      }
      if (Once != false) {
        output.WriteBool(4, Once);
      }
    }

    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Example: Id = 1 and Once = true give ComputeInt32Size(1, 1) = 2 plus ComputeBoolSize(4,
    /// true) = 2, a total of 4; a negative Id costs 11 bytes because its varint is sign-extended to
    /// ten bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Name != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (Weight != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(3, Weight);
      }
      if (Once != false) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize(4, Once);
      }
      return size;
    }
  }
}
