/*
 * Five flat records of figure settings (hitback, search ranges, body parts, interactions and
 * figure-to-interaction links), each read from and written to protocol buffer wire format. Every
 * class follows the same path: a ParseFrom overload creates an instance and passes the input to
 * MergeFrom, which dispatches on each raw tag. WriteTo emits only the fields that differ from
 * their defaults, and CalcSerializedSize must add up exactly those same fields under the same
 * conditions. None of the classes refers to another.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {

  #region Messages

  public sealed partial class FigureHitbackInfo : pb::Message {
    public override void Init() {
    }
    public override void Finish() {
    }
    private static readonly FigureHitbackInfo defaultInstance = new FigureHitbackInfo();
    /// <summary>
    /// Runs Finish before returning, while CreateEmpty skips it; Finish is empty here, so both give
    /// the same field defaults.
    /// </summary>
    public static FigureHitbackInfo CreateInstance() {
      var message = new FigureHitbackInfo();
      message.Finish();
      return message;
    }
    public static FigureHitbackInfo CreateEmpty() => new FigureHitbackInfo();
    public static FigureHitbackInfo DefaultInstance {
      get { return defaultInstance; }
    }

    public string Id = "";
    /// <summary>
    /// NoneHitbackLevel serves as the unset value: while the field holds it, WriteTo and the size
    /// calculation leave it out.
    /// </summary>
    public global::Game.HitbackLevel HitbackLevel = global::Game.HitbackLevel.NoneHitbackLevel;
    public bool ActionCancel = false;
    public bool LookAtTarget = false;
    public bool MoveInvincible = false;
    public bool UnmoveInvincible = false;
    public bool ActiveEvenWhenDeath = false;
    public bool InterruptHitbackWhenDeath = false;
    public bool UseNavMeshSupport = false;
    public float MoveHorizontalDist = 0F;
    public int MoveHorizontalFrame = 0;
    public global::Game.Ease MoveHorizontalEase = global::Game.Ease.NoneEase;
    public float MoveVerticalDist = 0F;
    public int MoveVerticalFrame = 0;
    /// <summary>
    /// AnimationFrame and Animation are separate lists; nothing in this class pairs their entries
    /// or checks that their lengths match.
    /// </summary>
    public scg::List<int> AnimationFrame = new scg::List<int>();
    public scg::List<string> Animation = new scg::List<string>();
    public string AfterHitbackReactionKey = "";
    public float BendAngle = 0F;
    public float TiltWaitMoveSeconds = 0F;
    public float TiltWaitReturnSeconds = 0F;
    public float TiltWaitStandBySeconds = 0F;
    /// <summary>
    /// Each overload starts from CreateInstance and merges into it, so a parsed message begins at
    /// field defaults and holds only what the input sets.
    /// </summary>
    public static FigureHitbackInfo ParseFrom(byte[] data) {
      FigureHitbackInfo message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }

    public static FigureHitbackInfo ParseFrom(global::System.IO.Stream input) {
      FigureHitbackInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static FigureHitbackInfo ParseFrom(pb::CodedInputStream input) {
      FigureHitbackInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    /// <summary>
    /// Reads tags until ReadTag reports no more input or an end-group tag closes an enclosing
    /// group. Each tag is (field number &lt;&lt; 3) | wire type: wire type 0 is a varint, 2 is
    /// length-delimited and 5 is a fixed 4-byte value. A known field number arriving with another
    /// wire type falls to default and is skipped. A later occurrence of a scalar overwrites the
    /// earlier one.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          // A tag of 0 is never valid in the wire format, so parsing stops with an exception.
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          // C# matches case labels regardless of their order, so this block handles only tags that
          // no other case lists. Unknown fields are skipped rather than rejected.
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          // 16 is (2 << 3) | 0: field 2 read as a varint enum.
          case 16: {
            input.ReadEnum(ref HitbackLevel);
            break;
          }
          case 24: {
            input.ReadBool(ref ActionCancel);
            break;
          }
          case 32: {
            input.ReadBool(ref LookAtTarget);
            break;
          }
          case 40: {
            input.ReadBool(ref MoveInvincible);
            break;
          }
          case 48: {
            input.ReadBool(ref UnmoveInvincible);
            break;
          }
          case 56: {
            input.ReadBool(ref ActiveEvenWhenDeath);
            break;
          }
          case 64: {
            input.ReadBool(ref InterruptHitbackWhenDeath);
            break;
          }
          case 72: {
            input.ReadBool(ref UseNavMeshSupport);
            break;
          }
          // 85 is (10 << 3) | 5: field 10 stored as a fixed 4-byte float.
          case 85: {
            input.ReadFloat(ref MoveHorizontalDist);
            break;
          }
          case 88: {
            input.ReadInt32(ref MoveHorizontalFrame);
            break;
          }
          case 96: {
            input.ReadEnum(ref MoveHorizontalEase);
            break;
          }
          case 109: {
            input.ReadFloat(ref MoveVerticalDist);
            break;
          }
          case 112: {
            input.ReadInt32(ref MoveVerticalFrame);
            break;
          }
          // Field 15 accepts both encodings: 120 is (15 << 3) | 0, one varint per element, and 122
          // is (15 << 3) | 2, a packed length-delimited run. The tag is passed along so
          // ReadInt32Array can tell which form to read.
          case 120:
          case 122: {
            if (AnimationFrame == null) AnimationFrame = new scg::List<int>();
            input.ReadInt32Array(tag, AnimationFrame);
            break;
          }
          // From field 16 on, tags reach 128 or more and take two varint bytes; 130 is (16 << 3) |
          // 2.
          case 130: {
            if (Animation == null) Animation = new scg::List<string>();
            input.ReadStringArray(tag, Animation);
            break;
          }
          case 138: {
            input.ReadString(ref AfterHitbackReactionKey);
            break;
          }
          case 149: {
            input.ReadFloat(ref BendAngle);
            break;
          }
          case 157: {
            input.ReadFloat(ref TiltWaitMoveSeconds);
            break;
          }
          case 165: {
            input.ReadFloat(ref TiltWaitReturnSeconds);
            break;
          }
          case 173: {
            input.ReadFloat(ref TiltWaitStandBySeconds);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Fields at their default (empty string, false, zero, or the None enum value) are not written,
    /// so a reader gets the default back by absence. A float of -0F compares equal to 0F and is
    /// dropped, while NaN compares unequal and is written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (HitbackLevel != global::Game.HitbackLevel.NoneHitbackLevel) {
        output.WriteEnum(2, (int) HitbackLevel, HitbackLevel);
      }
      if (ActionCancel != false) {
        output.WriteBool(3, ActionCancel);
      }
      if (LookAtTarget != false) {
        output.WriteBool(4, LookAtTarget);
      }
      if (MoveInvincible != false) {
        output.WriteBool(5, MoveInvincible);
      }
      if (UnmoveInvincible != false) {
        output.WriteBool(6, UnmoveInvincible);
      }
      if (ActiveEvenWhenDeath != false) {
        output.WriteBool(7, ActiveEvenWhenDeath);
      }
      if (InterruptHitbackWhenDeath != false) {
        output.WriteBool(8, InterruptHitbackWhenDeath);
      }
      if (UseNavMeshSupport != false) {
        output.WriteBool(9, UseNavMeshSupport);
      }
      if (MoveHorizontalDist != 0F) {
        output.WriteFloat(10, MoveHorizontalDist);
      }
      if (MoveHorizontalFrame != 0) {
        output.WriteInt32(11, MoveHorizontalFrame);
      }
      if (MoveHorizontalEase != global::Game.Ease.NoneEase) {
        output.WriteEnum(12, (int) MoveHorizontalEase, MoveHorizontalEase);
      }
      if (MoveVerticalDist != 0F) {
        output.WriteFloat(13, MoveVerticalDist);
      }
      if (MoveVerticalFrame != 0) {
        output.WriteInt32(14, MoveVerticalFrame);
      }
      if (AnimationFrame != null) {
        output.WriteInt32Array(15, AnimationFrame);
      }
      if (Animation != null) {
        output.WriteStringArray(16, Animation);
      }
      if (AfterHitbackReactionKey != "") {
        output.WriteString(17, AfterHitbackReactionKey);
      }
      if (BendAngle != 0F) {
        output.WriteFloat(18, BendAngle);
      }
      if (TiltWaitMoveSeconds != 0F) {
        output.WriteFloat(19, TiltWaitMoveSeconds);
      }
      if (TiltWaitReturnSeconds != 0F) {
        output.WriteFloat(20, TiltWaitReturnSeconds);
      }
      if (TiltWaitStandBySeconds != 0F) {
        output.WriteFloat(21, TiltWaitStandBySeconds);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must count exactly what WriteTo writes. For example, Id "abc" costs 1 tag byte + 1 length
    /// byte + 3 = 5, and ActionCancel true costs 1 + 1 = 2. A negative Int32 such as
    /// MoveHorizontalFrame -1 is sign-extended to a 10-byte varint, so it costs 11.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (HitbackLevel != global::Game.HitbackLevel.NoneHitbackLevel) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) HitbackLevel);
      }
      if (ActionCancel != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(3, ActionCancel);
      }
      if (LookAtTarget != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(4, LookAtTarget);
      }
      if (MoveInvincible != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(5, MoveInvincible);
      }
      if (UnmoveInvincible != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(6, UnmoveInvincible);
      }
      if (ActiveEvenWhenDeath != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(7, ActiveEvenWhenDeath);
      }
      if (InterruptHitbackWhenDeath != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(8, InterruptHitbackWhenDeath);
      }
      if (UseNavMeshSupport != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(9, UseNavMeshSupport);
      }
      if (MoveHorizontalDist != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(10, MoveHorizontalDist);
      }
      if (MoveHorizontalFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(11, MoveHorizontalFrame);
      }
      if (MoveHorizontalEase != global::Game.Ease.NoneEase) {
        size += pb::CodedOutputStream.ComputeEnumSize(12, (int) MoveHorizontalEase);
      }
      if (MoveVerticalDist != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(13, MoveVerticalDist);
      }
      if (MoveVerticalFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(14, MoveVerticalFrame);
      }
      // Adds a tag and a varint for each element. For example, frames [1, 200] give (1 + 1) + (1 +
      // 2) = 5 bytes.
      if (AnimationFrame != null) {
        foreach (int element in AnimationFrame) {
          size += pb::CodedOutputStream.ComputeInt32Size(15, element);
        }
      }
      if (Animation != null) {
        foreach (string element in Animation) {
          size += pb::CodedOutputStream.ComputeStringSize(16, element);
        }
      }
      // Field 17's tag is 138, which needs 2 bytes, so a 3-character key costs 2 + 1 + 3 = 6.
      if (AfterHitbackReactionKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(17, AfterHitbackReactionKey);
      }
      if (BendAngle != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(18, BendAngle);
      }
      if (TiltWaitMoveSeconds != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(19, TiltWaitMoveSeconds);
      }
      if (TiltWaitReturnSeconds != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(20, TiltWaitReturnSeconds);
      }
      if (TiltWaitStandBySeconds != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(21, TiltWaitStandBySeconds);
      }
      return size;
    }
  }

  public sealed partial class FigureSearchInfo : pb::Message {
    public override void Init() {
    }
    public override void Finish() {
    }
    private static readonly FigureSearchInfo defaultInstance = new FigureSearchInfo();
    public static FigureSearchInfo CreateInstance() {
      var message = new FigureSearchInfo();
      message.Finish();
      return message;
    }
    public static FigureSearchInfo CreateEmpty() => new FigureSearchInfo();
    public static FigureSearchInfo DefaultInstance {
      get { return defaultInstance; }
    }

    public string Id = "";
    /// <summary>
    /// Each of the six float fields uses wire type 5, so every non-zero one costs exactly 5 bytes:
    /// one tag byte plus four value bytes.
    /// </summary>
    public float NormalSearchRange = 0F;
    public float NormalSearchAngle = 0F;
    public float InfightSearchRange = 0F;
    public float InfightSearchAngle = 0F;
    public float AlertRangeWhenInfight = 0F;
    public float AlertReceiveRange = 0F;
    public bool DisableLineOfSightUntillFirstInfight = false;
    public static FigureSearchInfo ParseFrom(byte[] data) {
      FigureSearchInfo message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }

    public static FigureSearchInfo ParseFrom(global::System.IO.Stream input) {
      FigureSearchInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static FigureSearchInfo ParseFrom(pb::CodedInputStream input) {
      FigureSearchInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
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
            input.ReadString(ref Id);
            break;
          }
          // 21 is (2 << 3) | 5; the float tags for fields 2 to 7 step by 8: 21, 29, 37, 45, 53,
          // 61.
          case 21: {
            input.ReadFloat(ref NormalSearchRange);
            break;
          }
          case 29: {
            input.ReadFloat(ref NormalSearchAngle);
            break;
          }
          case 37: {
            input.ReadFloat(ref InfightSearchRange);
            break;
          }
          case 45: {
            input.ReadFloat(ref InfightSearchAngle);
            break;
          }
          case 53: {
            input.ReadFloat(ref AlertRangeWhenInfight);
            break;
          }
          case 61: {
            input.ReadFloat(ref AlertReceiveRange);
            break;
          }
          // 64 is (8 << 3) | 0: the bool arrives as a varint, and a non-zero value reads as true.
          case 64: {
            input.ReadBool(ref DisableLineOfSightUntillFirstInfight);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (NormalSearchRange != 0F) {
        output.WriteFloat(2, NormalSearchRange);
      }
      if (NormalSearchAngle != 0F) {
        output.WriteFloat(3, NormalSearchAngle);
      }
      if (InfightSearchRange != 0F) {
        output.WriteFloat(4, InfightSearchRange);
      }
      if (InfightSearchAngle != 0F) {
        output.WriteFloat(5, InfightSearchAngle);
      }
      if (AlertRangeWhenInfight != 0F) {
        output.WriteFloat(6, AlertRangeWhenInfight);
      }
      if (AlertReceiveRange != 0F) {
        output.WriteFloat(7, AlertReceiveRange);
      }
      // Only true is written; false is the default and is left out.
      if (DisableLineOfSightUntillFirstInfight != false) {
        output.WriteBool(8, DisableLineOfSightUntillFirstInfight);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// For example, all six floats non-zero and the flag true give 6 × 5 + 2 = 32 bytes before Id
    /// is counted.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (NormalSearchRange != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(2, NormalSearchRange);
      }
      if (NormalSearchAngle != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, NormalSearchAngle);
      }
      if (InfightSearchRange != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, InfightSearchRange);
      }
      if (InfightSearchAngle != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(5, InfightSearchAngle);
      }
      if (AlertRangeWhenInfight != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(6, AlertRangeWhenInfight);
      }
      if (AlertReceiveRange != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(7, AlertReceiveRange);
      }
      if (DisableLineOfSightUntillFirstInfight != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(8, DisableLineOfSightUntillFirstInfight);
      }
      return size;
    }
  }

  public sealed partial class FigureBodyPartsInfo : pb::Message {
    public override void Init() {
    }
    public override void Finish() {
    }
    private static readonly FigureBodyPartsInfo defaultInstance = new FigureBodyPartsInfo();
    public static FigureBodyPartsInfo CreateInstance() {
      var message = new FigureBodyPartsInfo();
      message.Finish();
      return message;
    }
    public static FigureBodyPartsInfo CreateEmpty() => new FigureBodyPartsInfo();
    public static FigureBodyPartsInfo DefaultInstance {
      get { return defaultInstance; }
    }

    public string Id = "";
    public string PartsKey = "";
    /// <summary>
    /// DamageRate is the only float here; the other numbers are Int32 varints, so a negative value
    /// costs 10 bytes plus its tag.
    /// </summary>
    public float DamageRate = 0F;
    public int Health = 0;
    public int HealingPower = 0;
    public int HealingFrame = 0;
    public int HealingWaitFrame = 0;
    public int ActionWeight = 0;
    public string OnHitActionSkillId = "";
    public string OnBreakPartsActionSkillId = "";
    public static FigureBodyPartsInfo ParseFrom(byte[] data) {
      FigureBodyPartsInfo message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }

    public static FigureBodyPartsInfo ParseFrom(global::System.IO.Stream input) {
      FigureBodyPartsInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static FigureBodyPartsInfo ParseFrom(pb::CodedInputStream input) {
      FigureBodyPartsInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    /// <summary>
    /// Tag 29 is field 3 as a fixed float, tags 32 to 64 are fields 4 to 8 as varints, and 74 and
    /// 82 are fields 9 and 10 as length-delimited strings.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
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
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref PartsKey);
            break;
          }
          case 29: {
            input.ReadFloat(ref DamageRate);
            break;
          }
          case 32: {
            input.ReadInt32(ref Health);
            break;
          }
          case 40: {
            input.ReadInt32(ref HealingPower);
            break;
          }
          case 48: {
            input.ReadInt32(ref HealingFrame);
            break;
          }
          case 56: {
            input.ReadInt32(ref HealingWaitFrame);
            break;
          }
          case 64: {
            input.ReadInt32(ref ActionWeight);
            break;
          }
          case 74: {
            input.ReadString(ref OnHitActionSkillId);
            break;
          }
          case 82: {
            input.ReadString(ref OnBreakPartsActionSkillId);
            break;
          }
        }
      }
    }

    /// <summary>
    /// A Health or healing value of 0 is not written, so after a round trip a zero cannot be told
    /// apart from a field that was never set.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (PartsKey != "") {
        output.WriteString(2, PartsKey);
      }
      if (DamageRate != 0F) {
        output.WriteFloat(3, DamageRate);
      }
      if (Health != 0) {
        output.WriteInt32(4, Health);
      }
      if (HealingPower != 0) {
        output.WriteInt32(5, HealingPower);
      }
      if (HealingFrame != 0) {
        output.WriteInt32(6, HealingFrame);
      }
      if (HealingWaitFrame != 0) {
        output.WriteInt32(7, HealingWaitFrame);
      }
      if (ActionWeight != 0) {
        output.WriteInt32(8, ActionWeight);
      }
      if (OnHitActionSkillId != "") {
        output.WriteString(9, OnHitActionSkillId);
      }
      if (OnBreakPartsActionSkillId != "") {
        output.WriteString(10, OnBreakPartsActionSkillId);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// For example, Health 100 costs 1 tag byte + 1 varint byte = 2, while Health 300 needs a
    /// 2-byte varint and costs 3.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (PartsKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, PartsKey);
      }
      if (DamageRate != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, DamageRate);
      }
      if (Health != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, Health);
      }
      if (HealingPower != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, HealingPower);
      }
      if (HealingFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(6, HealingFrame);
      }
      if (HealingWaitFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(7, HealingWaitFrame);
      }
      if (ActionWeight != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(8, ActionWeight);
      }
      if (OnHitActionSkillId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, OnHitActionSkillId);
      }
      if (OnBreakPartsActionSkillId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(10, OnBreakPartsActionSkillId);
      }
      return size;
    }
  }

  public sealed partial class InteractionInfo : pb::Message {
    public override void Init() {
    }
    public override void Finish() {
    }
    private static readonly InteractionInfo defaultInstance = new InteractionInfo();
    public static InteractionInfo CreateInstance() {
      var message = new InteractionInfo();
      message.Finish();
      return message;
    }
    public static InteractionInfo CreateEmpty() => new InteractionInfo();
    public static InteractionInfo DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// Field 1 of this record is Key, not Id.
    /// </summary>
    public string Key = "";
    public string ScopePatternId = "";
    public float LimitDistance = 0F;
    public string ActionSkillId = "";
    public string DisplayName = "";
    public static InteractionInfo ParseFrom(byte[] data) {
      InteractionInfo message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }

    public static InteractionInfo ParseFrom(global::System.IO.Stream input) {
      InteractionInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static InteractionInfo ParseFrom(pb::CodedInputStream input) {
      InteractionInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    /// <summary>
    /// String tags 10, 18, 34 and 42 are fields 1, 2, 4 and 5; tag 29 is field 3, the float
    /// LimitDistance.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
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
            input.ReadString(ref Key);
            break;
          }
          case 18: {
            input.ReadString(ref ScopePatternId);
            break;
          }
          case 29: {
            input.ReadFloat(ref LimitDistance);
            break;
          }
          case 34: {
            input.ReadString(ref ActionSkillId);
            break;
          }
          case 42: {
            input.ReadString(ref DisplayName);
            break;
          }
        }
      }
    }

    /// <summary>
    /// An empty Key or DisplayName is not written, so an empty string and an absent field read back
    /// the same.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Key != "") {
        output.WriteString(1, Key);
      }
      if (ScopePatternId != "") {
        output.WriteString(2, ScopePatternId);
      }
      if (LimitDistance != 0F) {
        output.WriteFloat(3, LimitDistance);
      }
      if (ActionSkillId != "") {
        output.WriteString(4, ActionSkillId);
      }
      if (DisplayName != "") {
        output.WriteString(5, DisplayName);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// For example, Key "door" gives 1 + 1 + 4 = 6 bytes and LimitDistance 2.5F gives 5, so a
    /// record holding only these two is 11 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Key != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Key);
      }
      if (ScopePatternId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, ScopePatternId);
      }
      if (LimitDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, LimitDistance);
      }
      if (ActionSkillId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, ActionSkillId);
      }
      if (DisplayName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, DisplayName);
      }
      return size;
    }
  }

  public sealed partial class FigureInteractionInfo : pb::Message {
    public override void Init() {
    }
    public override void Finish() {
    }
    private static readonly FigureInteractionInfo defaultInstance = new FigureInteractionInfo();
    public static FigureInteractionInfo CreateInstance() {
      var message = new FigureInteractionInfo();
      message.Finish();
      return message;
    }
    public static FigureInteractionInfo CreateEmpty() => new FigureInteractionInfo();
    public static FigureInteractionInfo DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// ScopePatternId and InteractionKey are plain strings; nothing in this class resolves them
    /// against InteractionInfo records.
    /// </summary>
    public string Id = "";
    public string ScopePatternId = "";
    public string InteractionKey = "";
    public static FigureInteractionInfo ParseFrom(byte[] data) {
      FigureInteractionInfo message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }

    public static FigureInteractionInfo ParseFrom(global::System.IO.Stream input) {
      FigureInteractionInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static FigureInteractionInfo ParseFrom(pb::CodedInputStream input) {
      FigureInteractionInfo message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    /// <summary>
    /// Tags 10, 18 and 26 are fields 1 to 3, all length-delimited; if a field repeats in the input,
    /// its last value is kept.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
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
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref ScopePatternId);
            break;
          }
          case 26: {
            input.ReadString(ref InteractionKey);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (ScopePatternId != "") {
        output.WriteString(2, ScopePatternId);
      }
      if (InteractionKey != "") {
        output.WriteString(3, InteractionKey);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Each non-empty string adds a tag byte, a length varint and its UTF-8 bytes. A 200-byte
    /// string needs a 2-byte length, giving 1 + 2 + 200 = 203.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (ScopePatternId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, ScopePatternId);
      }
      if (InteractionKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, InteractionKey);
      }
      return size;
    }
  }
  #endregion

}
