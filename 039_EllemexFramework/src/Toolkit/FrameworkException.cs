/*
 * Public serializable exception, visible to COM, that HelpLauncherException and
 * ImmediateExitException derive from. Its constructors only forward a message, an inner exception
 * or serialization data to Exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    [Serializable]
    [ComVisible(true)]
    public class FrameworkException : Exception
    {
        public FrameworkException()
        {
        }

        public FrameworkException(string message)
            : base(message)
        {
        }

        public FrameworkException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected FrameworkException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
        }
    }
}
