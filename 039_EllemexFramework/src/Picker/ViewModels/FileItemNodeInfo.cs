/*
 * Adapts a picker FileItemDataModel to the tree toolkit's INodeInfo. The constructor copies the
 * display name and URI, keeps a folder's PIDL, and turns the file system attributes of the item's
 * local path into NodeAttributes flags. A path is recognised as a drive root when its lower-cased
 * form equals the lower-cased root directory of a drive, and drive roots then get drive flags in
 * place of Hidden and System. A static table, built once from shell special-folder locations, maps
 * PIDLs to SpecialPlace values, and the SpecialPlace property looks up the stored PIDL in it on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Toolkit.TreeProvider;

namespace Ellemex.Framework.Picker.ViewModels
{
    internal class FileItemNodeInfo : INodeInfo
    {
        #region Static members
        /// <summary>
        /// Filled only by the static constructor. Locations the shell cannot resolve are left out,
        /// so a lookup for them falls through to SpecialPlace.None.
        /// </summary>
        private static readonly Dictionary<ItemIdentifierCollection, SpecialPlace> specialPlaces =
            new Dictionary<ItemIdentifierCollection, SpecialPlace>();

        /// <summary>
        /// Returns null if the requested location cannot be resolved.
        /// </summary>
        private static ItemIdentifierCollection PIDLFromCSIDL(NativeMethods.CSIDL csidl)
        {
            IntPtr pPidl;
            // SHGetSpecialFolderLocation returns an HRESULT, and zero (S_OK) is the only value
            // taken as success; any other result yields null.
            int result = NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out pPidl);
            if (result == 0)
                return new ItemIdentifierCollection(pPidl);
            return null;
        }

        static FileItemNodeInfo()
        {
            var csidlSpecialPlaces = new Dictionary<NativeMethods.CSIDL, SpecialPlace>
                                         {
                                             { NativeMethods.CSIDL.APPDATA, SpecialPlace.AppData },
                                             { NativeMethods.CSIDL.DESKTOP, SpecialPlace.Desktop },
                                             { NativeMethods.CSIDL.DRIVES, SpecialPlace.MyComputer },
                                             { NativeMethods.CSIDL.PERSONAL, SpecialPlace.MyDocuments },
                                             { NativeMethods.CSIDL.MYMUSIC, SpecialPlace.MyMusic },
                                             { NativeMethods.CSIDL.MYPICTURES, SpecialPlace.MyPictures },
                                             { NativeMethods.CSIDL.MYVIDEO, SpecialPlace.MyVideo },
                                             { NativeMethods.CSIDL.NETHOOD, SpecialPlace.NetHood },
                                             { NativeMethods.CSIDL.NETWORK, SpecialPlace.Network }
                                         };

            // Entries whose PIDL cannot be resolved are skipped rather than added with a null key.
            foreach (var pair in csidlSpecialPlaces)
            {
                ItemIdentifierCollection pidl = PIDLFromCSIDL(pair.Key);
                if (pidl != null)
                    specialPlaces.Add(pidl, pair.Value);
            }
        }
        #endregion

        public FileItemNodeInfo(FileItemDataModel item)
        {
            // A null item leaves Name, Uri and pidl null and Attrib at its default value, so
            // SpecialPlace reports None.
            if (item == null)
            {
                Trace.TraceWarning("FileItemNodeInfo: invalid FileItemDataModel is passed");
                return;
            }
            Name = item.DisplayName;
            Uri = item.Uri;
            Attrib = NodeAttributes.None;
            var folder = item as FolderItemDataModel;
            if (folder != null)
            {
                pidl = folder.PIDL;
            }
            // Items without a URI keep only the name, the PIDL and no attribute flags.
            if (Uri == null) return;
            String path = Uri.LocalPath;
            // Lower-casing this path and the root path below makes the drive-root test ignore
            // case, so a LocalPath of C:\ becomes c:\ and equals the root c:\.
            path = path.ToLower();
            // Every failure caught below is only traced, and any flags set before the failure are
            // kept.
            try
            {
                FileAttributes fileAttributes = File.GetAttributes(path);
                if ((fileAttributes & FileAttributes.Archive) != 0)
                {
                    Attrib |= NodeAttributes.Archive;
                }
                if ((fileAttributes & FileAttributes.Compressed) != 0)
                {
                    Attrib |= NodeAttributes.Compressed;
                }
                if ((fileAttributes & FileAttributes.Encrypted) != 0)
                {
                    Attrib |= NodeAttributes.Encrypted;
                }
                if ((fileAttributes & FileAttributes.Hidden) != 0)
                {
                    Attrib |= NodeAttributes.Hidden;
                }
                if ((fileAttributes & FileAttributes.ReadOnly) != 0)
                {
                    Attrib |= NodeAttributes.ReadOnly;
                }
                if ((fileAttributes & FileAttributes.System) != 0)
                {
                    Attrib |= NodeAttributes.System;
                }
                if ((fileAttributes & FileAttributes.Directory) != 0)
                {
                    Attrib |= NodeAttributes.Directory;
                }

                // Only a path equal to its drive's root, such as c:\, is treated as a drive. For
                // c:\windows the root is c:\, so that path keeps only its file flags.
                var driveInfo = new DriveInfo(path);
                DirectoryInfo rootDirectory = driveInfo.RootDirectory;
                String rootPath = rootDirectory.FullName.ToLower();
                if (rootPath == path)
                    GrabDriveInfoAttribs(driveInfo);
            }
            catch (ArgumentException ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (PathTooLongException ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (NotSupportedException ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (FileNotFoundException ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (DirectoryNotFoundException ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (UnauthorizedAccessException ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (IOException)
            {
                // handle DriveInfo for a path "C:\fakefolder"
                DriveInfo[] drives = DriveInfo.GetDrives();
                // FileNotFoundException and DirectoryNotFoundException derive from IOException but
                // are caught above, so only other I/O errors reach here. A drive root is still
                // found by comparing the path with the root of every drive, so it keeps its drive
                // flags even when its attributes could not be read.
                foreach (DriveInfo drive in drives)
                {
                    DirectoryInfo rootDirectory = drive.RootDirectory;
                    String rootPath = rootDirectory.FullName.ToLower();
                    if (rootPath == path)
                    {
                        GrabDriveInfoAttribs(drive);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called only for drive roots, after the file flags are set. XOR toggles a flag, so each
        /// flag is tested first to make the XOR a clear. Drive is then added, plus Network for
        /// network drives and RemovableDrive for CD-ROM drives.
        /// </summary>
        private void GrabDriveInfoAttribs(DriveInfo drive)
        {
            if ((Attrib & NodeAttributes.Hidden) != 0)
                Attrib ^= NodeAttributes.Hidden;
            if ((Attrib & NodeAttributes.System) != 0)
                Attrib ^= NodeAttributes.System;
            Attrib |= NodeAttributes.Drive;
            if (drive.DriveType == DriveType.Network)
                Attrib |= NodeAttributes.Network;
            if (drive.DriveType == DriveType.CDRom)
                Attrib |= NodeAttributes.RemovableDrive;
        }

        #region INodeInfo Members
        public String Name { get; private set; }
        public Uri Uri { get; private set; }
        /// <summary>
        /// Computed afresh on each read by scanning the static table.
        /// </summary>
        public SpecialPlace SpecialPlace { get { return SpecialPlaceByPIDL(pidl); } }
        public NodeAttributes Attrib { get; private set; }
        /// <summary>
        /// No icon is supplied; this always returns null.
        /// </summary>
        public Icon Icon { get { return null; } }
        #endregion

        #region Helper members
        private readonly ItemIdentifierCollection pidl;

        private static SpecialPlace SpecialPlaceByPIDL(ItemIdentifierCollection pidl)
        {
            if (pidl == null) return SpecialPlace.None;

            try
            {
                // Keys are compared one by one with Equals rather than through a dictionary
                // lookup, and the first match wins.
                foreach (ItemIdentifierCollection key in specialPlaces.Keys)
                {
                    if (key != null && key.Equals(pidl))
                    {
                        return specialPlaces[key];
                    }
                }
                // Reached when no key matches; the catch below turns this into SpecialPlace.None.
                throw new KeyNotFoundException();
            }
            catch (KeyNotFoundException)
            {
                return SpecialPlace.None;
            }
        }
        #endregion
    }
}
