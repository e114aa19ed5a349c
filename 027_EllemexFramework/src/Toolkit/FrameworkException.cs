using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Base class for all framework exceptions. Usually there should be another exception derived from this one for each
    /// type of framework exceptions. This class is treated as generic if none of the derived classes is applicable.
    /// </summary>
    [Serializable, ComVisible(true)]
    public class FrameworkException : Exception
    {
        public FrameworkException()
        {
        }

        public FrameworkException(string message) : base(message)
        {
        }

        public FrameworkException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// This constructor is needed for deserialization, because the class is Serializable.
        /// Derived framework exceptions should keep the same signature.
        /// </summary>
        protected FrameworkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
