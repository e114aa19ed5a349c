/*
 * Framework exception that carries an error code string and a reason value along with the message.
 * Only the three-argument constructor sets them; the other constructors leave their defaults.
 * GetObjectData writes both values into the serialization data and the protected constructor reads
 * them back, so they survive serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Ellemex.Framework.Toolkit
{
    [Serializable]
    public class HelpLauncherException : FrameworkException
    {
        public HelpLauncherException(
            string message, 
            string errorCode,
            HelpLauncherExceptionReason reason) : 
            base(message)
        {
            ErrorCode = errorCode;
            Reason = reason;
        }

        public readonly HelpLauncherExceptionReason Reason;
        public readonly string ErrorCode;

        public HelpLauncherException()
        {
        }

        public HelpLauncherException(string message) : base(message)
        {
        }

        public HelpLauncherException(string message, Exception inner) : base(message, inner)
        {
        }

        protected HelpLauncherException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null) return;
            // The reason is stored under the key "ErrorReason", not under its field name, and this
            // key must match the one GetObjectData writes.
            Reason = (HelpLauncherExceptionReason)info.GetValue("ErrorReason", typeof(HelpLauncherExceptionReason));
            ErrorCode = info.GetString(nameof(ErrorCode));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ErrorReason", Reason, typeof(HelpLauncherExceptionReason));
            info.AddValue(nameof(ErrorCode), ErrorCode);
        }
    }
}
