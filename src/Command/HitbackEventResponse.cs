/*
 * Carries hitback data as a protobuf message with five fields: a string id, a level enum, a list
 * of per-frame vectors, a forward vector and a direction enum. It also offers three read-only
 * helpers. MergeFrom and WriteTo move the five fields to and from the wire, and CalcSerializedSize
 * follows WriteTo's rules. HitbackInfo looks up the id and level each time it is read, and
 * IsValidMoveFrame uses that result. HasHitback checks only the id, so it never triggers the
 * lookup.
 */
using scm = global::System.ComponentModel;
using scg = global::System.Collections.Generic;
using pb = global::Google.ProtocolBuffers;
namespace Command {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class HitbackEventResponse : pb::Message {
    public string HitbackInfoId = "";
    public global::Game.HitbackLevel HitbackLevel = global::Game.HitbackLevel.NoneHitbackLevel;
    /// <summary>
    /// The list starts empty, so WriteTo and the size loop find it non-null unless a caller
    /// replaces it with null.
    /// </summary>
    public scg::List<global::Game.QuabetroVector3> HitbackDisplacementPerFrame = new scg::List<global::Game.QuabetroVector3>();
    /// <summary>
    /// This object starts non-null, so WriteTo always emits field 4 unless a caller sets it to
    /// null.
    /// </summary>
    public global::Game.QuabetroVector3 SkillForward = new global::Game.QuabetroVector3();
    public global::Game.Directions Dir = global::Game.Directions.Center;

    public HitbackEventResponse()  {

    }
    public static HitbackEventResponse CreateInstance()
    {
      HitbackEventResponse result = new HitbackEventResponse();
      result.Finish();
      return result;
    }
    public static HitbackEventResponse CreateEmpty()
    {
      return new HitbackEventResponse();
    }
    private static readonly HitbackEventResponse defaultInstance = new HitbackEventResponse();
    public static HitbackEventResponse DefaultInstance
    {
      get
      {
        return defaultInstance;
      }
    }
    public override void Init()
    {
    }
    public override void Finish()
    {
    }

    public static HitbackEventResponse ParseFrom(byte[] data)
    {
      HitbackEventResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static HitbackEventResponse ParseFrom(global::System.IO.Stream input)
    {
      HitbackEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static HitbackEventResponse ParseFrom(pb::CodedInputStream input)
    {
      HitbackEventResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tags 10, 16, 26, 34 and 40 are fields 1 to 5. Tags 26 and 34 are length-delimited nested
    /// messages, and tags 16 and 40 are varint enums.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input)
    {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref HitbackInfoId);
            break;
          }
          case 16: {
            input.ReadEnum(ref HitbackLevel);
            break;
          }
          case 26: {
            // The list is recreated if a caller set it to null, so the reader always gets a list
            // to fill.
            if (HitbackDisplacementPerFrame == null) HitbackDisplacementPerFrame = new scg::List<global::Game.QuabetroVector3>();
            input.ReadMessageArray(tag, HitbackDisplacementPerFrame, global::Game.QuabetroVector3.CreateInstance);
            break;
          }
          case 34: {
            // The existing SkillForward object is passed in, so no new vector is created here.
            input.ReadMessage(SkillForward);
            break;
          }
          case 40: {
            input.ReadEnum(ref Dir);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (HitbackInfoId != "") {
        output.WriteString(1, HitbackInfoId);
      }
      // Enums at their first-listed defaults, NoneHitbackLevel and Center, are not written, so
      // they read back as those defaults.
      if (HitbackLevel != global::Game.HitbackLevel.NoneHitbackLevel) {
        output.WriteEnum(2, (int) HitbackLevel, HitbackLevel);
      }
      if (HitbackDisplacementPerFrame != null) {
        output.WriteMessageArray(3, HitbackDisplacementPerFrame);
      }
      if (SkillForward != null) {
        output.WriteMessage(4, SkillForward);
      }
      if (Dir != global::Game.Directions.Center) {
        output.WriteEnum(5, (int) Dir, Dir);
      }
    }

    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    private int CalcSerializedSize()
    {
      int size = 0;
      if (HitbackInfoId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, HitbackInfoId);
      }
      if (HitbackLevel != global::Game.HitbackLevel.NoneHitbackLevel) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) HitbackLevel);
      }
      if (HitbackDisplacementPerFrame != null) {
        // Each list element is sized as its own field-3 entry, with its own tag and length prefix.
        foreach (global::Game.QuabetroVector3 element in HitbackDisplacementPerFrame) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, element);
        }
      }
      if (SkillForward != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(4, SkillForward);
      }
      if (Dir != global::Game.Directions.Center) {
        size += pb::CodedOutputStream.ComputeEnumSize(5, (int) Dir);
      }
      return size;
    }
    /// <summary>
    /// The result is not cached. Every read calls the lookup again with the current id, the current
    /// level and a flag of true.
    /// </summary>
    public global::Master.FigureHitbackInfo HitbackInfo {
      get {
        return Game.G.FindFigureHitbackInfoByIdAndHitbackLevel(HitbackInfoId, HitbackLevel, true);
      }
    }
    public bool IsValidMoveFrame {
      get {
        // This reads HitbackInfo, so it runs the lookup each time. It is true only when
        // MoveHorizontalFrame is above zero; a value of 0 or any negative value gives false.
        return HitbackInfo.MoveHorizontalFrame > 0;
      }
    }

    public bool HasHitback {
      get {
        // This checks only the id field. It is true when the id is neither null nor empty, and it
        // does not run the lookup that HitbackInfo does.
        return !string.IsNullOrEmpty(HitbackInfoId);
      }
    }
}

}
