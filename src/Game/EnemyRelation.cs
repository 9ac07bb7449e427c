/*
 * Holds one enemy relation, a string ParamId and a Hostility flag, as a protocol buffer message
 * that can be parsed from bytes, a stream or a coded stream and written back. Every ParseFrom
 * overload builds a fresh instance through CreateInstance and then merges the input into it, so a
 * field absent from the input keeps its default. WriteTo and CalcSerializedSize skip the same
 * default values and must be changed together. The explicit interface members expose the two
 * fields read-only.
 */
using Google.ProtocolBuffers;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>敵とのリレーション管理クラス</summary>
    public sealed class EnemyRelation : Google.ProtocolBuffers.Message, IReadOnlyEnemyRelation
    {
        public string ParamId = "";
        public bool Hostility = false;

        /// <summary>
        /// Single static instance handed out by every DefaultInstance call.
        /// </summary>
        private static readonly EnemyRelation defaultInstance = new EnemyRelation();
        public EnemyRelation() { }

        public static EnemyRelation CreateInstance()
        {
            EnemyRelation result = new EnemyRelation();
            result.Finish();
            return result;
        }
        public static EnemyRelation CreateEmpty() { return new EnemyRelation(); }
        public static EnemyRelation DefaultInstance { get { return defaultInstance; } }
        public override void Init() { }
        public override void Finish() { }

        public static EnemyRelation ParseFrom(byte[] data)
        {
            EnemyRelation result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static EnemyRelation ParseFrom(Stream input)
        {
            EnemyRelation result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }
        public static EnemyRelation ParseFrom(CodedInputStream input)
        {
            EnemyRelation result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Reads tags until the input ends or an end-group tag closes an enclosing group. Fields
        /// are not reset first, so merging into an existing object overwrites only the fields
        /// present in the input.
        /// </summary>
        public override void MergeFrom(CodedInputStream input)
        {
            uint tag = 0;
            while (input.ReadTag(ref tag))
            {
                switch (tag)
                {
                    // A tag of zero is never valid on the wire, so parsing stops with an
                    // exception.
                    case 0: throw InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (WireFormat.IsEndGroupTag(tag))
                            return;
                        // Unknown fields are skipped and not stored, so a later WriteTo does not
                        // reproduce them.
                        input.SkipField();
                        break;
                    // Tag 10 is field 1 with the length-delimited wire type (1 << 3 | 2). Tag 16
                    // is field 2 as a varint (2 << 3 | 0).
                    case 10: { input.ReadString(ref this.ParamId); break; }
                    case 16: { input.ReadBool(ref this.Hostility); break; }
                }
            }
        }

        public override void WriteTo(CodedOutputStream output)
        {
            // An empty ParamId and a false Hostility are left out, so a reader merging this
            // message sees them at their defaults.
            if (ParamId != "")
            {
                output.WriteString(1, ParamId);
            }
            if (Hostility != false)
            {
                output.WriteBool(2, Hostility);
            }
        }
        public override int SerializedSize { get { return CalcSerializedSize(); } }

        /// <summary>
        /// Mirrors WriteTo field by field. A field counted here but not written there, or the
        /// reverse, gives a size that disagrees with the bytes produced.
        /// </summary>
        private int CalcSerializedSize()
        {
            int size = 0;
            if (ParamId != "")
            {
                size += CodedOutputStream.ComputeStringSize(1, ParamId);
            }
            if (Hostility != false)
            {
                size += CodedOutputStream.ComputeBoolSize(2, Hostility);
            }
            return size;
        }

        string IReadOnlyEnemyRelation.ParamId => ParamId;
        bool IReadOnlyEnemyRelation.Hostility => Hostility;
    }
}
