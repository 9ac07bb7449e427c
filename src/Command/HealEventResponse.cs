/*
 * Carries a single heal amount as protocol buffer field 1. ParseFrom builds the message and
 * MergeFrom reads the tags. WriteTo and CalcSerializedSize skip a zero amount.
 */
namespace Command {

  public sealed class HealEventResponse : Google.ProtocolBuffers.Message {
    public static HealEventResponse CreateInstance () {
      HealEventResponse result = new HealEventResponse ();
      result.Finish ();
      return result;
    }
    public static HealEventResponse CreateEmpty() {
      return new HealEventResponse();
    }
    public static HealEventResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public int Heal = 0;


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly HealEventResponse defaultInstance = new HealEventResponse ();

    public static HealEventResponse ParseFrom(byte[] data) {
      HealEventResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static HealEventResponse ParseFrom(global::System.IO.Stream input) {
      HealEventResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static HealEventResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      HealEventResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Only tag 8 is recognized, as field 1 read as a varint. A second occurrence overwrites the
      // first, and other tags are skipped.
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
          input.ReadInt32 (ref this.Heal);
          break;
        }
        }
      }
    }
    /// <summary>
    /// A Heal of 0 writes nothing, so the message serializes to zero bytes.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.Heal != 0) {
        output.WriteInt32 (1, this.Heal);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, Heal = 100 fits in a one-byte varint, giving 2 bytes; Heal = 200 needs two
    /// varint bytes, giving 3.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.Heal != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (1, this.Heal);
      }
      return size;
    }
  }
}
