/*
 * Opens the Windows shell folder picker through COM and returns the chosen file-system path. It
 * returns an empty string if the user cancels or if any exception occurs, since exceptions are
 * swallowed. The starting folder is the nearest existing ancestor of currentPath, or else the
 * user's Videos folder. The picker is owned by the given window handle and titled with a localized
 * string.
 */
using System.IO;
using System.Runtime.InteropServices;
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.Sdk.Resources;
using System;

namespace Elnolin.Dialogs
{
    public static class FolderBrowseDialog
    {
        public static string SelectFolder(string currentPath, IntPtr handle)
        {
            string result = string.Empty;
            IntPtr owner = handle;

            NativeMethods.IFileOpenDialog dialog = (NativeMethods.IFileOpenDialog)Activator.CreateInstance(Type.GetTypeFromCLSID(NativeMethods.Guids.FileOpenDialog));

            if (dialog != null)
            {
                NativeMethods.IShellItem item = null;

                // Walks up past missing folders, e.g. "C:\A\Missing\Clip" becomes "C:\A". Stopping
                // at three characters keeps a root like "C:\" from being trimmed to null.
                while (!string.IsNullOrEmpty(currentPath) && !Directory.Exists(currentPath) && currentPath.Length > 3)
                {
                    currentPath = Path.GetDirectoryName(currentPath);
                }
                if (string.IsNullOrEmpty(currentPath) || !Directory.Exists(currentPath))
                {
                    currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                    try
                    {
                        Directory.CreateDirectory(currentPath);
                    }
                    catch (Exception)
                    {
                        // If creating the folder fails, the path is fetched again with a request
                        // that the shell create it.
                        currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos, Environment.SpecialFolderOption.Create);
                    }
                }

                try
                {
                    NativeMethods.SHCreateItemFromParsingName(currentPath, System.IntPtr.Zero, NativeMethods.Guids.ShellItem, out item);
                    // Without a shell item for the starting folder, the picker is never shown and
                    // the result stays empty.
                    if (item != null)
                    {
                        dialog.SetFolder(item);
                        dialog.SetOptions(NativeMethods.FOS.FOS_PICKFOLDERS | NativeMethods.FOS.FOS_PATHMUSTEXIST);
                        dialog.SetTitle(Strings.IDS_COPY_TO);
                        if (dialog.Show(owner) == (int)NativeMethods.NOERROR)
                        {
                            NativeMethods.IShellItem resultItem = null;
                            dialog.GetResult(out resultItem);
                            if(resultItem != null)
                            {
                                IntPtr pathPtr = IntPtr.Zero;
                                // The shell allocates the path string with the COM task allocator,
                                // so it is copied and then freed here.
                                resultItem.GetDisplayName(NativeMethods.SIGDN.FILESYSPATH, out pathPtr);
                                if(pathPtr != IntPtr.Zero)
                                {
                                    result = Marshal.PtrToStringUni(pathPtr);
                                    Marshal.FreeCoTaskMem(pathPtr);
                                }
                            }
                        }
                        Marshal.ReleaseComObject(item);
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }
    }
}
