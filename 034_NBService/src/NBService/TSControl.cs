using System;
using System.Runtime.InteropServices;

namespace NBService
{
    /// <summary>
    /// Terminal-services queries of the service: who is logged on at the console session.
    /// </summary>
    public static class TSControl
    {
        private const int WTSUserName = 5;

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, uint sessionId, int infoClass, out IntPtr buffer, out int bytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr memory);

        /// <summary>
        /// The user name of the active console session, or empty when nobody is logged on.
        /// </summary>
        public static string GetLoginUserName()
        {
            uint sessionId = WTSGetActiveConsoleSessionId();
            if (sessionId == 0xFFFFFFFF)
            {
                return string.Empty;
            }

            IntPtr buffer;
            int bytesReturned;
            if (!WTSQuerySessionInformation(IntPtr.Zero, sessionId, WTSUserName, out buffer, out bytesReturned))
            {
                return string.Empty;
            }
            try
            {
                return Marshal.PtrToStringUni(buffer) ?? string.Empty;
            }
            finally
            {
                WTSFreeMemory(buffer);
            }
        }
    }
}
