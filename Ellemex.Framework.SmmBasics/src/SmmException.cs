/*
 * Base exception of this library, with the four usual constructors and the serialization
 * constructor. The constructor that takes only an inner exception reuses that exception's message;
 * with a null inner exception it passes a null message, so Exception supplies its default text.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.SmmBasics
{
    [Serializable]
    public class SmmException : Exception
    {
        public SmmException()
        {
        }

        public SmmException(string message)
            : base(message)
        {
        }

        public SmmException(Exception innerException)
            : base(innerException == null ? null : innerException.Message, innerException)
        {
        }

        public SmmException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SmmException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
