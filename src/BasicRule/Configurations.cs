/*
 * Defines the binary protocol-buffer messages that hold game rule settings: debuff, action,
 * effect, world and map configuration, plus two nested message types. Each message type pairs
 * public fields with its own reader, writer and size counter. Reading runs ParseFrom, then
 * CreateInstance, then MergeFrom, which loops over wire tags, sends each known tag to a typed read
 * into a field, and skips unknown tags. Writing runs WriteTo, which emits a scalar or string only
 * when it differs from zero, false or its initial text, and emits a list or nested message
 * whenever it is non-null. SerializedSize recomputes the byte count on every access, using the
 * same conditions as WriteTo.
 */
using System.Collections.Generic;
using System.IO;
using pb = global::Google.ProtocolBuffers;

namespace BasicRule {
/// <summary>
/// Holds one debuff setting. The three fields are protobuf fields 1 to 3, so the tag constants in
/// MergeFrom and the field numbers in WriteTo must change together.
/// </summary>
public sealed class DebuffSetting : pb::Message {
    /// <summary>
    /// One shared instance is returned by DefaultInstance. Its fields are public and mutable, so a
    /// change made through it is seen by every caller that uses it.
    /// </summary>
    private static readonly DebuffSetting defaultInstance = new DebuffSetting();

    /// <summary>
    /// Starts at SkillElement.All, but WriteTo tests the underlying enum value against 0, not
    /// against this initial value. Whether the initial state gets written therefore depends on that
    /// enum's numbering.
    /// </summary>
    public global::Game.SkillElement Elem = global::Game.SkillElement.All;
    public int ActiveFrame = 0;
    public float MaxStackValueIncMultiplier = 0F;

    public DebuffSetting() { }

    public static DebuffSetting DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Reads tags until ReadTag returns false at the end of input. Each tag is (field number
    /// &lt;&lt; 3) | wire type, so field 1 as a varint is 8, field 2 as a varint is 16, and field 3
    /// as a 32-bit fixed value is 3*8+5 = 29.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          // A zero tag cannot come from a valid encoding, so parsing stops with an exception
          // instead of looping on bad data.
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          case 8:
            // The enum arrives as a varint and is stored into Elem by reference. A value outside
            // the declared members is still stored, because C# enums accept any value of their
            // underlying type.
            input.ReadEnum<global::Game.SkillElement>(ref Elem);
            break;
          case 16:
            input.ReadInt32(ref ActiveFrame);
            break;
          // The float must arrive with wire type 5 (fixed 32-bit). The same field sent with
          // another wire type gets a different tag, falls to the default case and is skipped.
          case 29:
            input.ReadFloat(ref MaxStackValueIncMultiplier);
            break;
          // Unknown fields are skipped, so data written with extra fields still parses. An
          // end-group tag returns early, which ends this message when it was read as a group
          // inside an outer one.
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }

