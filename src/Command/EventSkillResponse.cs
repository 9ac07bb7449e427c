/*
 * Carries an event skill update made of a string key, an integer count and a destroy flag, as
 * protocol buffer fields 1 to 3. ParseFrom creates an instance and MergeFrom fills it from the
 * tagged stream. WriteTo and CalcSerializedSize leave out the same default values, so the size
 * matches the written bytes.
 */
namespace Command {

  public sealed class EventSkillResponse : Google.ProtocolBuffers.Message {
    public static EventSkillResponse CreateInstance () {
      EventSkillResponse result = new EventSkillResponse ();
      result.Finish ();
      return result;
    }
    public static EventSkillResponse CreateEmpty() {
      return new EventSkillResponse();
    }
    public static EventSkillResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public string Key = "";
    public int Count = 0;
    public bool Destroy = false;


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly EventSkillResponse defaultInstance = new EventSkillResponse ();

    public static EventSkillResponse ParseFrom(byte[] data) {
      EventSkillResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static EventSkillResponse ParseFrom(global::System.IO.Stream input) {
      EventSkillResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static EventSkillResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      EventSkillResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tag 10 is field 1 as a length-delimited string, tag 16 is field 2 as a varint and tag 24
      // is field 3 as a varint boolean. Unknown tags are skipped.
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
          input.ReadString (ref this.Key);
          break;
        }
        case 16: {
          input.ReadInt32 (ref this.Count);
          break;
        }
        case 24: {
          input.ReadBool (ref this.Destroy);
          break;
        }
        }
      }
    }
    /// <summary>
    /// A Count of 0, an empty Key and a false Destroy are all left out. A parsed copy therefore
    /// shows the same defaults as the sender.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.Key != "") {
        output.WriteString (1, this.Key);
      }
      if (this.Count != 0) {
        output.WriteInt32 (2, this.Count);
      }
      if (this.Destroy != false) {
        output.WriteBool (3, this.Destroy);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, Key = "k", Count = 2 and Destroy = true give 3 + 2 + 2 = 7 bytes.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.Key != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (1, this.Key);
      }
      if (this.Count != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (2, this.Count);
      }
      if (this.Destroy != false) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize (3, this.Destroy);
      }
      return size;
    }
  }
}
