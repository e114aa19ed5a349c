/*
 * Lets a format string call string.Format on itself with its arguments.
 */
namespace Ellemex.Duplicate.Controls
{
    internal static class Extensions
    {
        public static string FormatWith(this string s, params object[] args)
        {
            return string.Format(s, args);
        }
    }
}
