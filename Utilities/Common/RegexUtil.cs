using System.Text.RegularExpressions;

namespace Utilities.Common
{
    /// <summary>
    /// Format checks of what the user types.
    /// </summary>
    public static class RegexUtil
    {
        private static readonly Regex emailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        private static readonly Regex serialNumberRegex = new Regex(@"^[A-Z0-9]{4}(-[A-Z0-9]{4}){3,7}$", RegexOptions.IgnoreCase);

        private static readonly Regex hostNameRegex = new Regex(@"^(?=.{1,253}$)([A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*(:\d{1,5})?$");

        /// <summary>Whether the text is a host name (labels of letters, digits and inner dashes, joined by dots), with a port if any.</summary>
        public static bool IsValidHostName(string text)
        {
            return !string.IsNullOrEmpty(text) && hostNameRegex.IsMatch(text.Trim());
        }

        /// <summary>One @, no spaces, and a dot in the domain part.</summary>
        public static bool IsEmail(string text)
        {
            return !string.IsNullOrEmpty(text) && emailRegex.IsMatch(text.Trim());
        }

        /// <summary>Whether the text has the form of a serial number (groups of four letters or digits joined by dashes); says nothing of its validity.</summary>
        public static bool IsValidSN(string text)
        {
            return !string.IsNullOrEmpty(text) && serialNumberRegex.IsMatch(text.Trim());
        }
    }
}
