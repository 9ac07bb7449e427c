/*
 * Stores two integer counters, DeathCount and InfightCount, as a protocol buffer message with the
 * usual parse, merge, write and size operations. Each ParseFrom overload starts from a fresh
 * CreateInstance object and merges the input into it, so a counter missing from the input stays 0.
 * WriteTo omits zero counters, and CalcSerializedSize counts exactly the fields WriteTo emits. The
 * read-only interface members return the live field values.
 */
using Google.ProtocolBuffers;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>ゲームデータ管理クラス</summary>
    public sealed class FigureRecord : Google.ProtocolBuffers.Message, IReadOnlyFigureRecord
    {
        public int DeathCount = 0;
        public int InfightCount = 0;
        
        private static readonly FigureRecord defaultInstance = new FigureRecord();
        public FigureRecord() { }

        public static FigureRecord CreateInstance()
        {
            FigureRecord result = new FigureRecord();
            result.Finish();
            return result;
        }
        public static FigureRecord CreateEmpty() { return new FigureRecord(); }
        public static FigureRecord DefaultInstance { get { return defaultInstance; } }
        public override void Init() { }
        public override void Finish() { }

        public static FigureRecord ParseFrom(byte[] data)
        {
            FigureRecord result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static FigureRecord ParseFrom(Stream input)
        {
            FigureRecord result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }
        public static FigureRecord ParseFrom(CodedInputStream input)
        {
            FigureRecord result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Loops until the input runs out or an end-group tag is met. Existing values are kept for
        /// any field the input does not carry.
        /// </summary>
        public override void MergeFrom(CodedInputStream input)
        {
            uint tag = 0;
            while (input.ReadTag(ref tag))
            {
                switch (tag)
                {
                    // Zero is not a legal tag, so the merge aborts with an exception.
                    case 0: throw InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (WireFormat.IsEndGroupTag(tag))
                            return;
                        // Fields with unrecognised tags are skipped and dropped, so they are not
                        // written back later.
                        input.SkipField();
                        break;
                    // Tags 8 and 16 are fields 1 and 2, both varints (field number shifted left by
                    // three, wire type 0).
                    case 8: { input.ReadInt32(ref this.DeathCount); break; }
                    case 16: { input.ReadInt32(ref this.InfightCount); break; }
                }
            }
        }

        public override void WriteTo(CodedOutputStream output)
        {
            // A zero counter is not written, so the reader ends up with 0 through its default.
            if (DeathCount != 0)
            {
                output.WriteInt32(1, DeathCount);
            }
            if (InfightCount != 0)
            {
                output.WriteInt32(2, InfightCount);
            }
        }
        public override int SerializedSize { get { return CalcSerializedSize(); } }

        /// <summary>
        /// Counts only the non-zero counters, in step with WriteTo, so SerializedSize equals the
        /// bytes WriteTo produces.
        /// </summary>
        private int CalcSerializedSize()
        {
            int size = 0;
            if (DeathCount != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(1, DeathCount);
            }
            if (InfightCount != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(2, InfightCount);
            }
            return size;
        }

        int IReadOnlyFigureRecord.DeathCount => DeathCount;
        int IReadOnlyFigureRecord.InfightCount => InfightCount;
    }
}
