/*
 * Holds one action skill definition as a protocol buffer message with public fields. MergeFrom
 * reads wire tags into the fields. WriteTo emits them in field-number order and skips scalars at
 * their defaults, and CalcSerializedSize has to predict exactly the bytes WriteTo produces. The
 * ParseFrom overloads create a fresh instance through CreateInstance and merge the input into it.
 * The helper members after the wire methods read these fields at game time: they substitute
 * defaults for empty condition and hit-scope lists and pick one of the three skill event lists by
 * kind.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
    public sealed class ActionSkillTemplate : pb::Message {
        /// <summary>
        /// Calls Finish after construction. Finish is empty here, so the result matches
        /// CreateEmpty, but every ParseFrom overload goes through this path.
        /// </summary>
        public static ActionSkillTemplate CreateInstance() {
            ActionSkillTemplate result = new ActionSkillTemplate();
            result.Finish();
            return result;
        }

        public static ActionSkillTemplate CreateEmpty() {
            return new ActionSkillTemplate();
        }

        /// <summary>
        /// Returns one static instance shared by every caller. All fields are public and mutable,
        /// so writing to it changes what every other user of DefaultInstance sees.
        /// </summary>
        public static ActionSkillTemplate DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        /// <summary>
        /// Each ParseFrom starts from a new instance, so its lists begin empty and after the merge
        /// hold only what the input contained.
        /// </summary>
        public static ActionSkillTemplate ParseFrom(byte[] data) {
            ActionSkillTemplate result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static ActionSkillTemplate ParseFrom(pb::CodedInputStream input) {
            ActionSkillTemplate result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static ActionSkillTemplate ParseFrom(global::System.IO.Stream input) {
            ActionSkillTemplate result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// String fields default to the empty string, which WriteTo treats as absent, so an empty
        /// Id and a missing Id read back the same.
        /// </summary>
        public string Id = "";

        public string Name = "";

        /// <summary>
        /// 発動条件
        /// </summary>
        public System.Collections.Generic.List<ActionCondCode> ActionCond = new System.Collections.Generic.List<ActionCondCode>();

        /// <summary>
        /// Like the other int fields, zero is the default, is never written, and reads back as zero
        /// when absent from the input.
        /// </summary>
        public int ActionFrame = 0;

        public int RecoveryFrame = 0;

        public int NextActionStartFrame = 0;

        public int HitInvincibleFrame = 0;

        /// <summary>
        /// アニメーション補間再生時間（秒）
        /// </summary>
        public float AnimationTransitionSeconds = 0f;

        public string AnimationLayer = "";

        public string Animation = "";

        /// <summary>
        /// Read with ReadStringArray and sized one tag per element. HitScopePatternIdsOrDefault
        /// supplies a fallback when this list fails its Valid() check.
        /// </summary>
        public System.Collections.Generic.List<string> HitScopePatternIds = new System.Collections.Generic.List<string>();

        public int MaxHitCount = 0;

        public int MaxHurtCount = 0;

        /// <summary>
        /// ColliderNameType
        /// </summary>
        public System.Collections.Generic.List<string> Colliders = new System.Collections.Generic.List<string>();

        /// <summary>
        /// HumanBodyBonesに由来する文字列のコレクション
        /// </summary>
        public System.Collections.Generic.List<string> HitParts = new System.Collections.Generic.List<string>();

        /// <summary>
        /// コード動作再生リスト
        /// </summary>
        public System.Collections.Generic.List<Game.SkillEventCode> PlaySkillEvents = new System.Collections.Generic.List<Game.SkillEventCode>();

        /// <summary>
        /// GetSkillEvents returns this list for OnHitPlaySkillEventCode. IsDamage does not look at
        /// it.
        /// </summary>
        public System.Collections.Generic.List<Game.SkillEventCode> OnHitPlaySkillEvents = new System.Collections.Generic.List<Game.SkillEventCode>();

        /// <summary>
        /// This is the only list IsDamage inspects for Damage and DamageByRate events.
        /// </summary>
        public System.Collections.Generic.List<Game.SkillEventCode> OnHitSkillEvents = new System.Collections.Generic.List<Game.SkillEventCode>();

        /// <summary>
        /// 武器エフェクト
        /// </summary>
        public string WeaponEffectId = "";

        /// <summary>
        /// 消費スタミナ量
        /// </summary>
        public int ConsumeStamina = 0;

        /// <summary>
        /// 返却対象のダメージ属性（スキル属性）
        /// </summary>
        public Game.SkillAttributeType SkillAttribute = Game.SkillAttributeType.NoneSkillAttributeType;

        /// <summary>
        /// 体幹に与えるダメージ
        /// </summary>
        public int ToughnessValue = 0;

        /// <summary>
        /// Reads tags until the stream ends. Each case value is the whole wire tag: the field
        /// number shifted left three bits plus the wire type. For example, 10 is field 1 with wire
        /// type 2 (a length-delimited string), and 69 is field 8 with wire type 5 (a fixed 32-bit
        /// float).
        /// </summary>
        public override void MergeFrom(pb::CodedInputStream input) {
            uint tag = 0;
            int fieldNumber = 0;
            while (input.ReadTag(ref tag)) {
                switch (tag) {
                    // A zero tag is never valid in the format, so it raises InvalidTag instead of
                    // being skipped.
                    case 0: {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        // An end-group tag ends this message when it is embedded as a group. Any
                        // other unrecognized tag is skipped, so input carrying extra field numbers
                        // still parses.
                        if (pb::WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }

                    // Scalar reads overwrite the field, so if a field appears twice the last value
                    // wins.
                    case 10: {
                        input.ReadString(ref Id);
                        break;
                    }
                    case 18: {
                        input.ReadString(ref Name);
                        break;
                    }
                    case 26: {
                        // Repeated fields are appended to, not replaced, so merging into an
                        // instance that already holds entries accumulates them. The null check
                        // only matters if someone assigned null to the field.
                        if (ActionCond == null) ActionCond = new System.Collections.Generic.List<ActionCondCode>();
                        input.ReadMessageArray<ActionCondCode>(tag, ActionCond, ActionCondCode.CreateInstance);
                        break;
                    }
                    case 32: {
                        input.ReadInt32(ref ActionFrame);
                        break;
                    }
                    case 40: {
                        input.ReadInt32(ref RecoveryFrame);
                        break;
                    }
                    case 48: {
                        input.ReadInt32(ref NextActionStartFrame);
                        break;
                    }
                    case 56: {
                        input.ReadInt32(ref HitInvincibleFrame);
                        break;
                    }
                    // The float is read as four raw bytes (wire type 5), unlike the varint int
                    // fields around it.
                    case 69: {
                        input.ReadFloat(ref AnimationTransitionSeconds);
                        break;
                    }
                    case 74: {
                        input.ReadString(ref AnimationLayer);
                        break;
                    }
                    case 82: {
                        input.ReadString(ref Animation);
                        break;
                    }
                    case 90: {
                        if (HitScopePatternIds == null) HitScopePatternIds = new System.Collections.Generic.List<string>();
                        input.ReadStringArray(tag, HitScopePatternIds);
                        break;
                    }
                    case 96: {
                        input.ReadInt32(ref MaxHitCount);
                        break;
                    }
                    case 104: {
                        input.ReadInt32(ref MaxHurtCount);
                        break;
                    }
                    case 114: {
                        if (Colliders == null) Colliders = new System.Collections.Generic.List<string>();
                        input.ReadStringArray(tag, Colliders);
                        break;
                    }
                    case 122: {
                        if (HitParts == null) HitParts = new System.Collections.Generic.List<string>();
                        input.ReadStringArray(tag, HitParts);
                        break;
                    }
                    // From field 16 on, the tag needs two varint bytes, so the case values exceed
                    // 127: 130 is 16 shifted left by three plus wire type 2.
                    case 130: {
                        if (PlaySkillEvents == null) PlaySkillEvents = new System.Collections.Generic.List<Game.SkillEventCode>();
                        input.ReadMessageArray<Game.SkillEventCode>(tag, PlaySkillEvents, Game.SkillEventCode.CreateInstance);
                        break;
                    }
                    case 138: {
                        if (OnHitPlaySkillEvents == null) OnHitPlaySkillEvents = new System.Collections.Generic.List<Game.SkillEventCode>();
                        input.ReadMessageArray<Game.SkillEventCode>(tag, OnHitPlaySkillEvents, Game.SkillEventCode.CreateInstance);
                        break;
                    }
                    case 146: {
                        if (OnHitSkillEvents == null) OnHitSkillEvents = new System.Collections.Generic.List<Game.SkillEventCode>();
                        input.ReadMessageArray<Game.SkillEventCode>(tag, OnHitSkillEvents, Game.SkillEventCode.CreateInstance);
                        break;
                    }
                    case 154: {
                        input.ReadString(ref WeaponEffectId);
                        break;
                    }
                    case 160: {
                        input.ReadInt32(ref ConsumeStamina);
                        break;
                    }
                    // 168 is field 21 with wire type 0, and ReadEnum stores the varint into the
                    // enum field.
                    case 168: {
                        input.ReadEnum(ref SkillAttribute);
                        break;
                    }
                    case 176: {
                        input.ReadInt32(ref ToughnessValue);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes fields in ascending field-number order and skips each scalar at its default
        /// (empty string, 0, 0f, NoneSkillAttributeType). Those defaults never reach the output and
        /// read back from the field initializers. Lists are skipped only when null.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            if (Id != "") {
                output.WriteString(1, Id);
            }
            if (Name != "") {
                output.WriteString(2, Name);
            }
            if (ActionCond != null) {
                output.WriteMessageArray(3, ActionCond);
            }
            if (ActionFrame != 0) {
                output.WriteInt32(4, ActionFrame);
            }
            if (RecoveryFrame != 0) {
                output.WriteInt32(5, RecoveryFrame);
            }
            if (NextActionStartFrame != 0) {
                output.WriteInt32(6, NextActionStartFrame);
            }
            if (HitInvincibleFrame != 0) {
                output.WriteInt32(7, HitInvincibleFrame);
            }
            // Negative zero compares equal to 0f and is omitted, while NaN is unequal to 0f and is
            // written.
            if (AnimationTransitionSeconds != 0f) {
                output.WriteFloat(8, AnimationTransitionSeconds);
            }
            if (AnimationLayer != "") {
                output.WriteString(9, AnimationLayer);
            }
            if (Animation != "") {
                output.WriteString(10, Animation);
            }
            if (HitScopePatternIds != null) {
                output.WriteStringArray(11, HitScopePatternIds);
            }
            if (MaxHitCount != 0) {
                output.WriteInt32(12, MaxHitCount);
            }
            if (MaxHurtCount != 0) {
                output.WriteInt32(13, MaxHurtCount);
            }
            if (Colliders != null) {
                output.WriteStringArray(14, Colliders);
            }
            if (HitParts != null) {
                output.WriteStringArray(15, HitParts);
            }
            if (PlaySkillEvents != null) {
                output.WriteMessageArray(16, PlaySkillEvents);
            }
            if (OnHitPlaySkillEvents != null) {
                output.WriteMessageArray(17, OnHitPlaySkillEvents);
            }
            if (OnHitSkillEvents != null) {
                output.WriteMessageArray(18, OnHitSkillEvents);
            }
            if (WeaponEffectId != "") {
                output.WriteString(19, WeaponEffectId);
            }
            if (ConsumeStamina != 0) {
                output.WriteInt32(20, ConsumeStamina);
            }
            // The enum is written as its integer value. NoneSkillAttributeType matches the
            // initializer and is left out.
            if (SkillAttribute != Game.SkillAttributeType.NoneSkillAttributeType) {
                output.WriteEnum(21, (int) SkillAttribute, SkillAttribute);
            }
            if (ToughnessValue != 0) {
                output.WriteInt32(22, ToughnessValue);
            }
        }

        /// <summary>
        /// Recomputed on every access with no cache, so each read walks all the lists.
        /// </summary>
        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// Must mirror WriteTo field for field: every condition here pairs with one there. A field
        /// added to one method but not the other gives a size that disagrees with the written
        /// bytes. Lists are summed per element, each counted with its own tag and payload.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if (Id != "") {
                size += pb::CodedOutputStream.ComputeStringSize(1, Id);
            }
            if (Name != "") {
                size += pb::CodedOutputStream.ComputeStringSize(2, Name);
            }
            if (ActionCond != null) {
                foreach (ActionCondCode element in ActionCond) {
                    size += pb::CodedOutputStream.ComputeMessageSize(3, element);
                }
            }
            if (ActionFrame != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(4, ActionFrame);
            }
            if (RecoveryFrame != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(5, RecoveryFrame);
            }
            if (NextActionStartFrame != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(6, NextActionStartFrame);
            }
            if (HitInvincibleFrame != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(7, HitInvincibleFrame);
            }
            if (AnimationTransitionSeconds != 0f) {
                size += pb::CodedOutputStream.ComputeFloatSize(8, AnimationTransitionSeconds);
            }
            if (AnimationLayer != "") {
                size += pb::CodedOutputStream.ComputeStringSize(9, AnimationLayer);
            }
            if (Animation != "") {
                size += pb::CodedOutputStream.ComputeStringSize(10, Animation);
            }
            if (HitScopePatternIds != null) {
                foreach (string element in HitScopePatternIds) {
                    size += pb::CodedOutputStream.ComputeStringSize(11, element);
                }
            }
            if (MaxHitCount != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(12, MaxHitCount);
            }
            if (MaxHurtCount != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(13, MaxHurtCount);
            }
            if (Colliders != null) {
                foreach (string element in Colliders) {
                    size += pb::CodedOutputStream.ComputeStringSize(14, element);
                }
            }
            if (HitParts != null) {
                foreach (string element in HitParts) {
                    size += pb::CodedOutputStream.ComputeStringSize(15, element);
                }
            }
            if (PlaySkillEvents != null) {
                foreach (Game.SkillEventCode element in PlaySkillEvents) {
                    size += pb::CodedOutputStream.ComputeMessageSize(16, element);
                }
            }
            if (OnHitPlaySkillEvents != null) {
                foreach (Game.SkillEventCode element in OnHitPlaySkillEvents) {
                    size += pb::CodedOutputStream.ComputeMessageSize(17, element);
                }
            }
            if (OnHitSkillEvents != null) {
                foreach (Game.SkillEventCode element in OnHitSkillEvents) {
                    size += pb::CodedOutputStream.ComputeMessageSize(18, element);
                }
            }
            if (WeaponEffectId != "") {
                size += pb::CodedOutputStream.ComputeStringSize(19, WeaponEffectId);
            }
            if (ConsumeStamina != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(20, ConsumeStamina);
            }
            if (SkillAttribute != Game.SkillAttributeType.NoneSkillAttributeType) {
                size += pb::CodedOutputStream.ComputeEnumSize(21, (int) SkillAttribute);
            }
            if (ToughnessValue != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(22, ToughnessValue);
            }
            return size;
        }

        /// <summary>
        /// Expression-bodied, so each access builds a new one-element list holding a condition of
        /// frame type Action. Callers may modify the returned list without affecting later calls.
        /// </summary>
        public static System.Collections.Generic.List<ActionCondCode> DefaultActionCond => new System.Collections.Generic.List<ActionCondCode>() {
            new ActionCondCode {
                Type = ActionCondCode.Types.FrameType.Action
            }
        };

        /// <summary>
        /// Checks WeaponEffectId for null or empty. WeaponEffect performs its lookup whatever the
        /// id holds, so test this first when the id may be blank.
        /// </summary>
        public bool IsValidWeaponEffect {
            get => !string.IsNullOrEmpty(WeaponEffectId);
        }

        /// <summary>
        /// Performs a lookup through Game.G.FindEffectPresetById on each access; nothing is cached
        /// on this object.
        /// </summary>
        public EffectPreset WeaponEffect {
            get => Game.G.FindEffectPresetById(WeaponEffectId, true);
        }

        public bool IsValidMaxHitCount {
            get => MaxHitCount == 0;
        }

        /// <summary>
        /// True when any entry in OnHitSkillEvents has type Damage or DamageByRate. PlaySkillEvents
        /// and OnHitPlaySkillEvents are not consulted.
        /// </summary>
        public bool IsDamage {
            get => OnHitSkillEvents.AnyFast(ev => ev.Type == Game.SkillEventType.Damage || ev.Type == Game.SkillEventType.DamageByRate);
        }

        /// <summary>
        /// Takes the first PlaySkillEvents entry of type SetCooldown, divides its ActiveF by
        /// GameSetting.Frame and truncates to int. With no such event, the null-conditional chain
        /// yields 0. For example, ActiveF 95 with GameSetting.Frame at 30 would give 3.
        /// </summary>
        public int CooldownSeconds {
            get {
                var ev = PlaySkillEvents.Find(e => e.Type == Game.SkillEventType.SetCooldown);
                return (int)(ev?.ActiveF / GameSetting.Frame ?? 0);
            }
        }

        /// <summary>
        /// Treats SkillAttribute as a bit set and returns true when it shares at least one bit with
        /// type. A type with no bits set gives false.
        /// </summary>
        public bool ContainsSkillAttribute(Game.SkillAttributeType type)
            => (SkillAttribute & type) != 0;

        /// <summary>
        /// When ActionCond has entries, the live field is returned and edits to it change this
        /// template. When it is empty, the result is a freshly built one-condition default list.
        /// </summary>
        public System.Collections.Generic.List<ActionCondCode> GetActionCond() {
            if (ActionCond.Count > 0) {
                return ActionCond;
            } else {
                return DefaultActionCond;
            }
        }

        /// <summary>
        /// A single static list shared by all instances. HitScopePatternIdsOrDefault hands it out
        /// directly, so callers must not modify what that property returns.
        /// </summary>
        public static System.Collections.Generic.List<string> DefaultHitScopePatternId = new System.Collections.Generic.List<string>() {
            "Default"
        };

        /// <summary>
        /// Returns HitScopePatternIds when it passes the Valid() extension check, otherwise the
        /// shared default list with its one entry.
        /// </summary>
        public System.Collections.Generic.List<string> HitScopePatternIdsOrDefault {
            get {
                return HitScopePatternIds.Valid() ? HitScopePatternIds : DefaultHitScopePatternId;
            }
        }
        
        /// <summary>
        /// Maps each SkillEventCodeType to the matching live list rather than a copy. Any other
        /// enum value throws a plain System.Exception.
        /// </summary>
        public System.Collections.Generic.List<Game.SkillEventCode> GetSkillEvents(SkillEventCodeType skillEventCodeType) {
            switch (skillEventCodeType) {
                case SkillEventCodeType.PlaySkillEventCode: return PlaySkillEvents;
                case SkillEventCodeType.OnHitPlaySkillEventCode: return OnHitPlaySkillEvents;
                case SkillEventCodeType.OnHitSkillEventCode: return OnHitSkillEvents;
                default: throw new System.Exception("SkillEventCodeType that does not exist.");
            }
        }
        
        /// <summary>
        /// Created without calling Finish, as CreateEmpty does. This makes no difference while
        /// Finish is empty.
        /// </summary>
        private static readonly ActionSkillTemplate defaultInstance = new ActionSkillTemplate();
    }
}
