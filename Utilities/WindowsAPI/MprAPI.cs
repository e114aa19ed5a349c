/*
 * Holds P/Invoke declarations for the Windows network provider functions in mpr.dll: opening,
 * reading and closing an enumeration of network resources, and adding or cancelling a connection.
 * The enum values and the NETRESOURCE layout follow the Win32 definitions, which
 * NetResourceEnumerator relies on when it reads entries out of the raw buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// The Windows networking calls (mpr.dll) for listing and connecting network shares.
    /// </summary>
    public static class MprAPI
    {
        public enum ResourceScope
        {
            /// <summary>
            /// RESOURCE_GLOBALNET walks the whole network; the other two list the current or the
            /// remembered connections.
            /// </summary>
            RESOURCE_CONNECTED = 1,
            RESOURCE_GLOBALNET = 2,
            RESOURCE_REMEMBERED = 3
        }

        public enum ResourceType
        {
            RESOURCETYPE_ANY = 0,
            RESOURCETYPE_DISK = 1,
            RESOURCETYPE_PRINT = 2
        }

        public enum ResourceDisplayType
        {
            RESOURCEDISPLAYTYPE_GENERIC = 0,
            RESOURCEDISPLAYTYPE_DOMAIN = 1,
            RESOURCEDISPLAYTYPE_SERVER = 2,
            RESOURCEDISPLAYTYPE_SHARE = 3
        }

        /// <summary>Flags; the short names are the same values under the names other callers use.</summary>
        [Flags]
        public enum ResourceUsage
        {
            RESOURCEUSAGE_CONNECTABLE = 0x1,
            RESOURCEUSAGE_CONTAINER = 0x2,
            RESOURCEUSAGE_ATTACHED = 0x10,
            RESOURCE_SHAREABLE = 0x100,
            CONNECTABLE = RESOURCEUSAGE_CONNECTABLE,
            CONTAINER = RESOURCEUSAGE_CONTAINER
        }

        /// <summary>
        /// This is a class rather than a struct, so it is passed by reference and null can be given
        /// in its place. Its layout is sequential, so the fields must stay in this order to match
        /// the native structure, with the strings marshalled as UTF-16 pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class NETRESOURCE
        {
            public ResourceScope dwScope;
            public ResourceType dwType;
            public ResourceDisplayType dwDisplayType;
            public ResourceUsage dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        /// <summary>
        /// Flag values for the dwFlags argument of WNetAddConnection3; they are combined with OR.
        /// </summary>
        public const int CONNECT_INTERACTIVE = 0x8;
        public const int CONNECT_PROMPT = 0x10;

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, ResourceUsage dwUsage, NETRESOURCE lpNetResource, out IntPtr lphEnum);

        /// <summary>
        /// A count of -1 asks for as many entries as fit in the buffer. On return the count holds
        /// the number actually written, and the buffer size may also be changed.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize);

        [DllImport("mpr.dll")]
        public static extern int WNetCloseEnum(IntPtr hEnum);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetAddConnection3(IntPtr hwndOwner, NETRESOURCE lpNetResource, string lpPassword, string lpUserName, int dwFlags);

        /// <summary>
        /// lpName is a local device name or a remote name; fForce set to true cancels the
        /// connection even when files are open on it.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetCancelConnection2(string lpName, int dwFlags, bool fForce);
    }
}
