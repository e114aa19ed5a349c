/*
 * The constructor creates a power request with a fixed reason string and sets one request type for
 * each mode flag; Dispose clears those same types and closes the handle. Both take the types from
 * RequestsOf with the same readonly mode, so what is set is exactly what is cleared.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// Keeps the computer from sleeping (DontSleep, NoSystemSleep), the display from turning off and
    /// the computer from locking (NoLockComputer), or lets it look asleep while work goes on
    /// (AwayMode), until disposed. Each instance holds its own Windows power request, so holders on
    /// any thread may overlap.
    /// </summary>
    public sealed class PowerManagement : IDisposable
    {
        private const int POWER_REQUEST_CONTEXT_VERSION = 0;
        private const int POWER_REQUEST_CONTEXT_SIMPLE_STRING = 0x1;

        /// <summary>
        /// These values are passed to Windows as they stand, so their numbers must not change.
        /// </summary>
        private enum PowerRequestType
        {
            DisplayRequired = 0,
            SystemRequired = 1,
            AwayModeRequired = 2,
        }

        private readonly PowerManagementModes mode;
        /// <summary>
        /// The power request handle, zero once disposed.
        /// </summary>
        private IntPtr request;

        public PowerManagement(PowerManagementModes mode)
        {
            this.mode = mode;
            var context = new REASON_CONTEXT
            {
                Version = POWER_REQUEST_CONTEXT_VERSION,
                Flags = POWER_REQUEST_CONTEXT_SIMPLE_STRING,
                SimpleReasonString = "Media library work in progress",
            };
            request = PowerCreateRequest(ref context);
            // PowerCreateRequest signals failure with INVALID_HANDLE_VALUE (-1); zero is treated
            // as failure too. SetLastError on the import keeps the error code for Win32Exception.
            if (request == IntPtr.Zero || request == new IntPtr(-1))
            {
                request = IntPtr.Zero;
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            // A mode with none of the mapped flags sets no request, yet the handle is still
            // created and later closed.
            foreach (PowerRequestType type in RequestsOf(mode))
            {
                PowerSetRequest(request, type);
            }
        }

        public void Dispose()
        {
            // A second Dispose finds zero and does nothing.
            if (request != IntPtr.Zero)
            {
                foreach (PowerRequestType type in RequestsOf(mode))
                {
                    PowerClearRequest(request, type);
                }
                CloseHandle(request);
                request = IntPtr.Zero;
            }
        }

        private static PowerRequestType[] RequestsOf(PowerManagementModes mode)
        {
            var types = new System.Collections.Generic.List<PowerRequestType>();
            // DontSleep and NoSystemSleep share the one system request, so a mode holding both
            // sets it once.
            if ((mode & (PowerManagementModes.DontSleep | PowerManagementModes.NoSystemSleep)) != 0)
            {
                types.Add(PowerRequestType.SystemRequired);
            }
            if ((mode & PowerManagementModes.NoLockComputer) != 0)
            {
                // NoLockComputer is held with the display request.
                types.Add(PowerRequestType.DisplayRequired);
            }
            if ((mode & PowerManagementModes.AwayMode) != 0)
            {
                types.Add(PowerRequestType.AwayModeRequired);
            }
            return types.ToArray();
        }

        /// <summary>
        /// A sequential Unicode layout with the reason as a wide-string pointer, in the shape
        /// PowerCreateRequest reads for a simple reason string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct REASON_CONTEXT
        {
            public uint Version;
            public uint Flags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string SimpleReasonString;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr PowerCreateRequest(ref REASON_CONTEXT context);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool PowerSetRequest(IntPtr powerRequest, PowerRequestType requestType);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool PowerClearRequest(IntPtr powerRequest, PowerRequestType requestType);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
