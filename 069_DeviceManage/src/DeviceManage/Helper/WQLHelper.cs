/*
 * Backslash-escapes backslashes, double quotes and single quotes for use inside a quoted WQL
 * literal; backslashes go first so the added escapes are not doubled.
 */
using System;

namespace DeviceManage.Helper
{
    public static class WQLHelper
    {
        public static string EscapeContent(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }


            return
                content.Replace(@"\", @"\\")
                    .Replace(@"""", @"\""")
                    .Replace(@"'", @"\'");
        }
    }
}
