/*
 * Extension methods that sort exceptions into two groups, file-system related and web-request
 * related, so callers can decide which ones to handle. Both are plain type checks, so subclasses
 * of a listed type also match.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;

namespace NetworkFileTransferLibrary.Helper
{
    public static class CustomExtensions
    {
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "e")]
        public static bool IsIORelatedException(this Exception e)
        {
            if (e is ArgumentException ||
                e is NotSupportedException ||
                e is ArgumentNullException ||
                e is SecurityException ||
                e is FileNotFoundException ||
                e is IOException ||
                e is DirectoryNotFoundException ||
                e is PathTooLongException ||
                e is ArgumentOutOfRangeException ||
                e is ObjectDisposedException ||
                e is UnauthorizedAccessException)
                return true;

            return false;
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "e")]
        public static bool IsWebRequestRelatedException(this Exception e)
        {
            if (e is NotSupportedException ||
                e is ArgumentNullException ||
                e is SecurityException ||
                e is UriFormatException ||
                e is System.Net.WebException ||
                e is InvalidOperationException ||
                e is System.Net.ProtocolViolationException ||
                e is ArgumentException)
                return true;

            return false;
        }
    }
}
