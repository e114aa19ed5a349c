/*
 * Walks the network below a given resource: it opens a Win32 enumeration, reads its entries batch
 * by batch into one reusable unmanaged buffer, and copies each entry into a managed NETRESOURCE.
 * Every container that is not itself a share is walked recursively with the same scope, type and
 * usage, so Resources yields one flat list in depth-first order, each parent before its children.
 * A failure at the top level is returned as a WinError, and a walk that ends normally returns
 * success.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// Lists the network resources below a resource (such as the shares of a server), and the
    /// resources below each container it finds.
    /// </summary>
    public class NetResourceEnumerator
    {
        private const int ERROR_NO_MORE_ITEMS = 259;
        private readonly ArrayList resources = new ArrayList();

        /// <summary>The MprAPI.NETRESOURCE entries found.</summary>
        public IEnumerator Resources
        {
            get { return resources.GetEnumerator(); }
        }

        public WinError EnumerateAll(MprAPI.NETRESOURCE root, MprAPI.ResourceScope scope, MprAPI.ResourceType type, MprAPI.ResourceUsage usage)
        {
            IntPtr handle;
            int result = MprAPI.WNetOpenEnum(scope, type, usage, root, out handle);
            if (result != 0)
                return (WinError)result;
            int bufferSize = 16384;
            IntPtr buffer = Marshal.AllocHGlobal(bufferSize);
            try
            {
                while (true)
                {
                    int count = -1;
                    // The size is reset before each call because the previous call may have
                    // changed it.
                    int size = bufferSize;
                    result = MprAPI.WNetEnumResource(handle, ref count, buffer, ref size);
                    if (result == ERROR_NO_MORE_ITEMS)
                        return WinError.ERROR_SUCCESS;
                    if (result != 0)
                        return (WinError)result;
                    // Entries sit end to end in the buffer and their strings point into that same
                    // buffer, so each entry is copied out before the next call reuses it.
                    IntPtr entry = buffer;
                    for (int i = 0; i < count; i++)
                    {
                        var resource = new MprAPI.NETRESOURCE();
                        Marshal.PtrToStructure(entry, resource);
                        resources.Add(resource);
                        entry = IntPtr.Add(entry, Marshal.SizeOf(typeof(MprAPI.NETRESOURCE)));
                        // Shares are never descended into, only servers, domains and other
                        // containers.
                        if ((resource.dwUsage & MprAPI.ResourceUsage.RESOURCEUSAGE_CONTAINER) != 0 && resource.dwDisplayType != MprAPI.ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE)
                            EnumerateAll(resource, scope, type, usage);
                    }
                }
            }
            finally
            {
                // Runs on every return, including the early ones, so the buffer and the
                // enumeration handle are always released.
                Marshal.FreeHGlobal(buffer);
                MprAPI.WNetCloseEnum(handle);
            }
        }
    }
}
