/*
 * Defines a protocol-buffer message that pairs a list of 32-bit integers in field 1 with a
 * story-id string in field 2. ParseFrom creates a fresh instance for MergeFrom to fill, WriteTo
 * writes both fields when present, and CalcSerializedSize sums the same fields for SerializedSize.
 */
namespace Master {
  public sealed class FoodSettings : Google.ProtocolBuffers.Message {
    /// <summary>
    /// Nothing here limits the number of entries: MergeFrom appends every value it reads, and
    /// WriteTo passes on the whole list.
    /// </summary>
    public System.Collections.Generic.List<int> MinMax = new System.Collections.Generic.List<int>();
    public string StoryId = "";
    private static readonly FoodSettings defaultInstance = new FoodSettings();

    public FoodSettings()
    {
    }

    public static FoodSettings CreateInstance() {
      var result = new FoodSettings();
      result.Finish();
      return result;
    }

    public static FoodSettings CreateEmpty()
    {
      return new FoodSettings();
    }

    public static FoodSettings DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }

    public static FoodSettings ParseFrom(byte[] data)
    {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static FoodSettings ParseFrom(global::System.IO.Stream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static FoodSettings ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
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
          // Tag 8 is field 1 as a single varint and tag 10 is field 1 as a length-prefixed run;
          // both go to ReadInt32Array, which appends the values to MinMax.
          case 8: case 10: {
            if (MinMax == null) MinMax = new System.Collections.Generic.List<int>();
            (input).ReadInt32Array(tag, MinMax);
            break;
          }
          case 18: {
            (input).ReadString(ref StoryId);
            break;
          }
        }
      }
    }

    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      if (MinMax != null) {
        output.WriteInt32Array(1, MinMax);
      }
      // An empty StoryId is not written and reads back as "", its starting value.
      if (StoryId != "") {
        output.WriteString(2, StoryId);
      }
    }

    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      // Adds a field-1 tag for every element; for example, MinMax = [5, 10] gives 2 + 2 = 4 bytes.
      if (MinMax != null) {
        foreach (int element in MinMax) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, element);
        }
      }
      if (StoryId != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, StoryId);
      }
      return size;
    }
  }
}
