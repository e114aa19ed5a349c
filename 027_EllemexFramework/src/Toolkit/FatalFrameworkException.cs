using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Exception that can be thrown (or rethrown) when fatal exception occured
    /// </summary>
    [Serializable]
    internal class FatalFrameworkException : Exception
    {
        public FatalFrameworkException()
        {
        }

        public FatalFrameworkException(string message) : base(message)
        {
        }

        public FatalFrameworkException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// This constructor is needed for deserialization, since the class is marked Serializable.
        /// </summary>
        protected FatalFrameworkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
