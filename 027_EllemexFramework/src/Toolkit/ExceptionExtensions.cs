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
        /// Checks if this exception is typical for COM standard exceptions
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool IsComException(this Exception ex)
        {
            // ArgumentException is counted both here and in IsIORelatedException, so an exception
            // can match both checks.
            return ex is COMException || ex is NullReferenceException || ex is NotImplementedException ||
                   ex is ArgumentException || ex is SEHException || ex is InvalidCastException;
        }

        /// <summary>
        /// Checks if this exception is typical for I/O operations
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool IsIORelatedException(this Exception ex)
        {
            // NotSupportedException and ArgumentException are also raised by causes other than
            // I/O, so a match here does not prove an I/O failure.
            return ex is IOException || ex is WebException || ex is SecurityException || ex is UnauthorizedAccessException || ex is System.IO.FileFormatException || ex is NotSupportedException || ex is ArgumentException;
        }

    }
}
