/*
 * Defines the abstract node of a file explorer tree. Each node carries its path, display text,
 * icon, size, timestamps and flags, and links to ParentNode and ChildNodes. Derived classes supply
 * paged and filtered enumeration of children, icon loading, creation of nodes from a path or a
 * shell item, and disposal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZennoRo
{
    public abstract class FileExplorerData : IDisposable
    {
        private string _fullPath = string.Empty;
        private bool _isLoadedWhenInit = false;
        private bool _isShowCheckBox = true;
        private bool _isDefaultNull = false;

        public bool IsLoadedWhenInit
        {
            get { return _isLoadedWhenInit; }
            // The equality check only skips a redundant store; the class raises no change
            // notification either way.
            set
            {
                if (_isLoadedWhenInit != value)
                {
                    _isLoadedWhenInit = value;
                }
            }
        }

        /// <summary>
        /// 返回第pageIndex页的文件夹孩子，pageSize指定一页显示的条数
        /// </summary>
        /// <param name="pageSize">每页的个数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="isEndPage">是否是最后一页</param>
        /// <returns></returns>
        public abstract List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage, EnumerateDirectoriesSetting setting = null);

        /// <summary>
        /// ChildNodes is abstract with a setter, so a derived class decides whether children are
        /// stored or computed on access.
        /// </summary>
        public abstract List<FileExplorerData> ChildNodes
        {
            get;
            set;
        }

        public string FullPath
        {
            get { return _fullPath; }
            set
            {
                if (_fullPath != value)
                {
                    _fullPath = value;
                }
            }
        }

        public ImageSource Icon { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Gives the single character just before the first colon, so "Local Disk (C:)" sorts as
        /// "C". Text with no colon is returned whole. A colon in the first position makes Substring
        /// throw, which falls back to DisplayName.
        /// </summary>
        public string SortName
        {
            get
            {
                if (DisplayName.Contains(":"))
                {
                    try
                    {
                        return DisplayName.Substring(DisplayName.IndexOf(':') - 1, 1);
                    }
                    catch
                    {
                        return DisplayName;
                    }
                }
                else
                {
                    return DisplayName;
                }
            }
        }
        public string ToolTip { get; set; }

        public bool IsShowCheckBox
        {
            get
            {
                return _isShowCheckBox;
            }
            set
            {
                if (_isShowCheckBox != value)
                {
                    _isShowCheckBox = value;
                }
            }
        }
        public long Size { get; set; }
        public DateTime? LastModifyTime { get; set; }
        public bool IsFolder { get; set; }
        public bool IsExpandWhenInit { get; set; }

        public bool IsComputerNodes { get; set; }

        public bool IsNetworkNodes { get; set; }

        public bool IsComputer { get; set; }

        public object ShellObject { get; set; }

        public FileExplorerData ParentNode { get; set; }

        public List<string> AllFiles { get; set; }

        public object UserData { get; set; }

        public string FileType { get; set; }

        public bool IsDefaultNull
        {
            get
            {
                return _isDefaultNull;
            }
            set
            {
                if (_isDefaultNull != value)
                {
                    _isDefaultNull = value;
                }
            }
        }

        /// <summary>
        /// Unlike the paged overload, these take no page arguments and return IEnumerable, so the
        /// derived class chooses whether results are produced lazily.
        /// </summary>
        public abstract IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false);
        public abstract IEnumerable<FileExplorerData> EnumerateFiles(string filter);
        public abstract IEnumerable<FileExplorerData> EnumerateDirectories(string filter);
        public abstract void LoadIcon();
        public abstract FileExplorerData InsertFromPath(string path);
        public abstract FileExplorerData InsertFromShell(Shell.DataSourceShell shell);
        /// <summary>
        /// Dispose is abstract with no base cleanup, so each derived class must release its own
        /// resources.
        /// </summary>
        public abstract void Dispose();
    }
}
