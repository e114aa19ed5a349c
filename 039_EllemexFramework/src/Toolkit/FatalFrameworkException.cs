/*
 * Internal serializable exception with the usual four constructors. Each passes its arguments
 * straight to Exception, and the protected one rebuilds an instance from serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    [Serializable]
    internal class FatalFrameworkException : Exception
    {
        public FatalFrameworkException()
        {
        }

        public FatalFrameworkException(string message)
            : base(message)
        {
        }

        public FatalFrameworkException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected FatalFrameworkException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
        {
        }
    }
}
