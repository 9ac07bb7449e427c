/*
 * Carries which figure now targets which other figure, as two ids in protocol buffer fields 1 and
 * 2. IsNoTarget treats a target id of 0 as no target. Parsing, writing and size calculation share
 * the same tag layout, and zero ids are left off the wire.
 */
namespace Command {

  public sealed class UpdateTargetResponse : Google.ProtocolBuffers.Message {
    public static UpdateTargetResponse CreateInstance () {
      UpdateTargetResponse result = new UpdateTargetResponse ();
      result.Finish ();
      return result;
    }
    public static UpdateTargetResponse CreateEmpty() {
      return new UpdateTargetResponse();
    }
    public static UpdateTargetResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public int FigureId = 0;
    public int TargetFigureId = 0;


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly UpdateTargetResponse defaultInstance = new UpdateTargetResponse ();

    /// <summary>
    /// True when TargetFigureId is 0. That is also the value after parsing a message that lacks
    /// field 2, because 0 is never written.
    /// </summary>
    public bool IsNoTarget {
      get { return TargetFigureId == 0; }
    }
    public static UpdateTargetResponse ParseFrom(byte[] data) {
      UpdateTargetResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static UpdateTargetResponse ParseFrom(global::System.IO.Stream input) {
      UpdateTargetResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static UpdateTargetResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      UpdateTargetResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tags 8 and 16 are fields 1 and 2 as varints. Later occurrences overwrite earlier ones, and
      // unknown tags are skipped.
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
        case 16: {
          input.ReadInt32 (ref this.TargetFigureId);
          break;
        }
        }
      }
    }
    /// <summary>
    /// Clearing a target means sending 0, which writes no field 2 at all.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.FigureId != 0) {
        output.WriteInt32 (1, this.FigureId);
      }
      if (this.TargetFigureId != 0) {
        output.WriteInt32 (2, this.TargetFigureId);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, FigureId = 5 with no target costs 2 bytes, because the zero target adds
    /// nothing.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.FigureId != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (1, this.FigureId);
      }
      if (this.TargetFigureId != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (2, this.TargetFigureId);
      }
      return size;
    }
  }
}
