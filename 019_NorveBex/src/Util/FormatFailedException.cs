/*
 * Exception that carries the USBOption of the failed job and offers a short text for users and a
 * full dump for logs.
 */
using NorveBex.Worker;
using System;
using static System.Environment;

namespace NorveBex.Util
{
    [Serializable]
    public class FormatFailedException : Exception
    {
        readonly USBOption _option;
        public FormatFailedException(string message, Exception inner, USBOption option) : base(message, inner) 
            => _option = option;

        public string UserFriendlyString()
        {
            // Drive name, a newline, then the inner message, or nothing after the newline when
            // there is no inner exception.
            return _option.FormatOption.DriveInfo.Name + NewLine + InnerException?.Message;
        }
        public override string ToString()
        {
            // Unlike the short form, includes the option's own ToString and the full text of the
            // inner exception.
            return Message + "\r\n\r\n"
                        + $"USBOption:{_option}\r\n\r\n"
                        + "InnerException:\r\n"
                        + $"{InnerException.ToString()}\r\n";
        }
    }
}
