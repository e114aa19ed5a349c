/*
 * Shows the shell's folder picker through COM and returns the chosen folder's file system path. It
 * returns an empty string when the user cancels or any step fails. Before showing the picker, the
 * given path is trimmed back to its nearest existing parent, and the user's Videos folder is the
 * fallback start folder.
 */
namespace DorleRex.Dialog
{
    using System;
    using System.Runtime.InteropServices;
    using DorleRex.Resources;

    public class FolderBrowseDialog
    {
        public static string SelectFolder(string currentPath, IntPtr handle)
        {
            string result = string.Empty;
            IntPtr owner = handle;
            NativeMethods.IFileOpenDialog fileOpenDialog = (NativeMethods.IFileOpenDialog)Activator.CreateInstance(Type.GetTypeFromCLSID(NativeMethods.Guids.FileOpenDialog));
            if (fileOpenDialog != null)
            {
                NativeMethods.IShellItem shellItem = null;
                // Walks up one level at a time while the path is missing. Stopping at length 3
                // keeps a drive root such as C:\ from being trimmed further. For example,
                // C:\Data\Old\Clips, with only C:\Data present, becomes C:\Data\Old and then
                // C:\Data.
                while (!string.IsNullOrEmpty(currentPath) && !System.IO.Directory.Exists(currentPath) && currentPath.Length > 3)
                {
                    currentPath = System.IO.Path.GetDirectoryName(currentPath);
                }

                // If no existing folder was found, the Videos folder is used and created if
                // needed. If creating it fails, the folder path is requested again with the Create
                // option.
                if (string.IsNullOrEmpty(currentPath) || !System.IO.Directory.Exists(currentPath))
                {
                    currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                    try
                    {
                        System.IO.Directory.CreateDirectory(currentPath);
                    }
                    catch (Exception)
                    {
                        currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos, Environment.SpecialFolderOption.Create);
                    }
                }

                // Any exception from the shell calls is swallowed, leaving result empty.
                try
                {
                    NativeMethods.SHCreateItemFromParsingName(currentPath, IntPtr.Zero, NativeMethods.Guids.ShellItem, out shellItem);
                    if (shellItem != null)
                    {
                        // Current Path
                        fileOpenDialog.SetFolder(shellItem);

                        // Set the custom dialog options
                        fileOpenDialog.SetOptions(NativeMethods.FOS.FOS_PICKFOLDERS | NativeMethods.FOS.FOS_PATHMUSTEXIST );
                        fileOpenDialog.SetTitle(Strings.IDS_SELECT_FOLDER);
                        
                        // The result is read only when Show returns S_OK, which means the user
                        // confirmed a choice.
                        if (fileOpenDialog.Show(owner) == NativeMethods.S_OK)
                        {
                            NativeMethods.IShellItem item = null;
                            fileOpenDialog.GetResult(out item);
                            if (item != null)
                            {
                                IntPtr pathPtr = IntPtr.Zero;
                                item.GetDisplayName(NativeMethods.SIGDN.FILESYSPATH, out pathPtr);
                                if (pathPtr != IntPtr.Zero)
                                {
                                    // The display name is a COM-allocated Unicode string, so it is
                                    // copied into a managed string and then freed with
                                    // FreeCoTaskMem.
                                    result = Marshal.PtrToStringUni(pathPtr);
                                    Marshal.FreeCoTaskMem(pathPtr);
                                }
                            }
                        }

                        // Releases the shell item used as the start folder.
                        Marshal.ReleaseComObject(shellItem);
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
