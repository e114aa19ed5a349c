using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// An error in the communication with the licence that the application cannot recover from.
    /// </summary>
    [Serializable]
    public class FatalErrorException : FrameworkException
    {
        public FatalErrorException()
        {
        }

        public FatalErrorException(string message) : base(message)
        {
        }

        public FatalErrorException(string message, Exception inner) : base(message, inner)
        {
        }

        protected FatalErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
