// Stand-in for InvalidProtocolBufferException of the Google.ProtocolBuffers runtime.
using System.IO;

namespace Google.ProtocolBuffers
{
    public class InvalidProtocolBufferException : IOException
    {
        internal InvalidProtocolBufferException(string message) : base(message) { }

        public static InvalidProtocolBufferException InvalidTag() =>
            new InvalidProtocolBufferException("Protocol message contained an invalid tag (zero).");

        internal static InvalidProtocolBufferException Truncated() =>
            new InvalidProtocolBufferException("Protocol message ended in the middle of a field: the input was truncated.");

        internal static InvalidProtocolBufferException MalformedVarint() =>
            new InvalidProtocolBufferException("Protocol message contained a varint longer than 10 bytes.");

        internal static InvalidProtocolBufferException InvalidWireType() =>
            new InvalidProtocolBufferException("Protocol message tag had an invalid wire type.");

        internal static InvalidProtocolBufferException InvalidEndTag() =>
            new InvalidProtocolBufferException("Protocol message end-group tag did not match the expected tag.");
    }
}
