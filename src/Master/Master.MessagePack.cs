/*
 * Defines two protocol-buffer message types. FigureTemplate holds a figure's ids, stats, timings,
 * elemental stack values and drop lottery ids. CollaboInfo holds string keys, owner and partner
 * animation layers and skill ids, a list of sync animation types and an end delay. Each type is
 * built by CreateInstance or CreateEmpty and filled by a ParseFrom overload that delegates to
 * MergeFrom; WriteTo writes it back, and SerializedSize recomputes the byte count from the same
 * field-by-field conditions. FigureTemplate also keeps derived state in BaseStatsData, which
 * LoadInit rebuilds from the seven attribute fields and which AfterLoad refreshes for every entry
 * of G.Figures.
 */
#pragma warning disable CS8618 // Nullable 警告を無効化
using Game;

namespace Master
{
    /// <summary>
    /// Field numbers 1 to 39 map one to one onto the public fields in declaration order.
    /// BaseStatsData has no field number, so it is never read from or written to the wire.
    /// </summary>
    public sealed class FigureTemplate : global::Google.ProtocolBuffers.Message
    {
        public int Id = 0;
        public string Name = "";
        public FigureType DefaultFigureType = FigureType.NoneFigureType;
        public FigureAttributeType Attribute = FigureAttributeType.NoneFigureAttributeType;
        public FigureRegionType RegionType = FigureRegionType.NoneFigureRegionType;
        public string BaseParamId = "";
        public string CustomParamId = "";
        public string AiTreeId = "";
        public int AvatarId = 0;
        public int TargetDurationSeconds = 0;
        public int TargetDurationSecondsForPlayer = 0;
        public int InfightFrame = 0;
        public int ChanceFrame = 0;
        public int Life = 0;
        public int Health = 0;
        public int HealingPower = 0;
        public int HealingWaitFrame = 0;
        public int HealingFrame = 0;
        public int ToughnessRecoveryFrame = 0;
        public int DefaultToughness = 0;
        public int AttentionDegree = 0;
        public int MaxHate = 0;
        public int Vigour = 0;
        public int Endurance = 0;
        public int Strength = 0;
        public int Dexterity = 0;
        public int Agility = 0;
        public int Intelligence = 0;
        public int Wisdom = 0;
        public int FireStackValue = 0;
        public int FrostStackValue = 0;
        public int LightningStackValue = 0;
        public int PoisonStackValue = 0;
        public float TerritoryDistance = 0f;
        public float WalkSpeed = 0f;
        public float TurnAroundDegree = 0f;
        /// <summary>
        /// Light is the zero member, so a Light weight is never written and an absent field 37
        /// reads back as Light.
        /// </summary>
        public Types.WeightType Weight = Types.WeightType.Light;
        public int DropItemLottId = 0;
        public int DropItemLottIdOnStripping = 0;
        /// <summary>
        /// Starts as an empty StatsData on every construction, parsed instances included. It
        /// reflects Vigour through Wisdom only after LoadInit, and later edits to those fields stay
        /// invisible here until LoadInit runs again.
        /// </summary>
        public StatsData BaseStatsData = new StatsData();

        /// <summary>
        /// Built with the constructor alone, so Finish is not called on it, unlike objects from
        /// CreateInstance.
        /// </summary>
        private static readonly FigureTemplate defaultInstance = new FigureTemplate();

        public static FigureTemplate DefaultInstance => defaultInstance;

        /// <summary>
        /// Every ParseFrom overload starts here. Finish and Init are empty overrides in this type,
        /// so the result holds the same all-default field values as CreateEmpty's.
        /// </summary>
        public static FigureTemplate CreateInstance()
        {
            var instance = new FigureTemplate();
            instance.Finish();
            return instance;
        }

        public static FigureTemplate CreateEmpty()
        {
            return new FigureTemplate();
        }

        public override void Init()
        {
        }

        public override void Finish()
        {
        }

        /// <summary>
        /// All three overloads take the same two steps. A malformed stream surfaces as an exception
        /// from MergeFrom; a zero tag, for example, throws InvalidProtocolBufferException.
        /// </summary>
        public static FigureTemplate ParseFrom(byte[] data)
        {
            var instance = CreateInstance();
            instance.MergeFrom(data);
            return instance;
        }

        public static FigureTemplate ParseFrom(System.IO.Stream input)
        {
            var instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }

        public static FigureTemplate ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input)
        {
            var instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }

