/*
 * Describes one status-effect template as a protocol buffer message: an id, names, a required
 * count, an update interval, enum lists of affected attributes and event conditions, and nested
 * ChangeParam and StatusEventCode messages. MergeFrom reads fields 1 to 10 from a
 * CodedInputStream, and WriteTo and CalcSerializedSize emit and measure the same fields in the
 * same order, leaving out scalars still at their defaults. After loading, AfterLoad must run so
 * that LoadInit copies the three enum lists into hash sets, because the Contains methods read only
 * those sets. UpdateFrame turns the UpdateSeconds enum into a frame count.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master
{
    
    public sealed class StatusTemplate : global::Google.ProtocolBuffers.Message {
        /// <summary>
        /// Shared static instance behind DefaultInstance; every field is public and mutable and the
        /// lists are live List objects, so changes made through it are seen by all callers.
        /// </summary>
        private static readonly global::Master.StatusTemplate defaultInstance = new StatusTemplate();
        /// <summary>
        /// CreateInstance runs Finish before returning, while CreateEmpty below skips it; both
        /// hooks are empty in this class, so the results match, and the ParseFrom overloads go
        /// through CreateInstance.
        /// </summary>
        public static StatusTemplate CreateInstance() {
            StatusTemplate result = new StatusTemplate();
            result.Finish();
            return result;
        }
        public static StatusTemplate CreateEmpty()
        {
            return new StatusTemplate();
        }
        
        public static StatusTemplate DefaultInstance {
            get { return defaultInstance; }
        }
        
        public override void Init() {
        }
        
        public override void Finish() {
        }

        /// <summary>
        /// Each ParseFrom overload starts from a fresh instance and merges into it, so the lists
        /// start empty and end up holding only the elements found in the input.
        /// </summary>
        public static StatusTemplate ParseFrom(byte[] data) {
            StatusTemplate result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static StatusTemplate ParseFrom(global::System.IO.Stream input) {
            StatusTemplate result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static StatusTemplate ParseFrom(pb::CodedInputStream input) {
            StatusTemplate result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        #region Nested Types

        public static class Types
        {
            /// <summary>
            /// Enum values are wire numbers, not seconds: One is 3 and Ten is 8, so arithmetic on
            /// the raw value gives no duration; UpdateFrame holds the real mapping.
            /// </summary>
            public enum UpdateSeconds
            {
                None = 0,
                Shortest = 1,
                Half = 2,
                One = 3, //以下は1秒刻みで表示
                Two = 4,
                Three = 5,
                Four = 6,
                Five = 7,
                Ten = 8,
            }
        }

        #endregion

        public string Id = "";
        public string Name = "";
        /// <summary>
        /// UseRequiredCount treats only values above zero as set, so 0 and negative counts both
        /// mean the count is not used.
        /// </summary>
        public int RequiredCount = 0;

        /// <summary>
        /// 性能更新タイミング
        /// </summary>
        public global::Master.StatusTemplate.Types.UpdateSeconds UpdateSeconds =
            global::Master.StatusTemplate.Types.UpdateSeconds.None;

        /// <summary>
        /// 影響する属性
        /// </summary>
        public System.Collections.Generic.List<global::Game.StatusAttributeType> Attribute = new global::System.Collections.Generic.List<global::Game.StatusAttributeType>();

        /// <summary>
        /// このイベントが通知来たらキャンセル
        /// </summary>
        public System.Collections.Generic.List<global::Game.EventCondType> CancelCondition = new global::System.Collections.Generic.List<global::Game.EventCondType>();

        /// <summary>
        /// このイベントが通知来たらアクション
        /// </summary>
        public System.Collections.Generic.List<global::Game.EventCondType> PlayActionCondition = new global::System.Collections.Generic.List<global::Game.EventCondType>();

        /// <summary>
        /// ステータス変化のパラメータ
        /// </summary>
        public System.Collections.Generic.List<global::Master.ChangeParam> Params = new global::System.Collections.Generic.List<global::Master.ChangeParam>();
        /// <summary>
        /// Nested messages under field 9, read with tag 74 (9 &lt;&lt; 3 | 2) and created through
        /// StatusEventCode.CreateInstance.
        /// </summary>
        public System.Collections.Generic.List<global::Master.StatusEventCode> Events = new global::System.Collections.Generic.List<global::Master.StatusEventCode>();
        public string DisplayName = "";
        
        public override void MergeFrom(pb::CodedInputStream input) {
            uint tag = 0;
            // ReadTag yields (field number << 3) | wire type and returns false at the end of
            // input; for example 10 is field 1 with wire type 2 (a length-delimited string) and 24
            // is field 3 with wire type 0 (a varint).
            while (input.ReadTag(ref tag))
            {
                switch(tag) {
                    // A zero tag is never a valid field key, so parsing stops with an exception.
                    case 0: {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        // An end-group tag ends this message when it is nested as a group; any
                        // other unknown tag is skipped, so fields this class does not know are
                        // dropped without error.
                        if (pb::WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        else {
                            input.SkipField();
                        }
                        break;
                    }
                    case 10: {
                        input.ReadString(ref Id);
                        break;
                    }
                    case 18: {
                        input.ReadString(ref Name);
                        break;
                    }
                    case 24: {
                        input.ReadInt32(ref RequiredCount);
                        break;
                    }
                    case 32: {
                        input.ReadEnum(ref UpdateSeconds);
                        break;
                    }
                    // Each repeated enum field accepts two tags: 42 is field 5 as a
                    // length-delimited packed block (5 << 3 | 2) and 40 is field 5 as a single
                    // varint (5 << 3 | 0), and the tag is passed along so both forms reach the
                    // same list. The null check restores the list if a caller set it to null.
                    case 42:
                    case 40: {
                        if (Attribute == null) Attribute = new System.Collections.Generic.List<global::Game.StatusAttributeType>();
                        input.ReadEnumArray(tag, Attribute);
                        break;
                    }
                    case 50:
                    case 48: {
                        if (CancelCondition == null) CancelCondition = new System.Collections.Generic.List<global::Game.EventCondType>();
                        input.ReadEnumArray(tag, CancelCondition);
                        break;
                    }
                    case 58:
                    case 56: {
                        if (PlayActionCondition == null) PlayActionCondition = new System.Collections.Generic.List<global::Game.EventCondType>();
                        input.ReadEnumArray(tag, PlayActionCondition);
                        break;
                    }
                    // Field 8 has only tag 66 (8 << 3 | 2) because embedded messages are always
                    // length-delimited; ChangeParam.CreateInstance builds each element before it
                    // is filled from the stream.
                    case 66: {
                        if (Params == null) Params = new System.Collections.Generic.List<global::Master.ChangeParam>();
                        input.ReadMessageArray(tag, Params, ChangeParam.CreateInstance);
                        break;
                    }
                    case 74: {
                        if (Events == null) Events = new System.Collections.Generic.List<global::Master.StatusEventCode>();
                        input.ReadMessageArray(tag, Events, StatusEventCode.CreateInstance);
                        break;
                    }
                    case 82: {
                        input.ReadString(ref DisplayName);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Scalars are written only when they differ from their defaults, so an empty Id or a
        /// RequiredCount of 0 produces no bytes, while the lists are handed on whenever they are
        /// non-null.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            if (Id != "") {
                output.WriteString(1, Id);
            }
            if (Name != "") {
                output.WriteString(2, Name);
            }
            if (RequiredCount != 0) {
                output.WriteInt32(3, RequiredCount);
            }
            if (UpdateSeconds != global::Master.StatusTemplate.Types.UpdateSeconds.None) {
                output.WriteEnum(4, (int) UpdateSeconds, UpdateSeconds);
            }
            // Enum lists go through ProtocolBuffersPatch.WriteEnumArray rather than a method of
            // output; field numbers 5, 6 and 7 here must match the tags 40/42, 48/50 and 56/58
            // that MergeFrom accepts.
            if (Attribute != null) {
                ProtocolBuffersPatch.WriteEnumArray(output, 5, Attribute);
            }
            if (CancelCondition != null) {
                ProtocolBuffersPatch.WriteEnumArray(output, 6, CancelCondition);
            }
            if (PlayActionCondition != null) {
                ProtocolBuffersPatch.WriteEnumArray(output, 7, PlayActionCondition);
            }
            if (Params != null) {
                output.WriteMessageArray(8, Params);
            }
            if (Events != null) {
                output.WriteMessageArray(9, Events);
            }
            if (DisplayName != "") {
                output.WriteString(10, DisplayName);
            }
        }
        
        public override int SerializedSize {
            get { return CalcSerializedSize(); }
        }
        
        /// <summary>
        /// Mirrors WriteTo field by field; when this template is nested in another message, its
        /// SerializedSize becomes that message's length prefix, so any field written there but not
        /// counted here makes the prefix disagree with the bytes.
        /// </summary>
        private int CalcSerializedSize() {

            int size = 0;
            if (Id != "") {
                size += pb::CodedOutputStream.ComputeStringSize(1, Id);
            }
            if (Name != "") {
                size += pb::CodedOutputStream.ComputeStringSize(2, Name);
            }
            if (RequiredCount != 0) {
                size += pb::CodedOutputStream.ComputeInt32Size(3, RequiredCount);
            }
            if (UpdateSeconds != global::Master.StatusTemplate.Types.UpdateSeconds.None) {
                size += pb::CodedOutputStream.ComputeEnumSize(4, (int)UpdateSeconds);
            }
            // Each enum element is counted as its own tag plus varint; for example, three
            // Attribute entries add three ComputeEnumSize(5, …) results.
            if (Attribute != null) {
                foreach (var item in Attribute)
                {
                    size += pb::CodedOutputStream.ComputeEnumSize(5, (int)item);
                }
            }
            if (CancelCondition != null) {
                foreach (var item in CancelCondition)
                {
                    size += pb::CodedOutputStream.ComputeEnumSize(6, (int)item);
                }
            }
            if (PlayActionCondition != null) {
                foreach (var item in PlayActionCondition)
                {
                    size += pb::CodedOutputStream.ComputeEnumSize(7, (int)item);
                }
            }
            if (Params != null) {
                foreach (var item in Params)
                {
                    size += pb::CodedOutputStream.ComputeMessageSize(8, item);
                }
            }
            if (Events != null) {
                foreach (var item in Events)
                {
                    size += pb::CodedOutputStream.ComputeMessageSize(9, item);
                }
            }
            if (DisplayName != "") {
                size += pb::CodedOutputStream.ComputeStringSize(10, DisplayName);
            }
            return size;
        }

        /// <summary>
        /// RequierdCountの設定が有効になっているか
        /// </summary>
        public bool UseRequiredCount => RequiredCount > 0;

        /// <summary>
        /// 更新頻度を60fpsのフレーム数として返す
        /// </summary>
        public int UpdateFrame
        {
            get
            {
                // For example, Half maps to 30 frames, half a second at 60 fps, and Two maps to
                // 120; Shortest gives 6 frames, a tenth of a second, and None gives 0.
                switch (UpdateSeconds)
                {
                    case global::Master.StatusTemplate.Types.UpdateSeconds.None: return 0;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Shortest: return 6; // Super Fast
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Half: return 30;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.One: return 60;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Two: return 120;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Three: return 180;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Four: return 240;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Five: return 300;
                    case global::Master.StatusTemplate.Types.UpdateSeconds.Ten: return 600;
                    // A value outside the declared members, such as one made by casting 9 to
                    // UpdateSeconds, lands here and throws instead of returning a frame count.
                    default:
                        throw new System.Exception();
                }
            }
        }

        /// <summary>
        /// Calls LoadInit on each template in Game.G.Statuses; until this runs, ContainsStatusType
        /// and the other lookups see empty sets and return false.
        /// </summary>
        public static void AfterLoad()
        {
            foreach (var template in Game.G.Statuses)
            {
                template.LoadInit();
            }
        }

        /// <summary>
        /// Copies the three enum lists into hash sets for constant-time lookups; duplicates
        /// collapse and running it again adds nothing new, but an element removed from a list after
        /// this call stays in its set.
        /// </summary>
        public void LoadInit()
        {
            foreach (var attr in Attribute)
            {
                attributeHashSet_.Add(attr);
            }
            foreach (var attr in CancelCondition)
            {
                cancelConditionHashSet_.Add(attr);
            }
            foreach (var attr in PlayActionCondition)
            {
                playActionConditionHashSet_.Add(attr);
            }
        }
        
        /// <summary>
        /// These read only the hash sets, not the lists, so they reflect the lists as they were
        /// when LoadInit last ran.
        /// </summary>
        public bool ContainsStatusType(Game.StatusAttributeType type) => attributeHashSet_.Contains(type);
        public bool ContainsCancelEvent(Game.EventCondType type) => cancelConditionHashSet_.Contains(type);
        public bool ContainsPlayActionEvent(Game.EventCondType type) => playActionConditionHashSet_.Contains(type);

        /// <summary>
        /// Caches filled by LoadInit; they are not serialized and MergeFrom does not touch them, so
        /// a freshly parsed template has them empty.
        /// </summary>
        private System.Collections.Generic.HashSet<Game.StatusAttributeType> attributeHashSet_ = new System.Collections.Generic.HashSet<Game.StatusAttributeType>();
        private System.Collections.Generic.HashSet<Game.EventCondType> cancelConditionHashSet_ = new System.Collections.Generic.HashSet<Game.EventCondType>();
        private System.Collections.Generic.HashSet<Game.EventCondType> playActionConditionHashSet_ = new System.Collections.Generic.HashSet<Game.EventCondType>();
        /// <summary>
        /// Static map from a change-parameter type to a display format string whose {0} placeholder
        /// takes a value; all templates share it, and it is built once when the class is
        /// initialized.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Game.ChangeParamType, string> statusParamTypeToText_ = new System.Collections.Generic.Dictionary<Game.ChangeParamType, string>()
        {
            {Game.ChangeParamType.AttackUp, "攻撃力上昇 {0}"},
            {Game.ChangeParamType.DefenseUp, "防御力上昇 {0}"},
            {Game.ChangeParamType.AttackDamageUp, "攻撃ダメージ上昇 {0}"},
            {Game.ChangeParamType.AttackDamageDown, "攻撃ダメージ減少 {0}"},
            {Game.ChangeParamType.HurtDamageUp, "被撃ダメージ上昇 {0}"},
            {Game.ChangeParamType.HurtDamageRate, "被撃ダメージ減少 {0}"},
            {Game.ChangeParamType.HealUp, "回復力上昇 {0}"},
            {Game.ChangeParamType.HealUpWithPotion, "回復薬効果上昇 {0}"},
            {Game.ChangeParamType.HitbackLevelUp, "ヒットバックレベル上昇{0}"},
            {Game.ChangeParamType.HitbackLevelDown, "ヒットバックレベル減少{0}"},
            {Game.ChangeParamType.MoveSpeedUp, "移動速度上昇 {0}"},
            {Game.ChangeParamType.MoveSpeedDown, "移動速度減少 {0}"},
            {Game.ChangeParamType.ToughnessAttackUp, "攻撃ひるみ上昇 {0}"},
            {Game.ChangeParamType.ToughnessDamageUp, "防御ひるみ上昇 {0}"},
            {Game.ChangeParamType.ToughnessDamageDown, "防御ひるみ減少 {0}"},
            {Game.ChangeParamType.BackstabAttackDamageUp, "致命攻撃ダメージ上昇 {0}"},
            {Game.ChangeParamType.HurtDamageRateByParts, "部位被ダメージ {0}"},
            {Game.ChangeParamType.SuckBloodRate, "攻撃回復 {0}"},
        };
    }

}
