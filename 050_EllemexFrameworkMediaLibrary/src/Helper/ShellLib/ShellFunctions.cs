using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.MediaLibrary.Helper.ShellLib
{
    /// <summary>
    /// Contains globaly defined functions in shell32.dll.
    /// </summary>
    internal static class ShellFunctions
    {
        /// <summary>
        /// Retrieves the shell's IMalloc interface.
        /// </summary>
        /// <returns>IMalloc implementing object</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Result is of no use", MessageId = "Ellemex.Framework.MediaLibrary.Helper.ShellLib.ShellApi.SHGetMalloc(System.IntPtr@)")]
        public static IMalloc GetMalloc()
        {
            IntPtr ppMalloc;
            // The HRESULT is ignored; if the call fails the pointer is not valid and the
            // conversion below fails.
            ShellApi.SHGetMalloc(out ppMalloc);
            return (IMalloc)Marshal.GetTypedObjectForIUnknown(ppMalloc, typeof(IMalloc));
        }

        /// <summary>
        /// Retrieves an IShellFolder object for the desktop folder. 
        /// </summary>
        /// <returns>IShellFolder implementation that encapsulates the desktop folder.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Result is of no use", MessageId = "Ellemex.Framework.MediaLibrary.Helper.ShellLib.ShellApi.SHGetDesktopFolder(System.IntPtr@)")]
        public static IShellFolder GetDesktopFolder()
        {
            IntPtr ppshf;
            // The HRESULT is ignored; if the call fails the pointer is not valid and the
            // conversion below fails.
            ShellApi.SHGetDesktopFolder(out ppshf);
            return (IShellFolder)Marshal.GetTypedObjectForIUnknown(ppshf, typeof(IShellFolder));
        }
    }
}