        /// <summary>
        /// Reads tags until ReadTag returns false and switches on the whole tag, which the protobuf
        /// wire format builds as field number × 8 + wire type. For example, 8 is field 1 as a
        /// varint and 18 is field 2 as a length-delimited string. Fields are overwritten, not
        /// cleared first, so merging into a filled instance keeps every field the stream does not
        /// carry.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input)
        {
            uint tag = 0;
            while (input.ReadTag(ref tag))
            {
                switch (tag)
                {
                    // Tag 0 can never occur in valid protobuf data, so it is rejected instead of
                    // skipped.
                    case 0:
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    case 8: input.ReadInt32(ref Id); break;
                    case 18: input.ReadString(ref Name); break;
                    case 24: input.ReadEnum<FigureType>(ref DefaultFigureType); break;
                    case 32: input.ReadEnum<FigureAttributeType>(ref Attribute); break;
                    case 40: input.ReadEnum<FigureRegionType>(ref RegionType); break;
                    case 50: input.ReadString(ref BaseParamId); break;
                    case 58: input.ReadString(ref CustomParamId); break;
                    case 66: input.ReadString(ref AiTreeId); break;
                    case 72: input.ReadInt32(ref AvatarId); break;
                    case 80: input.ReadInt32(ref TargetDurationSeconds); break;
                    case 88: input.ReadInt32(ref TargetDurationSecondsForPlayer); break;
                    case 96: input.ReadInt32(ref InfightFrame); break;
                    case 104: input.ReadInt32(ref ChanceFrame); break;
                    case 112: input.ReadInt32(ref Life); break;
                    case 120: input.ReadInt32(ref Health); break;
                    case 128: input.ReadInt32(ref HealingPower); break;
                    case 136: input.ReadInt32(ref HealingWaitFrame); break;
                    case 144: input.ReadInt32(ref HealingFrame); break;
                    case 152: input.ReadInt32(ref ToughnessRecoveryFrame); break;
                    case 160: input.ReadInt32(ref DefaultToughness); break;
                    case 168: input.ReadInt32(ref AttentionDegree); break;
                    case 176: input.ReadInt32(ref MaxHate); break;
                    case 184: input.ReadInt32(ref Vigour); break;
                    case 192: input.ReadInt32(ref Endurance); break;
                    // From field 16 on, the tag needs two varint bytes on the wire (16 × 8 + 0 =
                    // 128). The switch compares decoded values, so nothing special is needed here.
                    case 200: input.ReadInt32(ref Strength); break;
                    case 208: input.ReadInt32(ref Dexterity); break;
                    case 216: input.ReadInt32(ref Agility); break;
                    case 224: input.ReadInt32(ref Intelligence); break;
                    case 232: input.ReadInt32(ref Wisdom); break;
                    case 240: input.ReadInt32(ref FireStackValue); break;
                    case 248: input.ReadInt32(ref FrostStackValue); break;
                    case 256: input.ReadInt32(ref LightningStackValue); break;
                    case 264: input.ReadInt32(ref PoisonStackValue); break;
                    // Floats use wire type 5, fixed 32-bit: 34 × 8 + 5 = 277. Fields 35 and 36
                    // give 285 and 293 the same way.
                    case 277: input.ReadFloat(ref TerritoryDistance); break;
                    case 285: input.ReadFloat(ref WalkSpeed); break;
                    case 293: input.ReadFloat(ref TurnAroundDegree); break;
                    // Weight is field 37 as a varint: 37 × 8 + 0 = 296.
                    case 296: input.ReadEnum<Types.WeightType>(ref Weight); break;
                    case 304: input.ReadInt32(ref DropItemLottId); break;
                    case 312: input.ReadInt32(ref DropItemLottIdOnStripping); break;
                    // A field sent with a wire type other than the one listed has a different tag
                    // and lands here. For example, field 1 as length-delimited is tag 10, which
                    // gets skipped rather than read into Id.
                    default:
                        // An end-group tag ends this message when it is nested as a group. Any
                        // other unknown tag is skipped, so streams with extra fields still parse.
                        if (global::Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) return;
                        input.SkipField();
                        break;
                }
            }
        }