    /// <summary>
    /// Writes fields in ascending field number and leaves out any field at zero. A message with
    /// every field at zero serializes to zero bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Elem != 0) {
        output.WriteEnum(1, (int) Elem, Elem);
      }
      if (ActiveFrame != 0) {
        output.WriteInt32(2, ActiveFrame);
      }
      // The comparison uses float equality, so -0.0 counts as zero and is not written, while NaN
      // is not equal to zero and is written.
      if (MaxStackValueIncMultiplier != 0F) {
        output.WriteFloat(3, MaxStackValueIncMultiplier);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must stay in step with WriteTo, because each field counted here has to be written there
    /// under the same condition. Example: ActiveFrame = 300 adds 1 tag byte plus 2 varint bytes =
    /// 3, and a non-zero float adds 1 + 4 = 5.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Elem != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Elem);
      }
      if (ActiveFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, ActiveFrame);
      }
      if (MaxStackValueIncMultiplier != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, MaxStackValueIncMultiplier);
      }
      return size;
    }

    /// <summary>
    /// Builds a fresh instance and merges the whole stream into it. Fields missing from the input
    /// keep their initial values.
    /// </summary>
    public static BasicRule.DebuffSetting ParseFrom(pb::CodedInputStream input) {
      BasicRule.DebuffSetting message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    /// <summary>
    /// The byte-array and Stream overloads rely on base-class MergeFrom overloads, which are
    /// expected to feed the CodedInputStream version above.
    /// </summary>
    public static BasicRule.DebuffSetting ParseFrom(byte[] data) {
      BasicRule.DebuffSetting message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static BasicRule.DebuffSetting ParseFrom(Stream input) {
      BasicRule.DebuffSetting message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    /// <summary>
    /// Finish is empty here, so this currently yields the same state as CreateEmpty. ParseFrom and
    /// the nested-message readers use this factory, so any setup later added to Finish takes effect
    /// on parsed objects.
    /// </summary>
    public static BasicRule.DebuffSetting CreateInstance()
    {
        BasicRule.DebuffSetting instance = new BasicRule.DebuffSetting();
        instance.Finish();
        return instance;
    }

    /// <summary>
    /// Skips Finish. It gives a bare constructed object.
    /// </summary>
    public static BasicRule.DebuffSetting CreateEmpty()
    {
        return new BasicRule.DebuffSetting();
    }
  }
}


namespace BasicRule {
/// <summary>
/// Holds movement, hitstop and fall tuning values as protobuf fields 1 to 12. Two of the fields are
/// lists, and the rest are single floats.
/// </summary>
public sealed class ActionConfig : pb::Message {
    private static readonly ActionConfig defaultInstance = new ActionConfig();

    public float VelocityMultiplier = 0F;
    public float StepMoveMultiplier = 0F;
    public float ShadowScaleMaximumHeight = 0F;
    public float DashAvoidanceThreshold = 0F;
    /// <summary>
    /// HitstopDamageRateThreshold and HitstopFrame are separate lists, so nothing in this class
    /// keeps their lengths equal or pairs their entries by index.
    /// </summary>
    public List<float> HitstopDamageRateThreshold = new List<float>();
    public List<int> HitstopFrame = new List<int>();
    public float HitstopSpeed = 0F;
    public float AutoRotateCorrectionDistance = 0F;
    public float FallHeightForLow = 0F;
    public float FallHeightForMiddle = 0F;
    public float FallHeightForHigh = 0F;
    public float HealthDamagePerFallHeight = 0F;

    public ActionConfig() { }

    public static ActionConfig DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Float fields use wire type 5, so each tag is field*8+5. For example, field 1 gives 13 and
    /// field 12 gives 12*8+5 = 101.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          case 13:
            input.ReadFloat(ref VelocityMultiplier);
            break;
          case 21:
            input.ReadFloat(ref StepMoveMultiplier);
            break;
          case 29:
            input.ReadFloat(ref ShadowScaleMaximumHeight);
            break;
          case 37:
            input.ReadFloat(ref DashAvoidanceThreshold);
            break;
          // Field 5 is accepted in two encodings: tag 42 (5*8+2) for the packed, length-delimited
          // form and tag 45 (5*8+5) for one unpacked float. Both append to the list, so repeated
          // occurrences add to it.
          case 42:
          case 45:
            // Recreates the list if a caller set it to null, so the array read always has a
            // target.
            if (HitstopDamageRateThreshold == null) HitstopDamageRateThreshold = new List<float>();
            input.ReadFloatArray(tag, HitstopDamageRateThreshold);
            break;
          // Field 6 accepts tag 48 (6*8+0) for a single varint and tag 50 (6*8+2) for a packed run
          // of varints.
          case 48:
          case 50:
            if (HitstopFrame == null) HitstopFrame = new List<int>();
            input.ReadInt32Array(tag, HitstopFrame);
            break;
          // Field 7 comes after the two list fields, so its tag is 7*8+5 = 61. Fields 8 to 12
          // continue this pattern up to 101.
          case 61:
            input.ReadFloat(ref HitstopSpeed);
            break;
          case 69:
            input.ReadFloat(ref AutoRotateCorrectionDistance);
            break;
          case 77:
            input.ReadFloat(ref FallHeightForLow);
            break;
          case 85:
            input.ReadFloat(ref FallHeightForMiddle);
            break;
          case 93:
            input.ReadFloat(ref FallHeightForHigh);
            break;
          case 101:
            input.ReadFloat(ref HealthDamagePerFallHeight);
            break;
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }

    /// <summary>
    /// Scalars are written only when non-zero. The lists are handed to the array writers whenever
    /// they are non-null, even when empty.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (VelocityMultiplier != 0F) {
        output.WriteFloat(1, VelocityMultiplier);
      }
      if (StepMoveMultiplier != 0F) {
        output.WriteFloat(2, StepMoveMultiplier);
      }
      if (ShadowScaleMaximumHeight != 0F) {
        output.WriteFloat(3, ShadowScaleMaximumHeight);
      }
      if (DashAvoidanceThreshold != 0F) {
        output.WriteFloat(4, DashAvoidanceThreshold);
      }
      // The wire format chosen for the elements, packed or one tag per element, is decided by
      // WriteFloatArray and WriteInt32Array, not by this method.
      if (HitstopDamageRateThreshold != null) {
        output.WriteFloatArray(5, HitstopDamageRateThreshold);
      }
      if (HitstopFrame != null) {
        output.WriteInt32Array(6, HitstopFrame);
      }
      if (HitstopSpeed != 0F) {
        output.WriteFloat(7, HitstopSpeed);
      }
      if (AutoRotateCorrectionDistance != 0F) {
        output.WriteFloat(8, AutoRotateCorrectionDistance);
      }
      if (FallHeightForLow != 0F) {
        output.WriteFloat(9, FallHeightForLow);
      }
      if (FallHeightForMiddle != 0F) {
        output.WriteFloat(10, FallHeightForMiddle);
      }
      if (FallHeightForHigh != 0F) {
        output.WriteFloat(11, FallHeightForHigh);
      }
      if (HealthDamagePerFallHeight != 0F) {
        output.WriteFloat(12, HealthDamagePerFallHeight);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// The size is rebuilt on each call and nothing is cached, so edits to the public fields are
    /// always reflected.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (VelocityMultiplier != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(1, VelocityMultiplier);
      }
      if (StepMoveMultiplier != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(2, StepMoveMultiplier);
      }
      if (ShadowScaleMaximumHeight != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, ShadowScaleMaximumHeight);
      }
      if (DashAvoidanceThreshold != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, DashAvoidanceThreshold);
      }
      // Counts each element with its own tag. For example, three floats give 3 × (1 tag byte + 4
      // data bytes) = 15 bytes, and an empty or null list adds nothing.
      if (HitstopDamageRateThreshold != null) {
        foreach (float element in HitstopDamageRateThreshold) {
          size += pb::CodedOutputStream.ComputeFloatSize(5, element);
        }
      }
      // Each int element is counted as a tagged varint. A negative value counts as 10 data bytes,
      // because int32 varints are sign-extended to 64 bits.
      if (HitstopFrame != null) {
        foreach (int element in HitstopFrame) {
          size += pb::CodedOutputStream.ComputeInt32Size(6, element);
        }
      }
      if (HitstopSpeed != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(7, HitstopSpeed);
      }
      if (AutoRotateCorrectionDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(8, AutoRotateCorrectionDistance);
      }
      if (FallHeightForLow != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(9, FallHeightForLow);
      }
      if (FallHeightForMiddle != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(10, FallHeightForMiddle);
      }
      if (FallHeightForHigh != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(11, FallHeightForHigh);
      }
      if (HealthDamagePerFallHeight != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(12, HealthDamagePerFallHeight);
      }
      return size;
    }

    /// <summary>
    /// Same parse pattern as DebuffSetting. Lists start empty from the field initializers, and
    /// parsed elements are appended to them.
    /// </summary>
    public static BasicRule.ActionConfig ParseFrom(pb::CodedInputStream input) {
      BasicRule.ActionConfig message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    public static BasicRule.ActionConfig ParseFrom(byte[] data) {
      BasicRule.ActionConfig message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static BasicRule.ActionConfig ParseFrom(Stream input) {
      BasicRule.ActionConfig message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static BasicRule.ActionConfig CreateInstance()
    {
        BasicRule.ActionConfig instance = new BasicRule.ActionConfig();
        instance.Finish();
        return instance;
    }

    public static BasicRule.ActionConfig CreateEmpty()
    {
        return new BasicRule.ActionConfig();
    }
  }
}


namespace BasicRule {
/// <summary>
/// Holds damage-effect scaling lists and effect names keyed by element. The two lists are fields 1
/// and 2, and the four strings are fields 3 to 6.
/// </summary>
public sealed class EffectConfig : pb::Message {
    private static readonly EffectConfig defaultInstance = new EffectConfig();

    public List<float> DamageEffectScaleDamageRateThreshold = new List<float>();
    public List<float> DamageEffectScaleDamageRateMultiplier = new List<float>();
    public string SkillElementHitEffectByFire = "";
    public string SkillElementHitEffectByFrost = "";
    public string SkillElementHitEffectByLightning = "";
    public string OnDeathDropItemEffect = "";

    public EffectConfig() { }

    public static EffectConfig DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Each list field accepts both a packed tag (field*8+2) and a single-float tag (field*8+5).
    /// String fields use wire type 2, so field 3 is 26 and field 6 is 50.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          // Threshold and Multiplier are read into independent lists. Nothing here checks that
          // they have the same length.
          case 10:
          case 13:
            if (DamageEffectScaleDamageRateThreshold == null) DamageEffectScaleDamageRateThreshold = new List<float>();
            input.ReadFloatArray(tag, DamageEffectScaleDamageRateThreshold);
            break;
          case 18:
          case 21:
            if (DamageEffectScaleDamageRateMultiplier == null) DamageEffectScaleDamageRateMultiplier = new List<float>();
            input.ReadFloatArray(tag, DamageEffectScaleDamageRateMultiplier);
            break;
          // A later occurrence of the same string field overwrites the earlier value instead of
          // appending to it.
          case 26:
            input.ReadString(ref SkillElementHitEffectByFire);
            break;
          case 34:
            input.ReadString(ref SkillElementHitEffectByFrost);
            break;
          case 42:
            input.ReadString(ref SkillElementHitEffectByLightning);
            break;
          case 50:
            input.ReadString(ref OnDeathDropItemEffect);
            break;
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }

    /// <summary>
    /// String fields are written only when they differ from their initial text. String comparison
    /// in C# checks content, not references.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (DamageEffectScaleDamageRateThreshold != null) {
        output.WriteFloatArray(1, DamageEffectScaleDamageRateThreshold);
      }
      if (DamageEffectScaleDamageRateMultiplier != null) {
        output.WriteFloatArray(2, DamageEffectScaleDamageRateMultiplier);
      }
      // The check compares content only, so a string that is present but equal to the initial text
      // is left out and reads back the same.
      if (SkillElementHitEffectByFire != "") {
        output.WriteString(3, SkillElementHitEffectByFire);
      }
      if (SkillElementHitEffectByFrost != "") {
        output.WriteString(4, SkillElementHitEffectByFrost);
      }
      if (SkillElementHitEffectByLightning != "") {
        output.WriteString(5, SkillElementHitEffectByLightning);
      }
      if (OnDeathDropItemEffect != "") {
        output.WriteString(6, OnDeathDropItemEffect);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// String sizes include the tag, a length varint and the encoded bytes. For example, a 10-byte
    /// string at field 3 counts 1 + 1 + 10 = 12.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (DamageEffectScaleDamageRateThreshold != null) {
        foreach (float element in DamageEffectScaleDamageRateThreshold) {
          size += pb::CodedOutputStream.ComputeFloatSize(1, element);
        }
      }
      if (DamageEffectScaleDamageRateMultiplier != null) {
        foreach (float element in DamageEffectScaleDamageRateMultiplier) {
          size += pb::CodedOutputStream.ComputeFloatSize(2, element);
        }
      }
      if (SkillElementHitEffectByFire != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, SkillElementHitEffectByFire);
      }
      if (SkillElementHitEffectByFrost != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, SkillElementHitEffectByFrost);
      }
      if (SkillElementHitEffectByLightning != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, SkillElementHitEffectByLightning);
      }
      if (OnDeathDropItemEffect != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, OnDeathDropItemEffect);
      }
      return size;
    }

    public static BasicRule.EffectConfig ParseFrom(pb::CodedInputStream input) {
      BasicRule.EffectConfig message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    public static BasicRule.EffectConfig ParseFrom(byte[] data) {
      BasicRule.EffectConfig message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static BasicRule.EffectConfig ParseFrom(Stream input) {
      BasicRule.EffectConfig message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static BasicRule.EffectConfig CreateInstance()
    {
        BasicRule.EffectConfig instance = new BasicRule.EffectConfig();
        instance.Finish();
        return instance;
    }

    public static BasicRule.EffectConfig CreateEmpty()
    {
        return new BasicRule.EffectConfig();
    }
  }
}


namespace BasicRule {
/// <summary>
/// Holds the world drop and pickup tables. The two DropInfo lists are fields 1 and 2, the pickup
/// string list is field 3, and the offset is field 4.
/// </summary>
public sealed class World : pb::Message {
    private static readonly World defaultInstance = new World();

    public List<BasicRule.World.Types.DropInfo> ItemDropByRarity = new List<BasicRule.World.Types.DropInfo>();
    public List<BasicRule.World.Types.DropInfo> AmuletDropByRarity = new List<BasicRule.World.Types.DropInfo>();
    public List<string> ItemPickupSeByRarity = new List<string>();
    public float HitboxContactOffset = 0F;

    public World() { }

    public static World DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Every occurrence of a repeated-message or repeated-string tag appends one entry, so list
    /// order follows the order in the input.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          // ReadMessageArray builds each new DropInfo with CreateInstance before filling it. This
          // links the child factory to the parent's parse path.
          case 10:
            if (ItemDropByRarity == null) ItemDropByRarity = new List<BasicRule.World.Types.DropInfo>();
            input.ReadMessageArray<BasicRule.World.Types.DropInfo>(tag, ItemDropByRarity, BasicRule.World.Types.DropInfo.CreateInstance);
            break;
          case 18:
            if (AmuletDropByRarity == null) AmuletDropByRarity = new List<BasicRule.World.Types.DropInfo>();
            input.ReadMessageArray<BasicRule.World.Types.DropInfo>(tag, AmuletDropByRarity, BasicRule.World.Types.DropInfo.CreateInstance);
            break;
          // Tag 26 is field 3 as length-delimited data. Each occurrence adds one string to
          // ItemPickupSeByRarity.
          case 26:
            if (ItemPickupSeByRarity == null) ItemPickupSeByRarity = new List<string>();
            input.ReadStringArray(tag, ItemPickupSeByRarity);
            break;
          case 37:
            input.ReadFloat(ref HitboxContactOffset);
            break;
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }

    /// <summary>
    /// Lists are written whenever non-null, and the float only when non-zero. The order of DropInfo
    /// entries is kept as it is in the list.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (ItemDropByRarity != null) {
        output.WriteMessageArray<BasicRule.World.Types.DropInfo>(1, ItemDropByRarity);
      }
      if (AmuletDropByRarity != null) {
        output.WriteMessageArray<BasicRule.World.Types.DropInfo>(2, AmuletDropByRarity);
      }
      if (ItemPickupSeByRarity != null) {
        output.WriteStringArray(3, ItemPickupSeByRarity);
      }
      if (HitboxContactOffset != 0F) {
        output.WriteFloat(4, HitboxContactOffset);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Each DropInfo is counted as tag + length varint + the child's own size. For example, an
    /// empty DropInfo counts 1 + 1 + 0 = 2 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (ItemDropByRarity != null) {
        // This iteration calls the child's size calculation for every element, so the cost grows
        // with the number of entries.
        foreach (BasicRule.World.Types.DropInfo element in ItemDropByRarity) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
      }
      if (AmuletDropByRarity != null) {
        foreach (BasicRule.World.Types.DropInfo element in AmuletDropByRarity) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
      }
      if (ItemPickupSeByRarity != null) {
        foreach (string element in ItemPickupSeByRarity) {
          size += pb::CodedOutputStream.ComputeStringSize(3, element);
        }
      }
      if (HitboxContactOffset != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, HitboxContactOffset);
      }
      return size;
    }

    public static BasicRule.World ParseFrom(pb::CodedInputStream input) {
      BasicRule.World message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    public static BasicRule.World ParseFrom(byte[] data) {
      BasicRule.World message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static BasicRule.World ParseFrom(Stream input) {
      BasicRule.World message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static BasicRule.World CreateInstance()
    {
        BasicRule.World instance = new BasicRule.World();
        instance.Finish();
        return instance;
    }

    public static BasicRule.World CreateEmpty()
    {
        return new BasicRule.World();
    }

    public static class Types {

    /// <summary>
    /// Nested message with two string fields, read and written only through World's drop lists or
    /// by direct parsing.
    /// </summary>
    public sealed class DropInfo : pb::Message {
        private static readonly DropInfo defaultInstance = new DropInfo();

        public string Se = "";
        public string Effect = "";

        public DropInfo() { }

        public static DropInfo DefaultInstance {
          get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        /// <summary>
        /// Both strings use wire type 2, so Se is tag 10 (1*8+2) and Effect is tag 18 (2*8+2).
        /// </summary>
        public override void MergeFrom(pb::CodedInputStream input) {
          uint tag = 0;
          while (input.ReadTag(ref tag)) {
            switch (tag) {
              case 0:
                throw pb::InvalidProtocolBufferException.InvalidTag();
              case 10:
                input.ReadString(ref Se);
                break;
              case 18:
                input.ReadString(ref Effect);
                break;
              default:
                if (pb::WireFormat.IsEndGroupTag(tag)) {
                  return;
                }
                input.SkipField();
                break;
            }
          }
        }

        /// <summary>
        /// A DropInfo with both strings at their initial text writes no bytes, but World still
        /// writes its tag and zero length.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
          if (Se != "") {
            output.WriteString(1, Se);
          }
          if (Effect != "") {
            output.WriteString(2, Effect);
          }
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        private int CalcSerializedSize() {
          int size = 0;
          if (Se != "") {
            size += pb::CodedOutputStream.ComputeStringSize(1, Se);
          }
          if (Effect != "") {
            size += pb::CodedOutputStream.ComputeStringSize(2, Effect);
          }
          return size;
        }

        public static BasicRule.World.Types.DropInfo ParseFrom(pb::CodedInputStream input) {
          BasicRule.World.Types.DropInfo message = CreateInstance();
          message.MergeFrom(input);
          return message;
        }
        public static BasicRule.World.Types.DropInfo ParseFrom(byte[] data) {
          BasicRule.World.Types.DropInfo message = CreateInstance();
          message.MergeFrom(data);
          return message;
        }
        public static BasicRule.World.Types.DropInfo ParseFrom(Stream input) {
          BasicRule.World.Types.DropInfo message = CreateInstance();
          message.MergeFrom(input);
          return message;
        }

        /// <summary>
        /// This factory is the one passed to ReadMessageArray in World.MergeFrom, so it creates
        /// each parsed list element.
        /// </summary>
        public static BasicRule.World.Types.DropInfo CreateInstance()
        {
            BasicRule.World.Types.DropInfo instance = new BasicRule.World.Types.DropInfo();
            instance.Finish();
            return instance;
        }

        public static BasicRule.World.Types.DropInfo CreateEmpty()
        {
            return new BasicRule.World.Types.DropInfo();
        }
      }
    }
  }
}


namespace BasicRule {
/// <summary>
/// Holds per-map settings as fields 1 to 4. Field 3 is a nested LostItemOnRetry message, which
/// always starts as a new instance rather than null.
/// </summary>
public sealed class MapConfig : pb::Message {
    private static readonly MapConfig defaultInstance = new MapConfig();

    public int MapYAngle = 0;
    public bool DropItemWhenMonsterPartyAnnihilated = false;
    /// <summary>
    /// This is a new object per MapConfig, so MergeFrom can merge into it directly without checking
    /// for null first.
    /// </summary>
    public global::BasicRule.MapConfig.Types.LostItemOnRetry DefaultLostItemOnRetry = new global::BasicRule.MapConfig.Types.LostItemOnRetry();
    public int MapId = 0;

    public MapConfig() { }

    public static MapConfig DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Varint fields use tags field*8+0: 8, 16 and 32. The nested message uses 3*8+2 = 26.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          case 8:
            input.ReadInt32(ref MapYAngle);
            break;
          case 16:
            input.ReadBool(ref DropItemWhenMonsterPartyAnnihilated);
            break;
          // ReadMessage merges into the existing object, so several occurrences of tag 26 combine
          // field by field instead of replacing each other.
          case 26:
            input.ReadMessage(DefaultLostItemOnRetry);
            break;
          case 32:
            input.ReadInt32(ref MapId);
            break;
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }

    /// <summary>
    /// Output follows field number order: angle, flag, nested message, then id.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (MapYAngle != 0) {
        output.WriteInt32(1, MapYAngle);
      }
      // The bool is written only when true. False is the initial value and is left out, so it
      // reads back as false.
      if (DropItemWhenMonsterPartyAnnihilated) {
        output.WriteBool(2, DropItemWhenMonsterPartyAnnihilated);
      }
      // The nested message is written whenever it is non-null, even when all its fields are zero.
      // In that case it adds 2 bytes: 1 tag byte and a zero length.
      if (DefaultLostItemOnRetry != null) {
        output.WriteMessage(3, DefaultLostItemOnRetry);
      }
      if (MapId != 0) {
        output.WriteInt32(4, MapId);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must match WriteTo field for field. For example, MapYAngle = 90 gives 1 + 1 = 2 bytes, and
    /// MapId = 300 gives 1 + 2 = 3 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      // A negative angle is counted as 1 + 10 bytes, because negative int32 values are encoded as
      // sign-extended 10-byte varints.
      if (MapYAngle != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, MapYAngle);
      }
      if (DropItemWhenMonsterPartyAnnihilated) {
        size += pb::CodedOutputStream.ComputeBoolSize(2, DropItemWhenMonsterPartyAnnihilated);
      }
      // The nested size is computed again from LostItemOnRetry on every call, so changes to its
      // fields are included.
      if (DefaultLostItemOnRetry != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(3, DefaultLostItemOnRetry);
      }
      if (MapId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, MapId);
      }
      return size;
    }

    public static BasicRule.MapConfig ParseFrom(pb::CodedInputStream input) {
      BasicRule.MapConfig message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    public static BasicRule.MapConfig ParseFrom(byte[] data) {
      BasicRule.MapConfig message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    public static BasicRule.MapConfig ParseFrom(Stream input) {
      BasicRule.MapConfig message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static BasicRule.MapConfig CreateInstance()
    {
        BasicRule.MapConfig instance = new BasicRule.MapConfig();
        instance.Finish();
        return instance;
    }

    public static BasicRule.MapConfig CreateEmpty()
    {
        return new BasicRule.MapConfig();
    }

    public static class Types {

    /// <summary>
    /// Nested message holding an item id and count. It is read by MapConfig through ReadMessage
    /// into its existing instance.
    /// </summary>
    public sealed class LostItemOnRetry : pb::Message {
        private static readonly LostItemOnRetry defaultInstance = new LostItemOnRetry();

        public int ItemTemplateId = 0;
        public int Amount = 0;

        public LostItemOnRetry() { }

        public static LostItemOnRetry DefaultInstance {
          get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        /// <summary>
        /// Both fields are varints, so ItemTemplateId is tag 8 and Amount is tag 16. A repeated tag
        /// overwrites the earlier value.
        /// </summary>
        public override void MergeFrom(pb::CodedInputStream input) {
          uint tag = 0;
          while (input.ReadTag(ref tag)) {
            switch (tag) {
              case 0:
                throw pb::InvalidProtocolBufferException.InvalidTag();
              case 8:
                input.ReadInt32(ref ItemTemplateId);
                break;
              case 16:
                input.ReadInt32(ref Amount);
                break;
              default:
                if (pb::WireFormat.IsEndGroupTag(tag)) {
                  return;
                }
                input.SkipField();
                break;
            }
          }
        }

        /// <summary>
        /// A zero id or a zero amount is left out, and either one reads back as zero.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
          if (ItemTemplateId != 0) {
            output.WriteInt32(1, ItemTemplateId);
          }
          if (Amount != 0) {
            output.WriteInt32(2, Amount);
          }
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        /// <summary>
        /// Each non-zero field adds 1 tag byte plus its varint length. For example, Amount = 5
        /// gives 2 bytes.
        /// </summary>
        private int CalcSerializedSize() {
          int size = 0;
          if (ItemTemplateId != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(1, ItemTemplateId);
          }
          if (Amount != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(2, Amount);
          }
          return size;
        }

        public static BasicRule.MapConfig.Types.LostItemOnRetry ParseFrom(pb::CodedInputStream input) {
          BasicRule.MapConfig.Types.LostItemOnRetry message = CreateInstance();
          message.MergeFrom(input);
          return message;
        }
        public static BasicRule.MapConfig.Types.LostItemOnRetry ParseFrom(byte[] data) {
          BasicRule.MapConfig.Types.LostItemOnRetry message = CreateInstance();
          message.MergeFrom(data);
          return message;
        }
        public static BasicRule.MapConfig.Types.LostItemOnRetry ParseFrom(Stream input) {
          BasicRule.MapConfig.Types.LostItemOnRetry message = CreateInstance();
          message.MergeFrom(input);
          return message;
        }

        /// <summary>
        /// Finish is empty here as well, so this matches CreateEmpty.
        /// </summary>
        public static BasicRule.MapConfig.Types.LostItemOnRetry CreateInstance()
        {
            BasicRule.MapConfig.Types.LostItemOnRetry instance = new BasicRule.MapConfig.Types.LostItemOnRetry();
            instance.Finish();
            return instance;
        }

        public static BasicRule.MapConfig.Types.LostItemOnRetry CreateEmpty()
        {
            return new BasicRule.MapConfig.Types.LostItemOnRetry();
        }
      }
    }
  }
}
