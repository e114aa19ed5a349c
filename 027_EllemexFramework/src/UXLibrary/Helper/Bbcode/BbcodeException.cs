/*
 * Defines the exception type that every BBCode buffer and handler error is raised as, derived from
 * FrameworkException, plus a subclass raised when more than one tag handler claims the same point
 * in the input. Both are serializable and supply the serialization constructor; the subclass also
 * writes and reads its handler list under the key "handlers".
 */
using System;
using System.Runtime.Serialization;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode
{
    /// <summary>
    ///   Gemeinsame Basisklasse für alle Bbcode exceptions
    /// </summary>
    [Serializable]
    public class BbcodeException : FrameworkException
    {
        public BbcodeException()
        {
        }

        public BbcodeException(string why) : base (why)
        {
        }

        public BbcodeException(string why, Exception inner) : base(why, inner)
        {
        }

        protected BbcodeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    class BbcodeMultipleHandlersException : BbcodeException
    {
        /// <summary>
        /// The handlers that all reported they could take the current position; null when one of
        /// the other constructors was used.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<Tags.ITagHandler> handlers;

        public BbcodeMultipleHandlersException ()
        {
        }

        public BbcodeMultipleHandlersException (System.Collections.Generic.IEnumerable<Tags.ITagHandler> handlers) : base ("multiple handlers want to process the stream") {
            this.handlers = handlers;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData (SerializationInfo info, StreamingContext context) 
        {
            base.GetObjectData (info, context);
            if (info == null)
                throw new System.ArgumentException ("empty serialization info", "info");

            // Written under the same key that the serialization constructor reads back.
            info.AddValue ("handlers", handlers);
        }

        protected BbcodeMultipleHandlersException (SerializationInfo info, StreamingContext context) : base (info, context)
        {
            handlers = info.GetValue ("handlers", typeof (System.Collections.Generic.IEnumerable<Tags.ITagHandler>)) as System.Collections.Generic.IEnumerable<Tags.ITagHandler>;
        }
    
        public BbcodeMultipleHandlersException (string dummy) : base(dummy)
        {
        }

        public BbcodeMultipleHandlersException (string dummy, Exception e) : base(dummy, e)
        {
        }
    }
}
