/*
 * Declares the native entry points exported by TorviTro.dll so managed code can call them through
 * P/Invoke. A caller gets a handle from Ellemex_InitUTM, passes it to the tracking calls, and
 * hands it back to Ellemex_CloseUTM. The declarations themselves hold no state.
 */
namespace TorviTro
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TorviTroProxy
    {
        /// <summary>
        /// The IntPtr returned here is the handle every other entry point except
        /// Ellemex_GetTorviTroConfig takes as its first argument.
        /// </summary>
        [DllImport("TorviTro.dll")]
        internal static extern IntPtr Ellemex_InitUTM();

        [DllImport("TorviTro.dll")]
        internal static extern void Ellemex_CloseUTM(IntPtr handle);

        /// <summary>
        /// CharSet.Unicode marshals each string argument as a UTF-16 pointer, and the bool result
        /// uses the default four-byte Win32 BOOL marshaling.
        /// </summary>
        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_TrackStartParameter(IntPtr handle, string name, string value);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_StartGATrack(IntPtr handle, string appName, string appID, string appVersion, string appLanguage, string appClientID);

        /// <summary>
        /// The wait flag is likewise marshaled as a four-byte BOOL.
        /// </summary>
        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern void Ellemex_StopGATrack(IntPtr handle, bool wait);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern void Ellemex_TrackEvent(IntPtr handle, string category, string action, string label, string screen);

        /// <summary>
        /// Takes the same arguments as Ellemex_TrackEvent plus a value, which is passed as a string
        /// rather than a number.
        /// </summary>
        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern void Ellemex_TrackEventEx(IntPtr handle, string category, string action, string label, string screen, string value);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_TrackCustomData(IntPtr handle, string position, string value, string screen);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_TrackEventParameter(IntPtr handle, string name, string value);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern Int32 Ellemex_GetTorviTroConfig();
    }
}
