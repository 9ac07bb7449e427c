/*
 * Names the figure that lost a life, by its id in protocol buffer field 1. ParseFrom creates an
 * instance and MergeFrom reads the tags into it. WriteTo and CalcSerializedSize both omit an id of
 * zero.
 */
namespace Command {

  public sealed class LoseLifeCommand : Google.ProtocolBuffers.Message {
    public static LoseLifeCommand CreateInstance () {
      LoseLifeCommand result = new LoseLifeCommand ();
      result.Finish ();
      return result;
    }
    public static LoseLifeCommand CreateEmpty() {
      return new LoseLifeCommand();
    }
    public static LoseLifeCommand DefaultInstance {
      get { return defaultInstance; }
    }

    public int FigureId = 0;


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly LoseLifeCommand defaultInstance = new LoseLifeCommand ();

    public static LoseLifeCommand ParseFrom(byte[] data) {
      LoseLifeCommand result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static LoseLifeCommand ParseFrom(global::System.IO.Stream input) {
      LoseLifeCommand result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static LoseLifeCommand ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      LoseLifeCommand result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tag 8 is field 1 as a varint. A repeated tag overwrites the value, and unknown tags are
      // skipped.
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
    /// An id of 0 is not written. A reader then keeps its own initial 0, so absent and zero look
    /// the same.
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
    /// For example, FigureId = 10 costs 2 bytes, the tag plus a one-byte varint.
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
