using System;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// The Windows shell calls (shell32.dll).
    /// </summary>
    public static class ShellAPI
    {
        public enum ShowCommands
        {
            NORMAL = 1
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
    }
}
