/*
 * Defines a protocol-buffer message of numeric, string and list settings that describe figures.
 * MergeFrom dispatches on each wire tag to fill one of twenty public fields, WriteTo emits only
 * the fields that differ from their defaults, and CalcSerializedSize repeats the same checks so
 * SerializedSize matches the written bytes. The DebuffSettings and GuardHitbackConsumeStamina
 * lists are parsed with each element type's CreateInstance. GetDebuffSetting searches the parsed
 * DebuffSettings list by element and throws when it finds no match.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace BasicRule {
  #region Messages

  public sealed class FigureConfig : pb::Message {
    /// <summary>
    /// A single shared instance whose public fields can be changed by any holder.
    /// </summary>
    private static readonly FigureConfig defaultInstance = new FigureConfig();

        /// <summary>
        /// Scalar fields start at zero or an empty string, which are also the values WriteTo leaves
        /// out.
        /// </summary>
        public int HitInvincibleFrame = 0;
        public int DefaultInfightFrame = 0;
        public int ToughnessHealWaitFrame = 0;
        public float NearbySearchRange = 0f;
        public float LowestDamageGuaranteeRate = 0f;
        /// <summary>
        /// Repeated field 6; GetDebuffSetting scans this list, so its order decides which entry
        /// wins when two share an Elem.
        /// </summary>
        public scg::List<DebuffSetting> DebuffSettings = new scg::List<DebuffSetting>();
        public float ShortEventFixedDistance = 0f;
        public float DefaultTerritoryDistance = 0f;
        /// <summary>
        /// The field and its element type share a name, which affects how the name resolves inside
        /// this class (see the read of tag 74).
        /// </summary>
        public scg::List<GuardHitbackConsumeStamina> GuardHitbackConsumeStamina = new scg::List<GuardHitbackConsumeStamina>();
        public int DefaultMaxStamina = 0;
        public int DefaultStaminaAutoHealWaitFrame = 0;
        public int DefaultStaminaHealWaitFrameWhenEmpty = 0;
        public int DefaultStaminaHealValue = 0;
        public float FrontAngle = 0f;
        public string DefaultDeathSe = "";
        public float DashAvoidanceThreshold = 0f;
        public int ContinuousEnemySearchFrame = 0;
        public float NonHostileHealthRatio = 0f;
        public string DefaultInteractionSelfScopePatternId = "";
        public int StatsLimit = 0;
        

        public FigureConfig() {
    }

        /// <summary>
        /// Applies Finish, which is empty, so the result matches CreateEmpty.
        /// </summary>
        public static FigureConfig CreateInstance() {
            FigureConfig result = new FigureConfig();
            result.Finish();
            return result;
        }

        public static FigureConfig CreateEmpty() {
            return new FigureConfig();
        }

        public static FigureConfig DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static FigureConfig ParseFrom(byte[] data) {
            FigureConfig result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static FigureConfig ParseFrom(global::System.IO.Stream input) {
            FigureConfig result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static FigureConfig ParseFrom(pb::CodedInputStream input) {
            FigureConfig result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Float fields arrive with wire type 5, a fixed 4 bytes. For example, 37 is field 4
        /// shifted left by three (32) plus 5, and 45 is field 5. Integer fields use wire type 0.
        /// </summary>
        public override void MergeFrom( pb::CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch(tag) {
                    case 0: {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    // Unrecognised tags are skipped and not kept, so they are lost if the object
                    // is written out again.
                    default: {
                        if (pb::WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8:
                        {
                            input.ReadInt32(ref HitInvincibleFrame);
                            break;
                        }
                        case 16:
                        {
                            input.ReadInt32(ref DefaultInfightFrame);
                            break;
                        }
                        case 24:
                        {
                            input.ReadInt32(ref ToughnessHealWaitFrame);
                            break;
                        }
                        // A float at a tag number that differs from the one expected for its field
                        // falls into the default branch and is skipped.
                        case 37: {
                            input.ReadFloat(ref NearbySearchRange);
                            break;
                        }
                        case 45: {
                            input.ReadFloat(ref LowestDamageGuaranteeRate);
                            break;
                        }
                        case 50:
                        {
                            // Rebuilds the list if a caller set it to null, so the read has
                            // somewhere to append.
                            if(DebuffSettings == null) DebuffSettings = new scg::List<DebuffSetting>();
                            input.ReadMessageArray<DebuffSetting>(tag, DebuffSettings, DebuffSetting.CreateInstance);
                            break;
                        }
                        case 61: {
                            input.ReadFloat(ref ShortEventFixedDistance);
                            break;
                        }
                        case 69: {
                            input.ReadFloat(ref DefaultTerritoryDistance);
                            break;
                        }
                        case 74:
                        {
                            if(GuardHitbackConsumeStamina == null) GuardHitbackConsumeStamina = new scg::List<GuardHitbackConsumeStamina>();
                            // The namespace-qualified type name is needed because, inside this
                            // class, the bare name refers to the list field, which has no
                            // CreateInstance.
                            input.ReadMessageArray<GuardHitbackConsumeStamina>(tag, GuardHitbackConsumeStamina, BasicRule.GuardHitbackConsumeStamina.CreateInstance);
                            break;
                        }
                        case 80:
                        {
                            input.ReadInt32(ref DefaultMaxStamina);
                            break;
                        }
                        case 88:
                        {
                            input.ReadInt32(ref DefaultStaminaAutoHealWaitFrame);
                            break;
                        }
                        case 96:
                        {
                            input.ReadInt32(ref DefaultStaminaHealWaitFrameWhenEmpty);
                            break;
                        }
                        case 104:
                        {
                            input.ReadInt32(ref DefaultStaminaHealValue);
                            break;
                        }
                        // 117 is field 14 shifted left by three (112) plus 5, a 4-byte float.
                        case 117: {
                            input.ReadFloat(ref FrontAngle);
                            break;
                        }
                        case 122:
                        {
                            input.ReadString(ref DefaultDeathSe);
                            break;
                        }
                        // From field 16 on, the tag no longer fits in 7 bits: 16 shifted left by
                        // three plus 5 gives 133, which takes two varint bytes.
                        case 133: {
                            input.ReadFloat(ref DashAvoidanceThreshold);
                            break;
                        }
                        case 136:
                        {
                            input.ReadInt32(ref ContinuousEnemySearchFrame);
                            break;
                        }
                        case 149: {
                            input.ReadFloat(ref NonHostileHealthRatio);
                            break;
                        }
                        case 154:
                        {
                            input.ReadString(ref DefaultInteractionSelfScopePatternId);
                            break;
                        }
                        case 160:
                        {
                            input.ReadInt32(ref StatsLimit);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Float fields are skipped when they equal 0F. Under C# comparison, negative zero also
        /// counts as equal and is dropped, while NaN is not equal to 0F and is written.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            if(HitInvincibleFrame != 0) {
                output.WriteInt32(1, HitInvincibleFrame);
            }
            if(DefaultInfightFrame != 0) {
                output.WriteInt32(2, DefaultInfightFrame);
            }
            if(ToughnessHealWaitFrame != 0) {
                output.WriteInt32(3, ToughnessHealWaitFrame);
            }
            if(NearbySearchRange != 0F) {
                output.WriteFloat(4, NearbySearchRange);
            }
            if(LowestDamageGuaranteeRate != 0F) {
                output.WriteFloat(5, LowestDamageGuaranteeRate);
            }
            if(DebuffSettings != null){
                output.WriteMessageArray(6, DebuffSettings);
            }
            if(ShortEventFixedDistance != 0F) {
                output.WriteFloat(7, ShortEventFixedDistance);
            }
            if(DefaultTerritoryDistance != 0F) {
                output.WriteFloat(8, DefaultTerritoryDistance);
            }
            if(GuardHitbackConsumeStamina != null){
                output.WriteMessageArray(9, GuardHitbackConsumeStamina);
            }
            if(DefaultMaxStamina != 0) {
                output.WriteInt32(10, DefaultMaxStamina);
            }
            if(DefaultStaminaAutoHealWaitFrame != 0) {
                output.WriteInt32(11, DefaultStaminaAutoHealWaitFrame);
            }
            if(DefaultStaminaHealWaitFrameWhenEmpty != 0) {
                output.WriteInt32(12, DefaultStaminaHealWaitFrameWhenEmpty);
            }
            if(DefaultStaminaHealValue != 0) {
                output.WriteInt32(13, DefaultStaminaHealValue);
            }
            if(FrontAngle != 0F) {
                output.WriteFloat(14, FrontAngle);
            }
            if(DefaultDeathSe != "") {
                output.WriteString(15, DefaultDeathSe);
            }
            if(DashAvoidanceThreshold != 0F) {
                output.WriteFloat(16, DashAvoidanceThreshold);
            }
            if(ContinuousEnemySearchFrame != 0) {
                output.WriteInt32(17, ContinuousEnemySearchFrame);
            }
            if(NonHostileHealthRatio != 0F) {
                output.WriteFloat(18, NonHostileHealthRatio);
            }
            if(DefaultInteractionSelfScopePatternId != "") {
                output.WriteString(19, DefaultInteractionSelfScopePatternId);
            }
            // Any non-zero value is written, negative values included.
            if(StatsLimit != 0) {
                output.WriteInt32(20, StatsLimit);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// Mirrors WriteTo check for check. Fields 16 to 20 pay a 2-byte tag; for example, a
        /// FrontAngle of 1.5 costs 1 + 4 = 5 bytes, while the same value in DashAvoidanceThreshold
        /// costs 2 + 4 = 6. A negative int32 is sign-extended to a 10-byte varint, so a StatsLimit
        /// of -1 costs 2 + 10 = 12 bytes.
        /// </summary>
        private int CalcSerializedSize() {
            int statsSize = 0;
            if(HitInvincibleFrame != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(1, HitInvincibleFrame);
            }
            if(DefaultInfightFrame != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(2, DefaultInfightFrame);
            }
            if(ToughnessHealWaitFrame != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(3, ToughnessHealWaitFrame);
            }
            if(NearbySearchRange != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(4, NearbySearchRange);
            }
            if(LowestDamageGuaranteeRate != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(5, LowestDamageGuaranteeRate);
            }
            if(DebuffSettings != null) {
                foreach(DebuffSetting element in DebuffSettings) {
                    statsSize += pb::CodedOutputStream.ComputeMessageSize(6, element);
                }
            }
            if(ShortEventFixedDistance != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(7, ShortEventFixedDistance);
            }
            if(DefaultTerritoryDistance != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(8, DefaultTerritoryDistance);
            }
            if(GuardHitbackConsumeStamina != null) {
                foreach(GuardHitbackConsumeStamina element in GuardHitbackConsumeStamina) {
                    statsSize += pb::CodedOutputStream.ComputeMessageSize(9, element);
                }
            }
            if(DefaultMaxStamina != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(10, DefaultMaxStamina);
            }
            if(DefaultStaminaAutoHealWaitFrame != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(11, DefaultStaminaAutoHealWaitFrame);
            }
            if(DefaultStaminaHealWaitFrameWhenEmpty != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(12, DefaultStaminaHealWaitFrameWhenEmpty);
            }
            if(DefaultStaminaHealValue != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(13, DefaultStaminaHealValue);
            }
            if(FrontAngle != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(14, FrontAngle);
            }
            if(DefaultDeathSe != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(15, DefaultDeathSe);
            }
            if(DashAvoidanceThreshold != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(16, DashAvoidanceThreshold);
            }
            if(ContinuousEnemySearchFrame != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(17, ContinuousEnemySearchFrame);
            }
            if(NonHostileHealthRatio != 0F) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(18, NonHostileHealthRatio);
            }
            if(DefaultInteractionSelfScopePatternId != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(19, DefaultInteractionSelfScopePatternId);
            }
            if(StatsLimit != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(20, StatsLimit);
            }

            return statsSize;
        }

        /// <summary>
        /// Linear search returning the first DebuffSetting whose Elem equals the argument; later
        /// duplicates are never reached. A null DebuffSettings makes the foreach throw a
        /// NullReferenceException.
        /// </summary>
        public DebuffSetting GetDebuffSetting(Game.SkillElement elem)
        {
            foreach(var debuffSetting in DebuffSettings)
            {
                if (debuffSetting.Elem == elem)
                {
                    return debuffSetting;
                }
            }

            // Callers must either know the element is present or catch this exception; the message
            // includes the element that was not found.
            throw new scg::KeyNotFoundException($"GetDebuffSetting failed. SkillElement: {elem}");
        }
    }

    #endregion
}

#endregion Designer generated code
