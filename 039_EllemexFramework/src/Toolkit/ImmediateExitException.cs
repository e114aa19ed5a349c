/*
 * Framework exception with no fields of its own. Each constructor forwards to FrameworkException,
 * and the protected one rebuilds an instance from serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    [Serializable]
    public class ImmediateExitException : FrameworkException
    {
        public ImmediateExitException()
        {
        }

        public ImmediateExitException(string message)
            : base(message)
        {
        }

        public ImmediateExitException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ImmediateExitException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
        }
    }
}
