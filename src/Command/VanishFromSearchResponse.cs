/*
 * Names the figure that vanished from search, by its id in protocol buffer field 1. ParseFrom
 * builds an instance through CreateInstance and reads it through MergeFrom. WriteTo and
 * CalcSerializedSize both skip a zero id, so their results agree.
 */
namespace Command {

  public sealed class VanishFromSearchResponse : Google.ProtocolBuffers.Message {
    public static VanishFromSearchResponse CreateInstance () {
      VanishFromSearchResponse result = new VanishFromSearchResponse ();
      result.Finish ();
      return result;
    }
    public static VanishFromSearchResponse CreateEmpty() {
      return new VanishFromSearchResponse();
    }
    public static VanishFromSearchResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public int FigureId = 0;


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly VanishFromSearchResponse defaultInstance = new VanishFromSearchResponse ();

    public static VanishFromSearchResponse ParseFrom(byte[] data) {
      VanishFromSearchResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static VanishFromSearchResponse ParseFrom(global::System.IO.Stream input) {
      VanishFromSearchResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static VanishFromSearchResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      VanishFromSearchResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tag 8 is field 1 as a varint. Other tags are skipped, and a zero tag throws.
      while (input.ReadTag (ref tag)) {
      switch (tag) {
        case 0:
          throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag ();
        default: {
          if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag (tag)) {
            return;
          }
          input.SkipField();
          break;
        }
        case 8: {
          input.ReadInt32 (ref this.FigureId);
          break;
        }
        }
      }
    }
    /// <summary>
    /// An id of 0 writes nothing, and a reader keeps its initial 0, so zero and missing cannot be
    /// told apart.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.FigureId != 0) {
        output.WriteInt32 (1, this.FigureId);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, FigureId = 7 costs 2 bytes, while an id of 128 or more needs a second varint
    /// byte and costs 3.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.FigureId != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (1, this.FigureId);
      }
      return size;
    }
  }
}
