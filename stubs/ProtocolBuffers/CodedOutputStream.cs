// Stand-in for CodedOutputStream of the game's Google.ProtocolBuffers runtime: writes the protobuf wire format; repeated fields unpacked.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Google.ProtocolBuffers
{
    public sealed class CodedOutputStream
    {
        readonly Stream output;

        /// <summary>
        /// Writes go straight to the stream with no buffer, so there is no Flush. The port's
        /// CodedOutputStream is made through CreateInstance, buffers its output and must be
        /// flushed.
        /// </summary>
        internal CodedOutputStream(Stream output) => this.output = output;

        public void WriteInt32(int fieldNumber, int value)
        {
            WriteTag(fieldNumber, WireFormat.Varint);
            WriteRawVarint((ulong)(long)value);
        }

        public void WriteEnum(int fieldNumber, int value, object rawValue) => WriteInt32(fieldNumber, value);

        public void WriteBool(int fieldNumber, bool value)
        {
            WriteTag(fieldNumber, WireFormat.Varint);
            output.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void WriteFloat(int fieldNumber, float value)
        {
            WriteTag(fieldNumber, WireFormat.Fixed32);
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteSingleLittleEndian(bytes, value);
            output.Write(bytes);
        }

        public void WriteString(int fieldNumber, string value)
        {
            WriteTag(fieldNumber, WireFormat.LengthDelimited);
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WriteRawVarint((ulong)bytes.Length);
            output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The length prefix is the message's SerializedSize, so it must agree with its WriteTo.</summary>
        public void WriteMessage(int fieldNumber, Message value)
        {
            WriteTag(fieldNumber, WireFormat.LengthDelimited);
            int size = value.SerializedSize;
            WriteRawVarint((ulong)size);
            // Reading Position needs a stream that supports it, and a non-seekable stream such as
            // a network stream throws NotSupportedException. The port's WriteMessage neither needs
            // this nor checks the written length against SerializedSize.
            long start = output.Position;
            value.WriteTo(this);
            if (output.Position - start != size)
                throw new InvalidOperationException($"{value.GetType()}: SerializedSize {size} disagrees with the {output.Position - start} bytes WriteTo wrote.");
        }

        public void WriteInt32Array(int fieldNumber, IEnumerable<int> list) { foreach (var v in list) WriteInt32(fieldNumber, v); }
        public void WriteBoolArray(int fieldNumber, IEnumerable<bool> list) { foreach (var v in list) WriteBool(fieldNumber, v); }
        public void WriteFloatArray(int fieldNumber, IEnumerable<float> list) { foreach (var v in list) WriteFloat(fieldNumber, v); }
        public void WriteStringArray(int fieldNumber, IEnumerable<string> list) { foreach (var v in list) WriteString(fieldNumber, v); }
        public void WriteMessageArray<T>(int fieldNumber, IEnumerable<T> list) where T : Message { foreach (var v in list) WriteMessage(fieldNumber, v); }

        public static int ComputeInt32Size(int fieldNumber, int value) => ComputeTagSize(fieldNumber) + ComputeInt32SizeNoTag(value);
        public static int ComputeEnumSize(int fieldNumber, int value) => ComputeInt32Size(fieldNumber, value);
        public static int ComputeBoolSize(int fieldNumber, bool value) => ComputeTagSize(fieldNumber) + 1;
        public static int ComputeFloatSize(int fieldNumber, float value) => ComputeTagSize(fieldNumber) + 4;
        public static int ComputeStringSize(int fieldNumber, string value) => ComputeTagSize(fieldNumber) + ComputeStringSizeNoTag(value);

        public static int ComputeMessageSize(int fieldNumber, Message value)
        {
            int size = value.SerializedSize;
            return ComputeTagSize(fieldNumber) + ComputeRawVarintSize((ulong)size) + size;
        }

        public static int ComputeStringSizeNoTag(string value)
        {
            int length = Encoding.UTF8.GetByteCount(value);
            return ComputeRawVarintSize((ulong)length) + length;
        }

        static int ComputeTagSize(int fieldNumber) => ComputeRawVarintSize(WireFormat.MakeTag(fieldNumber, 0));
        static int ComputeInt32SizeNoTag(int value) => ComputeRawVarintSize((ulong)(long)value);

        static int ComputeRawVarintSize(ulong value)
        {
            int size = 1;
            while ((value >>= 7) != 0) size++;
            return size;
        }

        void WriteTag(int fieldNumber, int wireType) => WriteRawVarint(WireFormat.MakeTag(fieldNumber, wireType));

        void WriteRawVarint(ulong value)
        {
            while (value >= 0x80)
            {
                output.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            output.WriteByte((byte)value);
        }
    }
}
