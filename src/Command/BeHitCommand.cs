/*
 * Carries a hit event as a protocol buffer message: the ids of the figures that were hit, a skill
 * context id, three position or direction vectors, a hit-parts string and a flag. Each ParseFrom
 * overload creates an instance and passes the input to MergeFrom, which reads the stream tag by
 * tag into the fields. WriteTo and CalcSerializedSize check the same conditions and use the same
 * field numbers, so the size they report matches what is written. The vectors are nested messages
 * and are written whenever their references are non-null, even if they still hold their initial
 * values.
 */
namespace Command {

  public sealed class BeHitCommand : Google.ProtocolBuffers.Message {
    /// <summary>
    /// Every ParseFrom goes through here, so parsed messages have had Finish run on them;
    /// CreateEmpty does not run it.
    /// </summary>
    public static BeHitCommand CreateInstance () {
      BeHitCommand result = new BeHitCommand ();
      result.Finish ();
      return result;
    }
    public static BeHitCommand CreateEmpty() {
      return new BeHitCommand();
    }
    /// <summary>
    /// A single instance created when the type loads. Its public fields can be changed, and any
    /// change is seen by every caller of this property.
    /// </summary>
    public static BeHitCommand DefaultInstance {
      get { return defaultInstance; }
    }

    public System.Collections.Generic.List<int> HitFigureIds = new System.Collections.Generic.List<int>();
    public int SkillContextId = 0;
    public Game.QuabetroVector3 SkillForward = new Game.QuabetroVector3();
    public Game.QuabetroVector3 SkillPosition = new Game.QuabetroVector3();
    public string HitParts = "";
    public Game.QuabetroVector3 HurtPosition = new Game.QuabetroVector3();
    public Game.QuabetroVector3 HitPosition = new Game.QuabetroVector3();
    public bool ViaShortEvent = false;


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly BeHitCommand defaultInstance = new BeHitCommand ();

    public static BeHitCommand ParseFrom(byte[] data) {
      BeHitCommand result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static BeHitCommand ParseFrom(global::System.IO.Stream input) {
      BeHitCommand result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static BeHitCommand ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      BeHitCommand result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // ReadTag returns false at the end of the input, which ends the loop. Each tag holds the
      // field number shifted left by three, combined with the wire type, so 16 is field 2 as a
      // varint and 26 is field 3 as a length-delimited value.
      while (input.ReadTag (ref tag)) {
      switch (tag) {
        case 0:
          // A tag of zero is never valid in the protocol buffer format, so the merge stops with an
          // exception.
          throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag ();
        default: {
          // An end-group tag ends this message when it sits inside an enclosing group. Any other
          // unrecognized tag is skipped, so unknown fields do not stop the parse.
          if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag (tag)) {
            return;
          }
          input.SkipField();
          break;
        }
        // Tag 8 is field 1 as a single varint, and tag 10 is the same field in packed form. Both
        // are read into the existing list, which is recreated first if it has been set to null.
        case 8:
        case 10: {
          if (this.HitFigureIds == null) {
            this.HitFigureIds = new System.Collections.Generic.List<int>();
          }
          input.ReadInt32Array (tag, this.HitFigureIds);
          break;
        }
        case 16: {
          input.ReadInt32 (ref this.SkillContextId);
          break;
        }
        case 26: {
          // Reads into the vector instance the field already holds instead of replacing it.
          input.ReadMessage (this.SkillForward);
          break;
        }
        case 34: {
          input.ReadMessage (this.SkillPosition);
          break;
        }
        case 42: {
          input.ReadString (ref this.HitParts);
          break;
        }
        case 50: {
          input.ReadMessage (this.HurtPosition);
          break;
        }
        case 58: {
          input.ReadMessage (this.HitPosition);
          break;
        }
        case 64: {
          input.ReadBool (ref this.ViaShortEvent);
          break;
        }
        }
      }
    }
    /// <summary>
    /// Fields that equal their defaults (zero, empty string or false) are left out, so a reader
    /// keeps its own initial values for them.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.HitFigureIds != null) {
        output.WriteInt32Array (1, this.HitFigureIds);
      }
      if (this.SkillContextId != 0) {
        output.WriteInt32 (2, this.SkillContextId);
      }
      if (this.SkillForward != null) {
        output.WriteMessage (3, this.SkillForward);
      }
      if (this.SkillPosition != null) {
        output.WriteMessage (4, this.SkillPosition);
      }
      if (this.HitParts != "") {
        output.WriteString (5, this.HitParts);
      }
      if (this.HurtPosition != null) {
        output.WriteMessage (6, this.HurtPosition);
      }
      if (this.HitPosition != null) {
        output.WriteMessage (7, this.HitPosition);
      }
      if (this.ViaShortEvent != false) {
        output.WriteBool (8, this.ViaShortEvent);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// Recomputed on every read of SerializedSize. For example, SkillContextId = 5 costs 2 bytes:
    /// the tag 0x10 and a one-byte varint.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.HitFigureIds != null) {
        // Each id is counted with its own tag byte, so ids 3 and 300 add 2 and 3 bytes.
        foreach (int element in this.HitFigureIds) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (1, element);
        }
      }
      if (this.SkillContextId != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (2, this.SkillContextId);
      }
      if (this.SkillForward != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (3, this.SkillForward);
      }
      if (this.SkillPosition != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (4, this.SkillPosition);
      }
      if (this.HitParts != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (5, this.HitParts);
      }
      if (this.HurtPosition != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (6, this.HurtPosition);
      }
      if (this.HitPosition != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (7, this.HitPosition);
      }
      if (this.ViaShortEvent != false) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize (8, this.ViaShortEvent);
      }
      return size;
    }
  }
}
