/*
 * Declares a serializable exception with no members of its own; its constructors pass straight to
 * Exception, and the protected one exists for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Elnolin.Sdk
{
    [Serializable]
    public class InternalException : Exception
    {
        public InternalException()
        { 
        }

        public InternalException(string message)
            : base(message)
        { 
        }

        public InternalException(string message, Exception innerException)
            : base(message, innerException)
        { 
        }

        /// <summary>
        /// Called by the serialization runtime to rebuild the exception from stored data.
        /// </summary>
        protected InternalException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) 
        { 
        }
    }
}
