/*
 * Defines a small protocol-buffer message that pairs a hitback level with a stamina cost and a
 * reaction flag. FigureConfig keeps a list of these, numbered 9, and creates each entry through
 * CreateInstance while parsing. MergeFrom, WriteTo and CalcSerializedSize work together as in the
 * other messages: read by tag, write only non-default fields, and count exactly what WriteTo
 * emits.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace BasicRule {
  #region Messages

  public sealed class GuardHitbackConsumeStamina : pb::Message {
    /// <summary>
    /// Shared by every caller of DefaultInstance; changing its public fields changes what all of
    /// them see.
    /// </summary>
    private static readonly GuardHitbackConsumeStamina defaultInstance = new GuardHitbackConsumeStamina();
    
        /// <summary>
        /// NoneHitbackLevel is the default, so an entry at that level writes no field 1.
        /// </summary>
        public Game.HitbackLevel HitbackLevel = Game.HitbackLevel.NoneHitbackLevel;
        /// <summary>
        /// Written only when non-zero; a negative cost still serialises, as a 10-byte varint.
        /// </summary>
        public int ConsumeStamina = 0;
        public bool UseReaction = false;
        

        public GuardHitbackConsumeStamina() {
    }

        /// <summary>
        /// Used as the element factory when FigureConfig reads its list; Finish is empty here.
        /// </summary>
        public static GuardHitbackConsumeStamina CreateInstance() {
            GuardHitbackConsumeStamina result = new GuardHitbackConsumeStamina();
            result.Finish();
            return result;
        }

        public static GuardHitbackConsumeStamina CreateEmpty() {
            return new GuardHitbackConsumeStamina();
        }

        public static GuardHitbackConsumeStamina DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static GuardHitbackConsumeStamina ParseFrom(byte[] data) {
            GuardHitbackConsumeStamina result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static GuardHitbackConsumeStamina ParseFrom(global::System.IO.Stream input) {
            GuardHitbackConsumeStamina result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static GuardHitbackConsumeStamina ParseFrom(pb::CodedInputStream input) {
            GuardHitbackConsumeStamina result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Tags 8, 16 and 24 are fields 1, 2 and 3, all varints; the enum, int32 and bool share
        /// that wire type.
        /// </summary>
        public override void MergeFrom( pb::CodedInputStream input) {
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
                    case 8:
                        {
                        input.ReadEnum(ref HitbackLevel);
                            break;
                        }
                        case 16:
                        {
                            input.ReadInt32(ref ConsumeStamina);
                            break;
                        }
                        case 24:
                        {
                            input.ReadBool(ref UseReaction);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Example: level left at NoneHitbackLevel, ConsumeStamina 30 and UseReaction true emit
        /// field 2 (two bytes) and field 3 (two bytes), and nothing for field 1.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            if(HitbackLevel != Game.HitbackLevel.NoneHitbackLevel) {
                output.WriteEnum(1, (int)HitbackLevel, HitbackLevel);
            }
            if(ConsumeStamina != 0) {
                output.WriteInt32(2, ConsumeStamina);
            }
            if(UseReaction != false) {
                output.WriteBool(3, UseReaction);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// Uses the same conditions as WriteTo, so the example above reports 2 + 2 = 4 bytes.
        /// </summary>
        private int CalcSerializedSize() {
            int statsSize = 0;
            if(HitbackLevel != Game.HitbackLevel.NoneHitbackLevel) {
                statsSize += pb::CodedOutputStream.ComputeEnumSize(1, (int)HitbackLevel);
            }
            if(ConsumeStamina != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(2, ConsumeStamina);
            }
            if(UseReaction != false) {
                statsSize += pb::CodedOutputStream.ComputeBoolSize(3, UseReaction);
            }

            return statsSize;
        }

    }

    #endregion

}

#endregion Designer generated code
