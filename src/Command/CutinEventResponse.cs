/*
 * Carries two strings, a cut-in id and an avatar key, as protocol buffer fields 1 and 2. ParseFrom
 * builds an instance through CreateInstance and fills it through MergeFrom. WriteTo and
 * CalcSerializedSize both skip empty strings, so their results stay consistent.
 */
namespace Command {

  public sealed class CutinEventResponse : Google.ProtocolBuffers.Message {
    public static CutinEventResponse CreateInstance () {
      CutinEventResponse result = new CutinEventResponse ();
      result.Finish ();
      return result;
    }
    public static CutinEventResponse CreateEmpty() {
      return new CutinEventResponse();
    }
    public static CutinEventResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public string CutinId = "";
    public string AvatarKey = "";


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly CutinEventResponse defaultInstance = new CutinEventResponse ();

    public static CutinEventResponse ParseFrom(byte[] data) {
      CutinEventResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static CutinEventResponse ParseFrom(global::System.IO.Stream input) {
      CutinEventResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static CutinEventResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      CutinEventResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tag 10 is field 1 and tag 18 is field 2, both length-delimited. Unknown tags are skipped,
      // and a zero tag throws.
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
        case 10: {
          input.ReadString (ref this.CutinId);
          break;
        }
        case 18: {
          input.ReadString (ref this.AvatarKey);
          break;
        }
        }
      }
    }
    /// <summary>
    /// An empty string is not written. A reader then keeps its initializer value of "", so empty
    /// and absent look the same after parsing.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.CutinId != "") {
        output.WriteString (1, this.CutinId);
      }
      if (this.AvatarKey != "") {
        output.WriteString (2, this.AvatarKey);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, CutinId = "abc" adds 1 tag byte, 1 length byte and 3 UTF-8 bytes, for 5 bytes
    /// in total. An empty AvatarKey adds nothing.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.CutinId != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (1, this.CutinId);
      }
      if (this.AvatarKey != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (2, this.AvatarKey);
      }
      return size;
    }
  }
}