        /// <summary>
        /// Writes in ascending field number and skips any field equal to its default (0, 0f, the
        /// zero enum member or an empty string). A default-constructed instance therefore writes
        /// nothing, and MergeFrom leaves the missing fields at their initializers, which are those
        /// same defaults.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output)
        {
            if (Id != 0) output.WriteInt32(1, Id);
            if (Name != "") output.WriteString(2, Name);
            // Enums are tested by numeric value, so the member numbered 0 in each enum type, such
            // as NoneFigureType, is the one left out.
            if ((int)DefaultFigureType != 0) output.WriteEnum(3, (int)DefaultFigureType, DefaultFigureType);
            if ((int)Attribute != 0) output.WriteEnum(4, (int)Attribute, Attribute);
            if ((int)RegionType != 0) output.WriteEnum(5, (int)RegionType, RegionType);
            if (BaseParamId != "") output.WriteString(6, BaseParamId);
            if (CustomParamId != "") output.WriteString(7, CustomParamId);
            if (AiTreeId != "") output.WriteString(8, AiTreeId);
            if (AvatarId != 0) output.WriteInt32(9, AvatarId);
            if (TargetDurationSeconds != 0) output.WriteInt32(10, TargetDurationSeconds);
            if (TargetDurationSecondsForPlayer != 0) output.WriteInt32(11, TargetDurationSecondsForPlayer);
            if (InfightFrame != 0) output.WriteInt32(12, InfightFrame);
            if (ChanceFrame != 0) output.WriteInt32(13, ChanceFrame);
            if (Life != 0) output.WriteInt32(14, Life);
            if (Health != 0) output.WriteInt32(15, Health);
            if (HealingPower != 0) output.WriteInt32(16, HealingPower);
            if (HealingWaitFrame != 0) output.WriteInt32(17, HealingWaitFrame);
            if (HealingFrame != 0) output.WriteInt32(18, HealingFrame);
            if (ToughnessRecoveryFrame != 0) output.WriteInt32(19, ToughnessRecoveryFrame);
            if (DefaultToughness != 0) output.WriteInt32(20, DefaultToughness);
            if (AttentionDegree != 0) output.WriteInt32(21, AttentionDegree);
            if (MaxHate != 0) output.WriteInt32(22, MaxHate);
            if (Vigour != 0) output.WriteInt32(23, Vigour);
            if (Endurance != 0) output.WriteInt32(24, Endurance);
            if (Strength != 0) output.WriteInt32(25, Strength);
            if (Dexterity != 0) output.WriteInt32(26, Dexterity);
            if (Agility != 0) output.WriteInt32(27, Agility);
            if (Intelligence != 0) output.WriteInt32(28, Intelligence);
            if (Wisdom != 0) output.WriteInt32(29, Wisdom);
            if (FireStackValue != 0) output.WriteInt32(30, FireStackValue);
            if (FrostStackValue != 0) output.WriteInt32(31, FrostStackValue);
            if (LightningStackValue != 0) output.WriteInt32(32, LightningStackValue);
            if (PoisonStackValue != 0) output.WriteInt32(33, PoisonStackValue);
            // The comparison with 0f also treats -0f as zero, so a negative zero is omitted and
            // reads back as 0f.
            if (TerritoryDistance != 0f) output.WriteFloat(34, TerritoryDistance);
            if (WalkSpeed != 0f) output.WriteFloat(35, WalkSpeed);
            if (TurnAroundDegree != 0f) output.WriteFloat(36, TurnAroundDegree);
            if ((int)Weight != 0) output.WriteEnum(37, (int)Weight, Weight);
            if (DropItemLottId != 0) output.WriteInt32(38, DropItemLottId);
            if (DropItemLottIdOnStripping != 0) output.WriteInt32(39, DropItemLottIdOnStripping);
        }

        /// <summary>
        /// Recomputed on every access with nothing cached, so the value follows any later field
        /// change.
        /// </summary>
        public override int SerializedSize => CalcSerializedSize();

