/*
 * Reports that a figure was hit by a skill, carrying the figure id, the skill context id and a
 * hit-parts string as protocol buffer fields 1 to 3. Two computed properties turn the ids into a
 * validity check and into a skill context lookup. Parsing, writing and size calculation follow the
 * same tag layout, and values equal to their defaults are left off the wire.
 */
namespace Command {

  public sealed class BeSkillHitResponse : Google.ProtocolBuffers.Message {
    public static BeSkillHitResponse CreateInstance () {
      BeSkillHitResponse result = new BeSkillHitResponse ();
      result.Finish ();
      return result;
    }
    public static BeSkillHitResponse CreateEmpty() {
      return new BeSkillHitResponse();
    }
    public static BeSkillHitResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public int FigureId = 0;
    public int SkillContextId = 0;
    public string HitParts = "";


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly BeSkillHitResponse defaultInstance = new BeSkillHitResponse ();

    /// <summary>
    /// Delegates the check to Game.UniqueId.IsValid. A message that was missing field 1 leaves
    /// FigureId at 0 and is judged by that value.
    /// </summary>
    public bool ValidFigureId {
      get { return Game.UniqueId.IsValid(FigureId); } 
    }
    /// <summary>
    /// Looks the context up through GameMaster.ReadField on every access. The result is not stored,
    /// so repeated reads repeat the lookup.
    /// </summary>
    public Game.IReadOnlySkillContext SkillContext {
      get { return Quabetro.Middleware.GameMaster.ReadField.GetSkillContext(SkillContextId); }
    }
    public static BeSkillHitResponse ParseFrom(byte[] data) {
      BeSkillHitResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static BeSkillHitResponse ParseFrom(global::System.IO.Stream input) {
      BeSkillHitResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static BeSkillHitResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      BeSkillHitResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tags 8 and 16 are fields 1 and 2 read as varints, and tag 26 is field 3 read as a
      // length-prefixed string. A repeated tag overwrites the earlier value.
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
          input.ReadInt32 (ref this.SkillContextId);
          break;
        }
        case 26: {
          input.ReadString (ref this.HitParts);
          break;
        }
        }
      }
    }
    /// <summary>
    /// A zero id or an empty HitParts is not written, so a message with all fields at their
    /// defaults serializes to zero bytes.
    /// </summary>
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.FigureId != 0) {
        output.WriteInt32 (1, this.FigureId);
      }
      if (this.SkillContextId != 0) {
        output.WriteInt32 (2, this.SkillContextId);
      }
      if (this.HitParts != "") {
        output.WriteString (3, this.HitParts);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// For example, FigureId = 1 and HitParts = "ab" give 2 + 4 = 6 bytes, since the string adds a
    /// tag byte, a length byte and two data bytes.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.FigureId != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (1, this.FigureId);
      }
      if (this.SkillContextId != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (2, this.SkillContextId);
      }
      if (this.HitParts != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize (3, this.HitParts);
      }
      return size;
    }
  }
}
