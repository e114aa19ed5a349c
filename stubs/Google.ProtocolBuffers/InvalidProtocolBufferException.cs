// Stand-in for protobuf-csharp-port's InvalidProtocolBufferException: the input is not a valid message.
using System.IO;

namespace Google.ProtocolBuffers
{
    public class InvalidProtocolBufferException : IOException
    {
        public InvalidProtocolBufferException(string message)
            : base(message)
        {
        }
    }
}
