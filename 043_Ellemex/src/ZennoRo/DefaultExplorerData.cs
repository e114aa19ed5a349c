/*
 * A file-system node for the explorer tree. The node marked IsComputer lists drives, and any other
 * node lists the subfolders and files under FullPath. Every child is a new DefaultExplorerData
 * whose ParentNode is this node. ListDirectories does the folder listing for both
 * EnumerateDirectories overloads, and listing failures are logged and turned into empty results
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZennoRo.Shell;

namespace ZennoRo
{
    /// <summary>
    /// Explorer node over the file system: the computer node lists the ready drives of the chosen
    /// types, a folder node its folders and files. Hidden and system folders are not listed.
    /// </summary>
    public class DefaultExplorerData : FileExplorerData
    {
        public override List<FileExplorerData> ChildNodes { get; set; }

        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage, EnumerateDirectoriesSetting setting = null)
        {
            // The whole list is built on every call and only then cut into a page.
            var all = ListDirectories(setting ?? EnumerateDirectoriesSetting.Default, "*").ToList();
            // Example: with 25 folders, pageSize 10 and pageIndex 2, this returns entries 20 to 24
            // and sets isEndPage to true, since 30 is at least 25. The long cast keeps the product
            // from overflowing for large page sizes.
            isEndPage = (long)(pageIndex + 1) * pageSize >= all.Count;
            return all.Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }

        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            // Folders come before files.
            return EnumerateDirectories("*").Concat(EnumerateFiles("*"));
        }

        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            // The computer node has no files, and a missing folder yields an empty list instead of
            // an exception.
            if (IsComputer || !CommonProvider.Directory.Exists(FullPath))
            {
                return Enumerable.Empty<FileExplorerData>();
            }
            try
            {
                // ToList builds the nodes inside the try, so errors raised while listing land in
                // the catch.
                return new DirectoryInfo(FullPath).GetFiles(filter)
                    .Select(f => (FileExplorerData)new DefaultExplorerData
                    {
                        FullPath = f.FullName,
                        DisplayName = f.Name,
                        Size = f.Length,
                        LastModifyTime = f.LastWriteTime,
                        ParentNode = this,
                    }).ToList();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return Enumerable.Empty<FileExplorerData>();
            }
        }

        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            return ListDirectories(EnumerateDirectoriesSetting.Default, filter).ToList();
        }

        public override void LoadIcon()
        {
            Icon = CommonProvider.LoadFileInfo(FullPath, IsFolder ? FileAttributes.Directory : FileAttributes.Normal);
        }

        public override FileExplorerData InsertFromPath(string path)
        {
            // Only an existing folder gets a node; a file path or a missing folder returns null.
            var info = new DirectoryInfo(path);
            if (!info.Exists)
            {
                return null;
            }
            return new DefaultExplorerData
            {
                FullPath = info.FullName,
                DisplayName = info.Name,
                IsFolder = true,
                LastModifyTime = info.LastWriteTime,
                IsShowCheckBox = IsShowCheckBox,
                ParentNode = this,
            };
        }

        public override FileExplorerData InsertFromShell(DataSourceShell shell)
        {
            if (shell == null)
            {
                return null;
            }
            // A virtual shell item has no file system path, so its parsing name is used as
            // FullPath.
            return new DefaultExplorerData
            {
                FullPath = string.IsNullOrEmpty(shell.Path) ? shell.ParsingName : shell.Path,
                DisplayName = shell.DisplayName,
                Icon = shell.Icon,
                ShellObject = shell,
                IsFolder = true,
                IsShowCheckBox = IsShowCheckBox,
                ParentNode = this,
            };
        }

        public override void Dispose()
        {
            // ShellObject is cleared before disposing, so a second Dispose finds nothing and does
            // nothing.
            var shell = ShellObject as IDisposable;
            ShellObject = null;
            if (shell != null)
            {
                shell.Dispose();
            }
        }

        private IEnumerable<FileExplorerData> ListDirectories(EnumerateDirectoriesSetting setting, string filter)
        {
            if (IsComputer)
            {
                // Only ready drives whose type is in setting.DriveTypes are listed. Example: drive
                // "D:\" labelled "Data" shows as "Data (D:)"; without a label it shows as "D:\".
                return DriveInfo.GetDrives()
                    .Where(d => setting.DriveTypes.Contains(d.DriveType) && d.IsReady)
                    .Select(d => (FileExplorerData)new DefaultExplorerData
                    {
                        FullPath = d.Name,
                        DisplayName = string.IsNullOrEmpty(d.VolumeLabel) ? d.Name : string.Format("{0} ({1})", d.VolumeLabel, d.Name.TrimEnd('\\')),
                        IsFolder = true,
                        IsShowCheckBox = true,
                        ParentNode = this,
                    }).ToList();
            }
            if (!CommonProvider.Directory.Exists(FullPath))
            {
                return Enumerable.Empty<FileExplorerData>();
            }
            try
            {
                // Folders that have either the Hidden or the System attribute are dropped.
                return new DirectoryInfo(FullPath).GetDirectories(filter)
                    .Where(d => (d.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    .Select(d => (FileExplorerData)new DefaultExplorerData
                    {
                        FullPath = d.FullName,
                        DisplayName = d.Name,
                        IsFolder = true,
                        LastModifyTime = d.LastWriteTime,
                        IsShowCheckBox = true,
                        ParentNode = this,
                    }).ToList();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return Enumerable.Empty<FileExplorerData>();
            }
        }
    }
}
