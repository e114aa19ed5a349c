// Stand-in for protobuf-csharp-port's CodedInputStream: reads tags and varint, length-delimited
// values of the protobuf wire format from a stream.
using System.IO;
using System.Text;

namespace Google.ProtocolBuffers
{
    public sealed class CodedInputStream
    {
        private readonly Stream input;
        private int peeked = -1;

        private CodedInputStream(Stream input)
        {
            this.input = input;
        }

        public static CodedInputStream CreateInstance(Stream input)
        {
            return new CodedInputStream(input);
        }

        /// True when no byte is left.
        public bool IsAtEnd
        {
            get
            {
                if (peeked < 0)
                    peeked = input.ReadByte();
                return peeked < 0;
            }
        }

        /// The next tag, or 0 at the end of the input.
        public uint ReadTag()
        {
            if (IsAtEnd)
                return 0;
            uint tag = (uint)ReadRawVarint64();
            if (WireFormat.GetTagFieldNumber(tag) == 0)
                throw new InvalidProtocolBufferException("Protocol message contained an invalid tag (zero).");
            return tag;
        }

        public int ReadInt32()
        {
            return (int)ReadRawVarint64();
        }

        public long ReadInt64()
        {
            return (long)ReadRawVarint64();
        }

        public bool ReadBool()
        {
            return ReadRawVarint64() != 0;
        }

        public string ReadString()
        {
            int size = (int)ReadRawVarint64();
            if (size < 0)
                throw new InvalidProtocolBufferException("CodedInputStream encountered an embedded string or message which claimed to have negative size.");
            // This stub keeps no total size limit, unlike protobuf-csharp-port's CodedInputStream,
            // which throws InvalidProtocolBufferException once more than its size limit (64 MB by
            // default) has been read; here any claimed size is allocated and read byte by byte.
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
                bytes[i] = ReadRawByte();
            return Encoding.UTF8.GetString(bytes);
        }

        private byte ReadRawByte()
        {
            int b;
            if (peeked >= 0)
            {
                b = peeked;
                peeked = -1;
            }
            else
            {
                b = input.ReadByte();
            }
            if (b < 0)
                throw new InvalidProtocolBufferException("While parsing a protocol message, the input ended unexpectedly in the middle of a field.");
            return (byte)b;
        }

        private ulong ReadRawVarint64()
        {
            ulong result = 0;
            for (int shift = 0; shift < 64; shift += 7)
            {
                byte b = ReadRawByte();
                result |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                    return result;
            }
            throw new InvalidProtocolBufferException("CodedInputStream encountered a malformed varint.");
        }
    }
}
