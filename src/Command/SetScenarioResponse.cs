/*
 * Carries a scenario request naming a figure parameter id, a scenario label and a position, as
 * protocol buffer fields 1 to 3. ParseFrom builds an instance and MergeFrom fills it tag by tag.
 * WriteTo and CalcSerializedSize apply the same conditions, skipping empty strings but writing the
 * position whenever it is non-null.
 */
namespace Command {

  public sealed class SetScenarioResponse : Google.ProtocolBuffers.Message {
    public static SetScenarioResponse CreateInstance () {
      SetScenarioResponse result = new SetScenarioResponse ();
      result.Finish ();
      return result;
    }
    public static SetScenarioResponse CreateEmpty() {
      return new SetScenarioResponse();
    }
    public static SetScenarioResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public string FigureParamId = "";
    public string ScenarioLabel = "";
    public Game.QuabetroVector3 Position = new Game.QuabetroVector3();


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly SetScenarioResponse defaultInstance = new SetScenarioResponse ();

    public static SetScenarioResponse ParseFrom(byte[] data) {
      SetScenarioResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static SetScenarioResponse ParseFrom(global::System.IO.Stream input) {
      SetScenarioResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static SetScenarioResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      SetScenarioResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tags 10 and 18 are fields 1 and 2 as length-delimited strings, and tag 26 is the nested
      // position message. Unknown tags are skipped.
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
          input.ReadString (ref this.FigureParamId);
          break;
        }
        case 18: {
          input.ReadString (ref this.ScenarioLabel);
          break;
        }
        case 26: {
          // Reads into the vector the field already holds, so the existing object is filled rather
          // than replaced.
          input.ReadMessage (this.Position);
          break;
        }
        }
      }
    }
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.FigureParamId != "") {
        output.WriteString (1, this.FigureParamId);
      }
      if (this.ScenarioLabel != "") {
        output.WriteString (2, this.ScenarioLabel);
      }
      // Written whenever the reference is non-null, so even a default message carries a position
      // entry.
      if (this.Position != null) {
        output.WriteMessage (3, this.Position);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, ScenarioLabel = "go" adds 4 bytes: a tag byte, a length byte and two data
    /// bytes.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.FigureParamId != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (1, this.FigureParamId);
      }
      if (this.ScenarioLabel != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (2, this.ScenarioLabel);
      }
      if (this.Position != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (3, this.Position);
      }
      return size;
    }
  }
}
