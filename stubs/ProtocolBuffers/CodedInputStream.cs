// Stand-in for CodedInputStream of the game's Google.ProtocolBuffers runtime: reads the protobuf wire format from a byte array.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace Google.ProtocolBuffers
{
    // The generated code calls both ReadTag(ref tag) and ReadTag(out tag); C# cannot declare both on one
    // class, so the reader lives in this base and CodedInputStream adds the ref form.
    public abstract class CodedInputReader
    {
        readonly byte[] buffer;
        int pos, limit;
        uint lastTag;

        internal CodedInputReader(byte[] data)
        {
            buffer = data ?? Array.Empty<byte>();
            limit = buffer.Length;
        }

        /// <summary>False at the end of the input or of the enclosing message; tag 0 is returned as read, for the caller to refuse.</summary>
        public bool ReadTag(out uint tag)
        {
            if (pos == limit)
            {
                tag = lastTag = 0;
                return false;
            }
            tag = lastTag = (uint)ReadRawVarint();
            return true;
        }

        public void ReadInt32(ref int value) => value = (int)ReadRawVarint();
        public void ReadBool(ref bool value) => value = ReadRawVarint() != 0;
        public void ReadFloat(ref float value) => value = ReadRawFloat();

        public void ReadString(ref string value)
        {
            int length = ReadLength();
            value = Encoding.UTF8.GetString(buffer, pos, length);
            pos += length;
        }

        public void ReadEnum<T>(ref T value) where T : struct, Enum => value = ToEnum<T>(ReadRawVarint());

        /// <summary>Merges one length-delimited message into the given instance.</summary>
        public void ReadMessage(Message message)
        {
            int length = ReadLength();
            int outerLimit = limit;
            limit = pos + length;
            message.MergeFrom((CodedInputStream)this);
            CheckAtLimit();
            limit = outerLimit;
        }

        // Repeated fields: one element per tag, or a packed run when the tag is length-delimited.
        public void ReadInt32Array(uint tag, ICollection<int> list) => ReadArray(tag, list, () => (int)ReadRawVarint());
        public void ReadBoolArray(uint tag, ICollection<bool> list) => ReadArray(tag, list, () => ReadRawVarint() != 0);
        public void ReadFloatArray(uint tag, ICollection<float> list) => ReadArray(tag, list, ReadRawFloat);
        public void ReadEnumArray<T>(uint tag, ICollection<T> list) where T : struct, Enum => ReadArray(tag, list, () => ToEnum<T>(ReadRawVarint()));

        public void ReadStringArray(uint tag, ICollection<string> list)
        {
            string value = null;
            ReadString(ref value);
            list.Add(value);
        }

        public void ReadMessageArray<T>(uint tag, ICollection<T> list, Func<T> create) where T : Message
        {
            T message = create();
            ReadMessage(message);
            list.Add(message);
        }

        /// <summary>Skips the field of the last tag read; false, without skipping, for an end-group tag.</summary>
        public bool SkipField()
        {
            switch (WireFormat.GetTagWireType(lastTag))
            {
                case WireFormat.Varint: ReadRawVarint(); return true;
                case WireFormat.Fixed64: Skip(8); return true;
                case WireFormat.LengthDelimited: Skip(ReadLength()); return true;
                case WireFormat.Fixed32: Skip(4); return true;
                case WireFormat.EndGroup: return false;
                case WireFormat.StartGroup:
                    uint startTag = lastTag;
                    uint endTag = WireFormat.MakeTag(WireFormat.GetTagFieldNumber(startTag), WireFormat.EndGroup);
                    while (true)
                    {
                        if (!ReadTag(out uint tag)) throw InvalidProtocolBufferException.Truncated();
                        if (tag == 0) throw InvalidProtocolBufferException.InvalidTag();
                        if (tag == endTag) return true;
                        if (!SkipField()) throw InvalidProtocolBufferException.InvalidEndTag();
                    }
                default: throw InvalidProtocolBufferException.InvalidWireType();
            }
        }

        public void SkipLastField()
        {
            if (!SkipField()) throw InvalidProtocolBufferException.InvalidEndTag();
        }

        /// <summary>A message that stopped on an end-group tag before its end is refused.</summary>
        internal void CheckAtLimit()
        {
            if (pos != limit) throw InvalidProtocolBufferException.InvalidEndTag();
        }

        void ReadArray<T>(uint tag, ICollection<T> list, Func<T> read)
        {
            if (WireFormat.GetTagWireType(tag) != WireFormat.LengthDelimited)
            {
                list.Add(read());
                return;
            }
            int length = ReadLength();
            int outerLimit = limit;
            limit = pos + length;
            while (pos < limit) list.Add(read());
            limit = outerLimit;
        }

        static T ToEnum<T>(ulong raw) where T : struct, Enum => (T)Enum.ToObject(typeof(T), (int)raw);

        int ReadLength()
        {
            ulong length = ReadRawVarint();
            if (length > (ulong)(limit - pos)) throw InvalidProtocolBufferException.Truncated();
            return (int)length;
        }

        void Skip(int count)
        {
            if (count > limit - pos) throw InvalidProtocolBufferException.Truncated();
            pos += count;
        }

        ulong ReadRawVarint()
        {
            ulong result = 0;
            for (int shift = 0; shift < 70; shift += 7)
            {
                if (pos == limit) throw InvalidProtocolBufferException.Truncated();
                byte b = buffer[pos++];
                result |= (ulong)(b & 0x7F) << shift;
                if (b < 0x80) return result;
            }
            throw InvalidProtocolBufferException.MalformedVarint();
        }

        float ReadRawFloat()
        {
            Skip(4);
            return BinaryPrimitives.ReadSingleLittleEndian(buffer.AsSpan(pos - 4));
        }
    }

    public sealed class CodedInputStream : CodedInputReader
    {
        internal CodedInputStream(byte[] data) : base(data) { }

        public bool ReadTag(ref uint tag) => ReadTag(out tag);
    }
}
