using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows;

namespace TorviTro
{
    /// <summary>
    /// Tracking calls all take the IntPtr returned by Ellemex_InitUTM; the handle has to be
    /// released with Ellemex_CloseUTM after the last call that uses it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TorviTroProxy
    {
        /// <summary>
        /// No CharSet is given here; that is harmless because this entry point takes no strings.
        /// </summary>
        [DllImport("TorviTro.dll")]
        internal static extern IntPtr Ellemex_InitUTM();

        [DllImport("TorviTro.dll")]
        internal static extern void Ellemex_CloseUTM(IntPtr handle);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_TrackStartParameter(IntPtr handle, string name, string value);

        /// <summary>
        /// Set start parameters through Ellemex_TrackStartParameter before this call so they go out
        /// with the session.
        /// </summary>
        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_StartGATrack(IntPtr handle, string appName, string appID,
                                                string appVersion, string appLanguage, string appClientID);

        /// <summary>
        /// The wait argument is passed unchanged to the native stop call.
        /// </summary>
        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern void Ellemex_StopGATrack(IntPtr handle, bool wait);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern void Ellemex_TrackEvent(IntPtr handle, string category, string action, 
                                                string label, string screen);

        /// <summary>
        /// Same as Ellemex_TrackEvent, with an additional value string.
        /// </summary>
        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern void Ellemex_TrackEventEx(IntPtr handle, string category, string action,
                                                string label, string screen, string value);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_TrackCustomData(IntPtr handle,
                                                string position, string value, string screen);

        [DllImport("TorviTro.dll", CharSet = CharSet.Unicode)]
        internal static extern bool Ellemex_TrackEventParameter(IntPtr handle,
                                                string name, string value);
    }
}
