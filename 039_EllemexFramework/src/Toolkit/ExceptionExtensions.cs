using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;

namespace Ellemex.Framework.Toolkit
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Indicates whether this is a 'well known' exception that can be thrown when
        /// using COM, for example.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool IsComException(this Exception ex)
        {
            // ArgumentException and NullReferenceException are counted too, so this is true for
            // many errors raised outside COM.
            return ex is COMException ||
                ex is NullReferenceException ||
                ex is NotImplementedException ||
                ex is ArgumentException ||
                ex is SEHException || 
                ex is InvalidCastException;
        }

        /// <summary>
        /// Indicates whether this is a 'well known' exception in the context of IO.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool IsIORelatedException(this Exception ex)
        {
            // NotSupportedException and ArgumentException are included, so path format errors are
            // also treated as IO errors.
            return ex is IOException || ex is WebException || ex is SecurityException ||
                ex is UnauthorizedAccessException || ex is FileFormatException || ex is NotSupportedException
                || ex is ArgumentException; // because of https://support.microsoft.com/de-de/kb/893663 / Secure The Device
        }
    }
}
