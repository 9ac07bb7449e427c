/*
 * Holds an Id, a reaction key, an integer weight and a skill id in protocol buffer wire format.
 * ParseFrom merges input into a new instance, WriteTo skips fields at their initial values, and
 * CalcSerializedSize applies the same tests. ActionSkill resolves ActionSkillId through
 * G.FindActionSkillById each time it is read.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
using Game;
namespace Master {
  
  #region Messages
  public sealed class FigureReaction : pb::Message {
    public FigureReaction() { }
    public static FigureReaction CreateInstance()
    {
      var msg = new FigureReaction(); msg.Finish(); return msg;
    }
    private static readonly FigureReaction defaultInstance = new FigureReaction();
    public static FigureReaction CreateEmpty()
    {
      return new FigureReaction();
    }
    public static FigureReaction DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Being const, these strings are copied into any code that uses them at compile time, so
    /// changing one means that code must be rebuilt too.
    /// </summary>
    public const string KEY_BY_DEATH = "Death";
    public const string KEY_BY_REVIVE = "Revive";
    public const string KEY_BY_BORN = "Born";
    public const string KEY_BY_CHANCE = "Chance";
    public const string KEY_BY_RECEIVE_PARRY = "OnReceiveParry";
    public const string KEY_BY_GUARD_BREAK = "GuardBreak";
    public const string KEY_BY_TOUGHNESS_EMPTY = "ToughnessEmpty";
    public const string KEY_BY_COOLDOWN_BURNOUT = "BurnoutByCooldown";
    public const string KEY_BY_LEAVE_BATTLE = "LeaveBattle";
    public const string KEY_BY_CLASH_TO_WALL = "ClashToWall";
    public const string KEY_BY_LIGHT_LANDING = "LightLanding";
    public const string KEY_BY_MIDDLE_LANDING = "MiddleLanding";
    public const string KEY_BY_HEAVY_LANDING = "HeavyLanding";
    public string Id = "";
    
    public string ReactionKey = "";
    
    public int ActionWeight = 0;
    
    public string ActionSkillId = "";
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static FigureReaction ParseFrom(byte[] data) {
      FigureReaction msg = FigureReaction.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static FigureReaction ParseFrom(global::System.IO.Stream input) {
      FigureReaction msg = FigureReaction.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static FigureReaction ParseFrom(pb::CodedInputStream input) {
      FigureReaction msg = FigureReaction.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        // Tags 10, 18 and 34 are strings for fields 1, 2 and 4; tag 24 is field 3 (ActionWeight)
        // as a varint.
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
            input.ReadString(ref this.Id);
            break;
          }
          case 18: {
            input.ReadString(ref this.ReactionKey);
            break;
          }
          case 24: {
            input.ReadInt32(ref this.ActionWeight);
            break;
          }
          case 34: {
            input.ReadString(ref this.ActionSkillId);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (ReactionKey != "") {
        output.WriteString(2, ReactionKey);
      }
      // A weight of 0 is not written, so 0 and absent both read back as 0.
      if (ActionWeight != 0) {
        output.WriteInt32(3, ActionWeight);
      }
      if (ActionSkillId != "") {
        output.WriteString(4, ActionSkillId);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (ReactionKey != "") {
        // Example: a ReactionKey of "Death" costs 7 bytes: one tag byte, one length byte and five
        // data bytes.
        size += pb::CodedOutputStream.ComputeStringSize(2, ReactionKey);
      }
      if (ActionWeight != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, ActionWeight);
      }
      if (ActionSkillId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, ActionSkillId);
      }
      return size;
    }
    
    /// <summary>
    /// Evaluated on each access with no result kept; an empty ActionSkillId is passed through as it
    /// is.
    /// </summary>
    public ActionSkillTemplate ActionSkill => G.FindActionSkillById(ActionSkillId, true);
  }
  
  #endregion
}
