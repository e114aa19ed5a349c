using System;
using System.Runtime.InteropServices;

namespace BRWizard
{
    /// <summary>
    /// The Win32 calls of the wizard.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
