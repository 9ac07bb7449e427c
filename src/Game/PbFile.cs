using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace Game
{
    public static class PbFile
    {
        /// <summary>
        /// A .pb file is a list of messages, each written as its length in bytes (a base-128 varint) followed by its bytes.
        /// </summary>
        public static IEnumerable<T> ReadPbList<T>(Func<T> constructor, byte[] buf, int offset, int length) where T : Message
        {
            int pos = offset, end = offset + length;
            while (pos < end)
            {
                int size = 0;
                for (int shift = 0; ; shift += 7)
                {
                    if (pos >= end || shift > 28) throw new InvalidOperationException("Broken .pb list: bad length prefix");
                    byte b = buf[pos++];
                    size |= (b & 0x7F) << shift;
                    if (b < 0x80) break;
                }
                if (size < 0 || size > end - pos) throw new InvalidOperationException("Broken .pb list: message runs past the end");
                var message = constructor();
                message.MergeFrom(buf.AsSpan(pos, size).ToArray());
                pos += size;
                yield return message;
            }
        }
    }
}
