// Stand-in for protobuf-csharp-port's WireFormat: a tag is (field number << 3) | wire type.
namespace Google.ProtocolBuffers
{
    public static class WireFormat
    {
        public const int TagTypeBits = 3;

        public static int GetTagFieldNumber(uint tag)
        {
            return (int)(tag >> TagTypeBits);
        }
    }
}
