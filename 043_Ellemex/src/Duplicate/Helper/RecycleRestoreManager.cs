/*
 * Lists and acts on Recycle Bin items through the Windows shell COM interfaces. GetAllFiles and
 * DoReCycleCommand both bind the Recycle Bin folder from the desktop folder that GetDesktopFolder
 * returns, then enumerate its items. For each item they build one display name, appending the
 * parsing name's extension when the normal name has none. GetAllFiles returns these names.
 * DoReCycleCommand picks the items whose names appear in the caller's list and invokes a
 * context-menu verb on them, so names from GetAllFiles are the keys callers pass back. Exceptions
 * are traced and swallowed rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Ellemex.DuplicateManager;

#pragma warning disable 

namespace Ellemex.Duplicate.Helper
{
    public class RecycleRestoreManager
    {
        /// <summary>
        /// Shell special-folder ID passed to SHGetFolderLocation to obtain the Recycle Bin's item
        /// ID list.
        /// </summary>
        private const int CSIDL_BITBUCKET = 10;

        /// <summary>
        /// Returns the display names of Recycle Bin items in shell enumeration order, one entry per
        /// item, so two items with the same name give two equal entries. On cancellation it returns
        /// the names gathered so far. If binding fails or a call throws, the result is empty or
        /// partial rather than an exception.
        /// </summary>
        public static IList<string> GetAllFiles(CancellationToken cancellationToken = new CancellationToken())
        {
            IList<string> restorelist = new List<string>();
            try
            {
                //do not go to recycle folder which didn't init ever.After SHGetFolderLocation, creating the CSIDL_BITBUCKET folder
                IntPtr recyclePIDL;
                // The desktop folder is the root against which the absolute Recycle Bin ID list is
                // bound.
                var m_pRCDeskTop = GetDesktopFolder();
                Framework.Toolkit.ShellLib.ShellApi.SHGetFolderLocation(IntPtr.Zero, CSIDL_BITBUCKET, IntPtr.Zero, 0, out recyclePIDL);

                IntPtr lphRCFolder;
                // A nonzero HRESULT means the Recycle Bin folder could not be bound, so an empty
                // list is returned.
                int nRet = m_pRCDeskTop.BindToObject(recyclePIDL, IntPtr.Zero,
                    ref NativeMethods.IID_IShellFolder, out lphRCFolder);
                if (nRet != 0)
                {
                    return restorelist;
                }
                // Wraps the raw interface pointer as an IShellFolder runtime-callable wrapper so
                // its methods can be called from managed code.
                var m_pRCFolder = (Framework.Picker.DataModel.IShellFolder)Marshal.GetTypedObjectForIUnknown(lphRCFolder,
                    typeof(Framework.Picker.DataModel.IShellFolder));
                Framework.Picker.DataModel.IEnumIDList pEnumIDList = null;
                IntPtr pChildPIDL = IntPtr.Zero;
                IntPtr pEnumObjectPointer = IntPtr.Zero;
                Int32 nFetched = 0;
                // One unmanaged STRRET buffer is allocated here and reused for every
                // GetDisplayNameOf call in the loop; it is freed in the finally block.
                IntPtr ptrSTRRET = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.STRRET)));

                try
                {
                    // Retrieve an enumerator for the contents of the recycle folder.
                    int hr = m_pRCFolder.EnumObjects(IntPtr.Zero,
                        NativeMethods.SHCONTF.FOLDERS | NativeMethods.SHCONTF.NONFOLDERS, out pEnumObjectPointer);
                    if (hr == 0)
                    {

                        pEnumIDList =
                            (Framework.Picker.DataModel.IEnumIDList)Marshal.GetObjectForIUnknown(pEnumObjectPointer);
                        // The wrapper holds its own reference, so the reference handed out by
                        // EnumObjects is released at once.
                        Marshal.Release(pEnumObjectPointer);

                        if (pEnumIDList != null)
                        {
                            // Start reading the recycle bin folder. 
                            while ((pEnumIDList.Next(1, out pChildPIDL, out nFetched) == 0) && (nFetched == 1))
                            {
                                // Checked after each item is fetched; breaking ends the
                                // enumeration and the partial list is returned.
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    break;
                                }
                                try
                                {
                                    // Zeroes the first four bytes, the type field, of the reused
                                    // STRRET before each display-name request.
                                    Marshal.WriteInt32(ptrSTRRET, 0, 0);
                                    string strDisplayName = null;
                                    // Retrieve the display name of the file.
                                    if (
                                        m_pRCFolder.GetDisplayNameOf(pChildPIDL, NativeMethods.SHGNO.NORMAL,
                                            ptrSTRRET) == 0)
                                    {
                                        StringBuilder pszDisplayName = new StringBuilder(NativeMethods.MAX_PATH);

                                        // Convert the display name from the STRRET structure to a string.
                                        if (NativeMethods.StrRetToBuf(ptrSTRRET, pChildPIDL, pszDisplayName,
                                            NativeMethods.MAX_PATH) == 0)
                                        {
                                            strDisplayName = pszDisplayName.ToString();
                                            // The normal display name may lack an extension; only
                                            // then is the parsing name fetched and its extension
                                            // appended. For example, a normal name of report with
                                            // a parsing name ending in .txt becomes report.txt. If
                                            // the parsing name has no extension either, the name
                                            // is kept without one.
                                            if (Path.GetExtension(strDisplayName) == string.Empty
                                                &&
                                                m_pRCFolder.GetDisplayNameOf(pChildPIDL, NativeMethods.SHGNO.FORPARSING,
                                                    ptrSTRRET) == 0)
                                            {
                                                StringBuilder pszDisplayNameEx =
                                                    new StringBuilder(NativeMethods.MAX_PATH);
                                                if (NativeMethods.StrRetToBuf(ptrSTRRET, pChildPIDL, pszDisplayNameEx,
                                                    NativeMethods.MAX_PATH) == 0)
                                                {
                                                    string extension = Path.GetExtension(pszDisplayNameEx.ToString());
                                                    if (extension != string.Empty)
                                                    {
                                                        strDisplayName += extension;
                                                    }
                                                }
                                            }
                                            // Only names that converted successfully are added; an
                                            // item whose display name can't be read is skipped
                                            // without a trace.
                                            restorelist.Add(strDisplayName);
                                        }
                                    }

                                    // Free the memory that the shell assigned to the PIDL.
                                    if (pChildPIDL != IntPtr.Zero)
                                    {
                                        // The caller owns each child ID list returned by Next, so
                                        // it is freed once its name has been read.
                                        Marshal.FreeCoTaskMem(pChildPIDL);
                                        pChildPIDL = IntPtr.Zero;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An error on one item is traced and enumeration continues
                                    // with the next item.
                                    MHStackTrace.Instance.Trace(ex);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                finally
                {
                    // Runs on every path once binding has succeeded, freeing the STRRET buffer and
                    // releasing the three COM wrappers.
                    Marshal.FreeCoTaskMem(ptrSTRRET);
                    if (pEnumIDList != null)
                    {
                        Marshal.ReleaseComObject(pEnumIDList);
                    }
                    if (m_pRCDeskTop != null)
                    {
                        Marshal.ReleaseComObject(m_pRCDeskTop);
                    }
                    if (m_pRCFolder != null)
                    {
                        Marshal.ReleaseComObject(m_pRCFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return restorelist;
        }
        

        /// <summary>
        /// Restores the Recycle Bin items whose display names appear in items by invoking the
        /// shell's undelete verb.
        /// </summary>
        public static void Restore(IList<string> items)
        {
            DoReCycleCommand( items, "undelete");
        }

        /// <summary>
        /// Invokes the shell's delete verb on the Recycle Bin items whose display names appear in
        /// items.
        /// </summary>
        public static void Delete(IList<string> items)
        {
            DoReCycleCommand( items, "delete");
        }
        /// <summary>
        /// Binds and enumerates the Recycle Bin the same way as GetAllFiles and collects the ID
        /// lists of items whose names are in items. It then runs cmd as a verb on all of them at
        /// once through a single context menu. An item that appears twice in the bin under one name
        /// is matched twice. Nothing is returned, and errors are only traced.
        /// </summary>
        public static void DoReCycleCommand(IList<string> items, string cmd)
        {
            try
            {
                //do not go to recycle folder which didn't init ever.After SHGetFolderLocation, creating the CSIDL_BITBUCKET folder
                IntPtr recyclePIDL;
                var m_pRCDeskTop = GetDesktopFolder();
                Framework.Toolkit.ShellLib.ShellApi.SHGetFolderLocation(IntPtr.Zero, CSIDL_BITBUCKET, IntPtr.Zero, 0, out recyclePIDL);

                IntPtr lphRCFolder;
                int nRet = m_pRCDeskTop.BindToObject(recyclePIDL, IntPtr.Zero,
                    ref NativeMethods.IID_IShellFolder, out lphRCFolder);
                // If binding fails, the call ends without doing anything.
                if (nRet!=0)
                {
                    return;
                }
                var m_pRCFolder = (Framework.Picker.DataModel.IShellFolder)Marshal.GetTypedObjectForIUnknown(lphRCFolder,
                    typeof(Framework.Picker.DataModel.IShellFolder));
                Framework.Picker.DataModel.IEnumIDList pEnumIDList = null;
                IntPtr pChildPIDL = IntPtr.Zero;
                IntPtr pEnumObjectPointer = IntPtr.Zero;
                Int32 nFetched = 0;
                IntPtr ptrSTRRET = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.STRRET)));

                // Matched child ID lists must stay alive until GetUIObjectOf and InvokeCommand
                // have used them, so they are kept here and freed in the finally block.
                List<IntPtr> childPIDLs = new List<IntPtr>();
                NativeMethods.IContextMenu restoreContextMenu = null;
                try
                {
                    // Retrieve an enumerator for the contents of the recycle folder.
                    int hr = m_pRCFolder.EnumObjects(IntPtr.Zero,
                        NativeMethods.SHCONTF.FOLDERS | NativeMethods.SHCONTF.NONFOLDERS, out pEnumObjectPointer);
                    if (hr == 0)
                    {

                        pEnumIDList =
                            (Framework.Picker.DataModel.IEnumIDList)Marshal.GetObjectForIUnknown(pEnumObjectPointer);
                        Marshal.Release(pEnumObjectPointer);

                        if (pEnumIDList != null)
                        {
                            // Start reading the recycle bin folder. 
                            while ((pEnumIDList.Next(1, out pChildPIDL, out nFetched) == 0) && (nFetched == 1))
                            {
                                try
                                {
                                    Marshal.WriteInt32(ptrSTRRET, 0, 0);
                                    string strDisplayName = null;
                                    // Retrieve the display name of the file.
                                    if (
                                        m_pRCFolder.GetDisplayNameOf(pChildPIDL, NativeMethods.SHGNO.NORMAL,
                                            ptrSTRRET) == 0)
                                    {
                                        StringBuilder pszDisplayName = new StringBuilder(NativeMethods.MAX_PATH);

                                        // Convert the display name from the STRRET structure to a string.
                                        if (NativeMethods.StrRetToBuf(ptrSTRRET, pChildPIDL, pszDisplayName,
                                            NativeMethods.MAX_PATH) == 0)
                                        {
                                            strDisplayName = pszDisplayName.ToString();
                                            if (Path.GetExtension(strDisplayName) == string.Empty
                                                &&
                                                m_pRCFolder.GetDisplayNameOf(pChildPIDL, NativeMethods.SHGNO.FORPARSING,
                                                    ptrSTRRET) == 0)
                                            {
                                                StringBuilder pszDisplayNameEx =
                                                    new StringBuilder(NativeMethods.MAX_PATH);
                                                if (NativeMethods.StrRetToBuf(ptrSTRRET, pChildPIDL, pszDisplayNameEx,
                                                    NativeMethods.MAX_PATH) == 0)
                                                {
                                                    string extension = Path.GetExtension(pszDisplayNameEx.ToString());
                                                    if (extension != string.Empty)
                                                    {
                                                        strDisplayName += extension;
                                                    }
                                                }
                                            }
                                            // Matching calls items.Contains on the composed name,
                                            // so the caller's strings must equal those GetAllFiles
                                            // builds.
                                            if (items.Contains(strDisplayName))
                                            {
                                                childPIDLs.Add(pChildPIDL);
                                            }
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                }
                            }
                        }
                    }

                    // see "IContextMenu Interface" docs on msdn
                    IntPtr pUnknownContextMenu = new IntPtr();
                    IntPtr reserved = new IntPtr();
                    // Requests one IContextMenu covering every matched item. On a nonzero HRESULT
                    // the method returns, and the finally block still runs the cleanup.
                    if (m_pRCFolder.GetUIObjectOf(IntPtr.Zero, (uint)childPIDLs.Count,
                        childPIDLs.ToArray(),
                        ref NativeMethods.IID_IContextMenu, reserved, out pUnknownContextMenu) != 0) return;
                    restoreContextMenu =
                        (NativeMethods.IContextMenu)Marshal.GetObjectForIUnknown(pUnknownContextMenu);
                    // As with the enumerator, the wrapper keeps its own reference, so the raw
                    // pointer's reference is released.
                    Marshal.Release(pUnknownContextMenu);
                    IntPtr pHandle = NativeMethods.CreatePopupMenu();
                    // Fills the popup menu with the handler's commands, using IDs 1 through
                    // 0x7FFF, before the verb is invoked.
                    restoreContextMenu.QueryContextMenu(pHandle, 0, 1, 0x7FFF, NativeMethods.CMF.NORMAL);
                    NativeMethods.CMINVOKECOMMANDINFOEX invoke = new NativeMethods.CMINVOKECOMMANDINFOEX();
                    // cbSize tells the handler which structure layout it is receiving.
                    invoke.cbSize = Marshal.SizeOf(typeof(NativeMethods.CMINVOKECOMMANDINFOEX));
                    string verb = cmd;
                    // The verb is passed by name as an ANSI string, not as a menu command ID.
                    invoke.lpVerb = Marshal.StringToHGlobalAnsi(verb);
                    restoreContextMenu.InvokeCommand(ref invoke);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(ptrSTRRET);
                    if (pEnumIDList != null)
                    {
                        Marshal.ReleaseComObject(pEnumIDList);
                    }
                    if (m_pRCDeskTop != null)
                    {
                        Marshal.ReleaseComObject(m_pRCDeskTop);
                    }
                    if (m_pRCFolder != null)
                    {
                        Marshal.ReleaseComObject(m_pRCFolder);
                    }
                    if (restoreContextMenu != null)
                    {
                        Marshal.ReleaseComObject(restoreContextMenu);
                    }
                    // Frees the matched ID lists collected during enumeration.
                    foreach (var pidL in childPIDLs)
                    {
                        // Free the memory that the shell assigned to the PIDL.
                        if (pidL != IntPtr.Zero)
                        {
                            Marshal.FreeCoTaskMem(pidL);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
        

        
        /// <summary>
        /// Returns an IShellFolder wrapper for the desktop root. The raw pointer gets an extra
        /// AddRef after wrapping; callers release the wrapper with ReleaseComObject in their
        /// finally blocks.
        /// </summary>
        internal static Framework.Picker.DataModel.IShellFolder GetDesktopFolder()
        {
            IntPtr pUnknownDesktop;
            NativeMethods.SHGetDesktopFolder(out pUnknownDesktop);
            var m_pRCDeskTop = (Framework.Picker.DataModel.IShellFolder)Marshal.GetTypedObjectForIUnknown(pUnknownDesktop,
                typeof(Framework.Picker.DataModel.IShellFolder));
            Marshal.AddRef(pUnknownDesktop);
            return m_pRCDeskTop;
        }



    }
}
