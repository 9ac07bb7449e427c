// Stand-in for Message of the game's Google.ProtocolBuffers runtime (non-generic base of its generated classes).
using System.IO;

namespace Google.ProtocolBuffers
{
    public abstract class Message
    {
        public abstract void Init();
        public abstract void Finish();
        public abstract void MergeFrom(CodedInputStream input);
        public abstract void WriteTo(CodedOutputStream output);
        public abstract int SerializedSize { get; }

        public void MergeFrom(byte[] data)
        {
            var input = new CodedInputStream(data);
            MergeFrom(input);
            input.CheckAtLimit();
        }

        public void MergeFrom(Stream input)
        {
            var buffer = new MemoryStream();
            input.CopyTo(buffer);
            MergeFrom(buffer.ToArray());
        }

        public byte[] Dump()
        {
            var buffer = new MemoryStream(SerializedSize);
            WriteTo(new CodedOutputStream(buffer));
            return buffer.ToArray();
        }
    }
}
