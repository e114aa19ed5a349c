using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Ellemex.Framework.MediaLibrary.Helper.ShellLib;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Contains helper functions for shell operations.
    /// </summary>
    public static class ShellHelper
    {
        #region Members
        /// <summary>
        /// Thread to make GetLocalizedFolderName STA
        /// </summary>
        private static ThreadWithDispatcher staThread;
        #endregion
        #region Path related

        /// <summary>
        /// Gets the localized name of the contents of the folder pointed to by the provided path.
        /// </summary>
        /// <param name="folderPath">Path to a folder.</param>
        /// <returns>Localized name of the contents of the folder.</returns>
        public static string GetLocalizedFolderName(string folderPath)
        {
            // Shell calls need an STA thread; callers already on an STA thread run the call
            // directly, and all others are marshalled to the shared STA worker.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                return RetrieveLocalizedFolderName(folderPath);
            else
            {
                // Exceptions from the retrieval, including the argument check, are logged by the
                // worker and come back as null.
                return STAThread.Invoke<string>(() => RetrieveLocalizedFolderName(folderPath));
            }
        }

        private static ThreadWithDispatcher STAThread
        {
            get
            {
                // Lazily created without locking, so concurrent first calls from different threads
                // may each create a thread.
                if (staThread == null)
                {
                    staThread = new BackgroundThreadWithDispatcher("ShellHelper.STA_thread", ApartmentState.STA);
                }
                return staThread;
            }
        }

        /// <summary>
        /// Stops the shared STA thread; the next non-STA call creates a new one.
        /// </summary>
        public static void CloseThread()
        {
            if (staThread != null)
            {
                staThread.Close();
                staThread = null;
            }
        }

        /// <summary>
        /// Retrieve the localized name of the contents of the folder pointed to by the provided path.
        /// </summary>
        /// <param name="folderPath">Path to a folder.</param>
        /// <returns>Localized name of the contents of the folder.</returns>
        private static string RetrieveLocalizedFolderName(string folderPath)
        {
            IntPtr ptrPidl = IntPtr.Zero;
            if (string.IsNullOrEmpty(folderPath))
            {
                // Both null and empty input are reported as ArgumentNullException.
                throw new ArgumentNullException("folderPath");
            }

            try
            {
                ptrPidl = ShellHelper.NativeMethods.ILCreateFromPath(folderPath);
                // If the path specified is not Zero, get the display name...
                if (ptrPidl != IntPtr.Zero)
                {
                    return GetDisplayNameFromPidl(ptrPidl);
                }
                else
                {
                    // If the shell cannot resolve the path, the last path segment is used
                    // unlocalized; for example "C:\Photos\" gives "Photos".
                    return Path.GetFileName(folderPath.TrimEnd(Path.DirectorySeparatorChar));
                }
            }
            finally
            {
                if (ptrPidl != IntPtr.Zero)
                {
                    // The PIDL from ILCreateFromPath is freed here on every exit, including when
                    // an exception is thrown.
                    Marshal.FreeCoTaskMem(ptrPidl);
                }
            }
        }

        /// <summary>
        /// Gets the localized path of the directories and files leading up to the target folder
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public static string GetLocalizedFolderPath(string folderPath)
        {
            var folder = new DirectoryInfo(folderPath);

            // The root is kept as given (for example "C:\"), so it already ends with a separator
            // and is not localized.
            StringBuilder localizedPath = new StringBuilder(folder.Root.FullName);
            List<string> reversedLocalizedFolderList = new List<string>();

            // Walks upward from the folder, so the names are collected leaf first and appended in
            // reverse below.
            while (folder != null && folder.FullName != folder.Root.FullName)
            {
                reversedLocalizedFolderList.Add(GetLocalizedFolderName(folder.FullName));
                folder = folder.Parent;
            }

            for (var folderIndex = reversedLocalizedFolderList.Count - 1; folderIndex >= 0; folderIndex--)
            {
                localizedPath.Append(reversedLocalizedFolderList[folderIndex]);
                // No separator follows the last name, so "C:\A\B" becomes root + "A" + "\" + "B".
                if (folderIndex > 0) localizedPath.Append(Path.DirectorySeparatorChar);
            }

            return localizedPath.ToString();
        }

        #endregion

        #region Paths to shell items

        /// <summary>
        /// Retrieves the display name for the shell object specified by the pidl.
        /// </summary>
        /// <param name="pidl">Pidl to object.</param>
        /// <returns>Display name.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Result is of no use", MessageId = "Ellemex.Framework.MediaLibrary.Helper.ShellLib.IShellFolder.GetDisplayNameOf(System.IntPtr,System.UInt32,Ellemex.Framework.MediaLibrary.Helper.ShellLib.ShellApi+STRRET@)")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Result is of no use", MessageId = "Ellemex.Framework.MediaLibrary.Helper.ShellLib.ShellApi.StrRetToBSTR(Ellemex.Framework.MediaLibrary.Helper.ShellLib.ShellApi+STRRET@,System.IntPtr,System.String@)")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Result is of no use", MessageId = "Ellemex.Framework.MediaLibrary.Helper.ShellLib.ShellApi.SHBindToParent(System.IntPtr,System.Guid,System.IntPtr@,System.IntPtr@)")]
        private static string GetDisplayNameFromPidl(IntPtr pidl)
        {
            // On any failure the empty string is returned, and the failure is logged.
            string displayName = String.Empty;
            IShellFolder shellFolderInterface = null;
            try
            {
                IntPtr pidlChild = IntPtr.Zero;

                IntPtr ppv;

                // pidlChild points into the given pidl, so it must not be freed separately.
                ShellApi.SHBindToParent(pidl, ShellGuids.IID_IShellFolder, out ppv, ref pidlChild);
                try
                {
                    shellFolderInterface = (IShellFolder)Marshal.GetTypedObjectForIUnknown(ppv, typeof(IShellFolder));
                }
                finally
                {
                    if (ppv != IntPtr.Zero)
                    {
                        // The wrapper holds its own reference, so the one returned by the bind is released.
                        Marshal.Release(ppv);
                    }
                }

                ShellApi.STRRET ptrFolderName;

                shellFolderInterface.GetDisplayNameOf(pidlChild, 0, out ptrFolderName);
                // The full pidl is passed so that an offset-type STRRET can be resolved against
                // the memory it refers to.
                ShellApi.StrRetToBSTR(ref ptrFolderName, pidl, out displayName);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            finally
            {
                if (shellFolderInterface != null)
                {
                    // Releases the runtime wrapper so the COM folder is not held until
                    // finalization.
                    Marshal.ReleaseComObject(shellFolderInterface);
                }
            }

            return displayName;
        }
        #endregion

        #region NativeMethods

        /// <summary>
        /// This class holds the p/invoke declarations.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// Create a shell PIDL item path from a full pathname.
            /// </summary>
            /// <param name="path">Full path of the file to create a PIDL for.</param>
            /// <returns>Returns a pointer to the SHITEMID list.</returns>
            [DllImport("shell32.dll", EntryPoint = "ILCreateFromPathW", CharSet = CharSet.Unicode)]
            public static extern IntPtr ILCreateFromPath([In][MarshalAs(UnmanagedType.LPWStr)] string path);

        }
        #endregion
    }
}