        /// <summary>
        /// Mirrors WriteTo's conditions and field numbers line for line. Each Compute call adds tag
        /// bytes plus value bytes, so a field added to one method but not the other makes the size
        /// disagree with the bytes written. For example, Id = 5 adds 1 + 1 = 2 bytes, while Id = -1
        /// adds 11, because a negative int32 varint is sign-extended to ten bytes.
        /// </summary>
        private int CalcSerializedSize()
        {
            var size = 0;
            if (Id != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, Id);
            if (Name != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, Name);
            if ((int)DefaultFigureType != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(3, (int)DefaultFigureType);
            if ((int)Attribute != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(4, (int)Attribute);
            if ((int)RegionType != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(5, (int)RegionType);
            if (BaseParamId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(6, BaseParamId);
            if (CustomParamId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(7, CustomParamId);
            if (AiTreeId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(8, AiTreeId);
            if (AvatarId != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(9, AvatarId);
            if (TargetDurationSeconds != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(10, TargetDurationSeconds);
            if (TargetDurationSecondsForPlayer != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(11, TargetDurationSecondsForPlayer);
            if (InfightFrame != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(12, InfightFrame);
            if (ChanceFrame != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(13, ChanceFrame);
            if (Life != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(14, Life);
            if (Health != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(15, Health);
            if (HealingPower != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(16, HealingPower);
            if (HealingWaitFrame != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(17, HealingWaitFrame);
            if (HealingFrame != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(18, HealingFrame);
            if (ToughnessRecoveryFrame != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(19, ToughnessRecoveryFrame);
            if (DefaultToughness != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(20, DefaultToughness);
            if (AttentionDegree != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(21, AttentionDegree);
            if (MaxHate != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(22, MaxHate);
            if (Vigour != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(23, Vigour);
            if (Endurance != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(24, Endurance);
            if (Strength != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(25, Strength);
            if (Dexterity != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(26, Dexterity);
            if (Agility != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(27, Agility);
            if (Intelligence != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(28, Intelligence);
            if (Wisdom != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(29, Wisdom);
            if (FireStackValue != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(30, FireStackValue);
            if (FrostStackValue != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(31, FrostStackValue);
            if (LightningStackValue != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(32, LightningStackValue);
            if (PoisonStackValue != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(33, PoisonStackValue);
            if (TerritoryDistance != 0f) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(34, TerritoryDistance);
            if (WalkSpeed != 0f) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(35, WalkSpeed);
            if (TurnAroundDegree != 0f) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(36, TurnAroundDegree);
            if ((int)Weight != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(37, (int)Weight);
            if (DropItemLottId != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(38, DropItemLottId);
            if (DropItemLottIdOnStripping != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(39, DropItemLottIdOnStripping);
            return size;
        }

        // 基本処理
        #region appendtext 

        public int HealingFrameByAlive => HealingFrame * 2;
        
        /// <summary>
        /// Evaluated through G with AvatarId and true on every access; the result is not stored on
        /// the template.
        /// </summary>
        public FigureAvatar Avatar => G.FindFigureAvatarById(AvatarId, true);
        
        // ParamIdを持っているか
        public bool MatchParamId(string paramId) => paramId == BaseParamId || paramId == CustomParamId;

        /// <summary>
        /// Like Avatar, nothing is cached, so each read repeats the G call with AiTreeId.
        /// </summary>
        public AiThinkingPatternTable AiThinking => G.FindAiThinkingById(AiTreeId, true);

        /// <summary>
        /// A separate G call from the one AiThinking makes, using the same AiTreeId.
        /// </summary>
        public bool ExistAiThinking => G.ExistsAiThinkingById(AiTreeId);
        
        /// <summary>
        /// Only strictly positive ids count, so 0 (the unset default) and negative values both read
        /// as invalid.
        /// </summary>
        public bool ValidDropItemLottIdOnStripping => DropItemLottIdOnStripping > 0;
        
        /// <summary>
        /// カスタムパラメータID、ベースパラメータID、デフォルトの順で検索
        /// </summary>
        public FigureSearchInfo SearchInfo
        {
            // Tries three keys in a fixed order and returns on the first TryGet that succeeds. For
            // example, an unmatched CustomParamId with a matching BaseParamId yields the base
            // entry, and the literal key "Default" is the last fallback.
            get
            {
                // custom_paramの設定を優先して拾う
                if (G.TryGetFigureSearchInfoById(CustomParamId, out var info)) return info;

                // base_paramの設定を拾う
                if (G.TryGetFigureSearchInfoById(BaseParamId, out info)) return info;

                if (G.TryGetFigureSearchInfoById("Default", out info)) return info;

                // Reached only when all three lookups fail; the message carries both ids of this
                // template.
                throw new System.Collections.Generic.KeyNotFoundException("Not Found FigureSearchInfo. CustomParamId: " + CustomParamId + ", BaseParamId: " + BaseParamId);
            }
        }
        
        /// 耐性値取得
        public int GetResistanceValue(SkillElement elem)
        {
            // Starts at 0, so any element other than the four listed keeps 0 and falls through to
            // the 100 fallback.
            var valRaw = 0;
            switch (elem)
            {
                case SkillElement.Fire:
                    valRaw = FireStackValue;
                    break;
                case SkillElement.Frost:
                    valRaw = FrostStackValue;
                    break;
                case SkillElement.Lightning:
                    valRaw = LightningStackValue;
                    break;
                case SkillElement.Poison:
                    valRaw = PoisonStackValue;
                    break;
            }
            // Non-positive values mean unset: a FireStackValue of 35 returns 35, while 0 or -5
            // returns 100.
            return valRaw > 0 ? valRaw : 100;
        }

        /// <summary>
        /// G.Figuresの読み込み後に、各データを初期化する
        /// </summary>
        public static void AfterLoad()
        {
            // Must run after G.Figures is filled; templates added to it later get no LoadInit from
            // this call.
            foreach (var figure in G.Figures)
            {
                figure.LoadInit();
            }
        }

        /// <summary>
        /// Replaces BaseStatsData with a new object instead of updating it, so a reference kept to
        /// the earlier object keeps its old values. Calling it again rebuilds from the current
        /// attribute fields.
        /// </summary>
        public void LoadInit()
        {
            BaseStatsData = new StatsData(Vigour, Endurance, Strength, Dexterity, Agility, Intelligence, Wisdom);
        }

        #endregion appendtext

        /// <summary>
        /// Nested here so the enum is addressed as FigureTemplate.Types.WeightType, the name the
        /// Weight field uses.
        /// </summary>
        public static class Types
        {
            public enum WeightType
            {
                Light = 0,
                Medium = 1,
                Heavy = 2,
                Massive = 3,
            }
        }
    }
}

namespace Master
{
    /// <summary>
    /// コラボ動作の共通情報
    /// </summary>
    public sealed class CollaboInfo : global::Google.ProtocolBuffers.Message
    {
        /// <summary>
        /// Field numbers 1 to 11 follow declaration order; field 5, OwnerSyncAnimationType, is the
        /// only repeated field.
        /// </summary>
        public string CollaboKey = "";
        public string PartName = "";
        public string OwnerAnimationLayer = "";
        public string PartnerAnimationLayer = "";
        /// <summary>
        /// Being a public field, it can be set to null. MergeFrom recreates the list in that case,
        /// and WriteTo and CalcSerializedSize skip it.
        /// </summary>
        public System.Collections.Generic.List<Types.SyncAnimationType> OwnerSyncAnimationType = new System.Collections.Generic.List<Types.SyncAnimationType>();
        public string OwnerStartActionSkillId = "";
        public int EndDelayFrame = 0;
        public string OwnerEndActionSkillId = "";
        public string PartnerEndActionSkillId = "";
        public string OwnerCancelActionSkillId = "";
        public string PartnerCancelActionSkillId = "";

        private static readonly CollaboInfo defaultInstance = new CollaboInfo();

        public static CollaboInfo DefaultInstance => defaultInstance;

        /// <summary>
        /// Finish and Init are empty here, so this returns the same all-default field values as
        /// CreateEmpty.
        /// </summary>
        public static CollaboInfo CreateInstance()
        {
            var instance = new CollaboInfo();
            instance.Finish();
            return instance;
        }

        public static CollaboInfo CreateEmpty()
        {
            return new CollaboInfo();
        }

        public override void Init()
        {
        }

        public override void Finish()
        {
        }

        /// <summary>
        /// Each overload creates an instance with CreateInstance, then merges the input into it.
        /// </summary>
        public static CollaboInfo ParseFrom(byte[] data)
        {
            var instance = CreateInstance();
            instance.MergeFrom(data);
            return instance;
        }

        public static CollaboInfo ParseFrom(System.IO.Stream input)
        {
            var instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }

        public static CollaboInfo ParseFrom(global::Google.ProtocolBuffers.CodedInputStream input)
        {
            var instance = CreateInstance();
            instance.MergeFrom(input);
            return instance;
        }

        /// <summary>
        /// Uses the same tag loop as FigureTemplate. Every string uses wire type 2 (field 1 gives 1
        /// × 8 + 2 = 10), and EndDelayFrame, field 7 as a varint, gives 56.
        /// </summary>
        public override void MergeFrom(global::Google.ProtocolBuffers.CodedInputStream input)
        {
            uint tag = 0;
            while (input.ReadTag(ref tag))
            {
                switch (tag)
                {
                    case 0:
                        throw global::Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
                    case 10: input.ReadString(ref CollaboKey); break;
                    case 18: input.ReadString(ref PartName); break;
                    case 26: input.ReadString(ref OwnerAnimationLayer); break;
                    case 34: input.ReadString(ref PartnerAnimationLayer); break;
                    // Field 5 is accepted in both layouts: 40 is a single unpacked varint element
                    // (5 × 8 + 0) and 42 is a packed length-delimited run (5 × 8 + 2). The tag is
                    // passed to ReadEnumArray so it can tell the two apart.
                    case 40:
                    case 42:
                        // Elements are read into the existing list, so merging two streams appends
                        // their entries, as protobuf repeated fields do, rather than replacing
                        // them.
                        if (OwnerSyncAnimationType == null) OwnerSyncAnimationType = new System.Collections.Generic.List<Types.SyncAnimationType>();
                        input.ReadEnumArray<Types.SyncAnimationType>(tag, OwnerSyncAnimationType);
                        break;
                    case 50: input.ReadString(ref OwnerStartActionSkillId); break;
                    case 56: input.ReadInt32(ref EndDelayFrame); break;
                    case 66: input.ReadString(ref OwnerEndActionSkillId); break;
                    case 74: input.ReadString(ref PartnerEndActionSkillId); break;
                    case 82: input.ReadString(ref OwnerCancelActionSkillId); break;
                    case 90: input.ReadString(ref PartnerCancelActionSkillId); break;
                    default:
                        // Same handling as in FigureTemplate: an end-group tag returns, and any
                        // other unknown tag is skipped.
                        if (global::Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) return;
                        input.SkipField();
                        break;
                }
            }
        }

        /// <summary>
        /// Writes in ascending field number. Strings and EndDelayFrame are left out at their
        /// defaults.
        /// </summary>
        public override void WriteTo(global::Google.ProtocolBuffers.CodedOutputStream output)
        {
            if (CollaboKey != "") output.WriteString(1, CollaboKey);
            if (PartName != "") output.WriteString(2, PartName);
            if (OwnerAnimationLayer != "") output.WriteString(3, OwnerAnimationLayer);
            if (PartnerAnimationLayer != "") output.WriteString(4, PartnerAnimationLayer);
            // The only field not filtered by its value: the list goes to
            // ProtocolBuffersPatch.WriteEnumArray whenever it is non-null, even when it is empty.
            if (OwnerSyncAnimationType != null) ProtocolBuffersPatch.WriteEnumArray(output, 5, OwnerSyncAnimationType);
            if (OwnerStartActionSkillId != "") output.WriteString(6, OwnerStartActionSkillId);
            if (EndDelayFrame != 0) output.WriteInt32(7, EndDelayFrame);
            if (OwnerEndActionSkillId != "") output.WriteString(8, OwnerEndActionSkillId);
            if (PartnerEndActionSkillId != "") output.WriteString(9, PartnerEndActionSkillId);
            if (OwnerCancelActionSkillId != "") output.WriteString(10, OwnerCancelActionSkillId);
            if (PartnerCancelActionSkillId != "") output.WriteString(11, PartnerCancelActionSkillId);
        }

        public override int SerializedSize => CalcSerializedSize();

        private int CalcSerializedSize()
        {
            var size = 0;
            if (CollaboKey != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, CollaboKey);
            if (PartName != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, PartName);
            if (OwnerAnimationLayer != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, OwnerAnimationLayer);
            if (PartnerAnimationLayer != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(4, PartnerAnimationLayer);
            // Counts one tag plus one varint per element, the unpacked layout. For example, [Anim,
            // Walk] adds 2 + 2 = 4 bytes, and an empty list adds nothing.
            if (OwnerSyncAnimationType != null)
            {
                foreach (var syncType in OwnerSyncAnimationType)
                {
                    size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize(5, (int)syncType);
                }
            }
            if (OwnerStartActionSkillId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(6, OwnerStartActionSkillId);
            if (EndDelayFrame != 0) size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(7, EndDelayFrame);
            if (OwnerEndActionSkillId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(8, OwnerEndActionSkillId);
            if (PartnerEndActionSkillId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(9, PartnerEndActionSkillId);
            if (OwnerCancelActionSkillId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(10, OwnerCancelActionSkillId);
            if (PartnerCancelActionSkillId != "") size += global::Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(11, PartnerCancelActionSkillId);
            return size;
        }

        /// <summary>
        /// Nested here so the enum is addressed as CollaboInfo.Types.SyncAnimationType, the element
        /// type of OwnerSyncAnimationType.
        /// </summary>
        public static class Types
        {
            public enum SyncAnimationType
            {
                /// <summary>
                /// In the size loop every element counts, None at 0 included. Unlike the scalar
                /// fields, a list entry is not dropped for holding the default value.
                /// </summary>
                None = 0,
                Anim = 1,
                Idle = 2,
                Walk = 3,
                Dir = 4,
            }
        }
    }
}
