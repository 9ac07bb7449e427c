/*
 * Defines a protocol-buffer message holding a name string in field 1 and a list of 32-bit integers
 * in field 2. MergeFrom reads the name and appends integers, WriteTo emits both fields, and
 * CalcSerializedSize sums their sizes for SerializedSize.
 */
namespace Master {
  public sealed class FixedArea : Google.ProtocolBuffers.Message {
    public string Name = "";
    public System.Collections.Generic.List<int> Count = new System.Collections.Generic.List<int>();
    private static readonly FixedArea defaultInstance = new FixedArea();

    public FixedArea()
    {
    }

    public static FixedArea CreateInstance() {
      var result = new FixedArea();
      result.Finish();
      return result;
    }

    public static FixedArea CreateEmpty()
    {
      return new FixedArea();
    }

    public static FixedArea DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }

    public static FixedArea ParseFrom(byte[] data)
    {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static FixedArea ParseFrom(global::System.IO.Stream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static FixedArea ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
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
          case 10: {
            (input).ReadString(ref Name);
            break;
          }
          // Field 2 is accepted in both wire forms: tag 16 (2*8+0) carries one varint, and tag 18
          // (2*8+2) carries a length-prefixed run. ReadInt32Array receives the tag so it can read
          // whichever form arrived, and values are appended, so a list split across several
          // entries is joined in order.
          case 16: case 18: {
            if (Count == null) Count = new System.Collections.Generic.List<int>();
            (input).ReadInt32Array(tag, Count);
            break;
          }
        }
      }
    }

    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      if (Name != "") {
        output.WriteString(1, Name);
      }
      // Only null is filtered here, so a non-null list, even an empty one, is passed to
      // WriteInt32Array as it is.
      if (Count != null) {
        output.WriteInt32Array(2, Count);
      }
    }

    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Counts a separate field-2 tag for every element; for example, Count = [1, 200] gives (1+1) +
    /// (1+2) = 5 bytes, plus the Name size when Name is not "".
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Name != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Name);
      }
      if (Count != null) {
        foreach (int element in Count) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      return size;
    }
  }
}
