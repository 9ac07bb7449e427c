// Stand-in for WireFormat of the Google.ProtocolBuffers runtime: tag = field number << 3 | wire type.
namespace Google.ProtocolBuffers
{
    public static class WireFormat
    {
        internal const int Varint = 0, Fixed64 = 1, LengthDelimited = 2, StartGroup = 3, EndGroup = 4, Fixed32 = 5;

        internal static uint MakeTag(int fieldNumber, int wireType) => (uint)(fieldNumber << 3 | wireType);
        internal static int GetTagWireType(uint tag) => (int)(tag & 7);
        internal static int GetTagFieldNumber(uint tag) => (int)(tag >> 3);

        public static bool IsEndGroupTag(uint tag) => GetTagWireType(tag) == EndGroup;
    }
}
