/*
 * Wraps shell calls that return COM interface pointers and turns those pointers into typed managed
 * wrappers, with the wrapper types looked up by name. GetLocalizedFolderName resolves a path to an
 * item ID list, binds to the parent folder, asks for the display name, and frees the list
 * afterwards. GetLocalizedFolderPath repeats this for each folder from the given one up to the
 * root. GetShellFolderName reads the name or parsing path of an item in a folder the caller
 * already holds.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    public class Helpers
    {
        #region Shell GetSpecial Methods
        public static IMalloc GetMalloc()
        {
            IntPtr pMalloc;
            ShellApi.SHGetMalloc(out pMalloc);
            return (IMalloc)Marshal.GetTypedObjectForIUnknown(pMalloc, GetMallocType());
        }


        public static IShellFolder GetDesktopFolder()
        {
            IntPtr pDesktopFolder;
            ShellApi.SHGetDesktopFolder(out pDesktopFolder);
            var rt = GetShellFolderType();
            return (IShellFolder)Marshal.GetTypedObjectForIUnknown(pDesktopFolder, rt);
        }
        internal static IShellFolder GetShellFolder(IntPtr ptrShellFolder)
        {
            var rt = GetShellFolderType();
            return (IShellFolder)Marshal.GetTypedObjectForIUnknown(ptrShellFolder, rt);
        }
        #endregion
        #region GetComInterface Method
        /// <summary>
        /// Type.GetType with a namespace-qualified name and no assembly name searches this assembly
        /// and mscorlib, so these interfaces must live in this assembly under that namespace.
        /// </summary>
        internal static Type GetShellFolderType()
        {
            return Type.GetType("Ellemex.Framework.Toolkit.ShellLib.IShellFolder");
        }

        internal static Type GetMallocType()
        {
            return Type.GetType("Ellemex.Framework.Toolkit.ShellLib.IMalloc");
        }

        internal static Type GetFolderFilterType()
        {
            return Type.GetType("Ellemex.Framework.Toolkit.ShellLib.IFolderFilter");
        }

        internal static Type GetFolderFilterSiteType()
        {
            return Type.GetType("Ellemex.Framework.Toolkit.ShellLib.IFolderFilterSite");
        } 

        #endregion

        /// <summary>
        /// Falls back to the last path segment when the path cannot be turned into an item ID list;
        /// any list that was created is freed with FreeCoTaskMem.
        /// </summary>
        public static string GetLocalizedFolderName(string folderPath)
        {
            var folderName = Path.GetFileName(folderPath);
            IntPtr pidl = IntPtr.Zero;

            try
            {
                pidl = NativeMethods.ILCreateFromPath(folderPath);
                if (pidl != IntPtr.Zero)
                {
                    folderName = GetDisplayNameFromPidl(pidl);
                }
            }
            catch(InvalidOperationException e)
            {
                throw new FrameworkException("Could not get the LocalizedFolderName", e);
            }
            finally
            {
                if (pidl != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pidl);
                }
            }
            return folderName;
        }

        /// <summary>
        /// Example: for "C:\a\b" it collects the names for C:\a\b and then C:\a, and appends them
        /// in reverse after the root, giving "C:\" + the name of a + "\" + the name of b.
        /// </summary>
        public static string GetLocalizedFolderPath(string folderPath)
        {
            DirectoryInfo parentDi = new DirectoryInfo(folderPath);
            StringBuilder sb = new StringBuilder(parentDi.Root.FullName);
            var localizedFolderPath = new List<string>();            
            for (; parentDi != null && parentDi.FullName != parentDi.Root.FullName; parentDi = parentDi.Parent)
            {
                 localizedFolderPath.Add(GetLocalizedFolderName(parentDi.FullName));
            }
            for (var i = localizedFolderPath.Count - 1; i >= 0; i--)
            {
                sb.Append(localizedFolderPath[i]);
                if (i > 0) sb.Append(Path.DirectorySeparatorChar);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Returns an empty string if any step fails, after tracing the exception.
        /// </summary>
        private static string GetDisplayNameFromPidl(IntPtr pidl)
        {
            var szName = string.Empty;
            IShellFolder parentFolder = null;

            try
            {
                IntPtr ppv = IntPtr.Zero;
                IntPtr pParentFolder;
                // SHBindToParent returns the parent folder and, in ppv, a pointer into pidl for
                // the last item, which is why ppv is never freed separately.
                ShellApi.SHBindToParent(pidl, GUIDs.IID_IShellFolder, out pParentFolder, ref ppv);

                try
                {
                    parentFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(pParentFolder, typeof(IShellFolder));
                }
                finally
                {
                    if (pParentFolder != IntPtr.Zero)
                    {
                        // The wrapper holds its own reference, so the raw pointer is released at
                        // once; the wrapper itself is released in the outer finally.
                        Marshal.Release(pParentFolder);
                    }
                }


                STRRET strRet;
                // Flag value 0 asks for the normal, human-readable display name.
                parentFolder.GetDisplayNameOf(ppv, 0, out strRet);

                ShellApi.StrRetToBSTR(ref strRet, pidl, out szName);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }
            finally
            {
                if (parentFolder != null)
                {
                    Marshal.ReleaseComObject(parentFolder);
                }
            }
            return szName;
        }

        /// <summary>
        /// When bPath is true, the name is requested for parsing, which gives a full file-system
        /// path for file-system items; otherwise the normal display name is returned.
        /// </summary>
        public static string GetShellFolderName(IShellFolder pShellFolder, IntPtr idl, [MarshalAs(UnmanagedType.Bool)] bool bPath)
        {
            if (pShellFolder == null)
            {
                throw new ArgumentNullException("pShellFolder");
            }
            string sPath;
            uint dwFlags = 0;

            if (bPath)
            {
                dwFlags |= ShellApi.SHGDN_FORPARSING;
            }

            STRRET strRet;
            pShellFolder.GetDisplayNameOf(idl, dwFlags, out strRet);
            ShellApi.StrRetToBSTR(ref strRet, idl, out sPath);
            return sPath;
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Returns IntPtr.Zero when the path cannot be resolved; the caller frees any nonzero
            /// result.
            /// </summary>
            [DllImport("shell32.dll", EntryPoint = "ILCreateFromPathW", CharSet = CharSet.Unicode)]
            // ReSharper disable once MemberHidesStaticFromOuterClass
            public static extern IntPtr ILCreateFromPath([In, MarshalAs(UnmanagedType.LPWStr)] string path);
        }
    }
}
