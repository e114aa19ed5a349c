/*
 * A tree control over the explorer data, in which each FileExplorerData becomes a FolderInfo node
 * and the roots sit in _roots. Children are listed lazily by LoadChildren, which is reached from
 * expansion, InitTree, Find and the refresh methods. IsLoaded keeps a folder from being listed
 * twice until a refresh resets it. Check state flows down through SetChecked and up to the parents
 * in OnCheckClick, and SelectedFolders reads it back. Watchers created while listing, and the
 * drive helper started on Loaded, are stopped on Unloaded and when the tree is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Duplicate.Resources;
using ZennoRo.Data;
using ZennoRo.Model;
using ZennoRo.Shell;

namespace ZennoRo
{
    /// <summary>
    /// The folder tree: computer (its drives), the user folder and, when enabled, the network.
    /// Folders are listed when first expanded, checked with their subfolders, and watched for
    /// changes while IsEnableWatch is on; drives are listed again when one comes or goes while
    /// IsAutoRefreshDrive is on.
    /// </summary>
    public partial class UCFileTree : UserControl
    {
        private readonly ObservableCollection<FolderInfo> _roots = new ObservableCollection<FolderInfo>();
        /// <summary>
        /// Holds one watcher per listing of a real folder while IsEnableWatch is on; StopWatch
        /// empties it.
        /// </summary>
        private readonly List<WatchHelper> _watchers = new List<WatchHelper>();
        private DriveHelper _driveHelper;

        public UCFileTree()
        {
            InitializeComponent();
            // The tree shows _roots directly, so adding or clearing roots updates it. The next
            // line expects the XAML context menu to have a MenuItem as its first entry.
            tree.ItemsSource = _roots;
            ((MenuItem)tree.ContextMenu.Items[0]).Header = Strings.IDS_ADD_TO_BE_CLEANED;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Raised by the context menu with the chosen folders.
        /// </summary>
        public event ContextMenuAddToCleanItemClickEventHandle AddToCleanItemClick;

        /// <summary>
        /// The folder expanded and selected after the tree is built.
        /// </summary>
        public string DefaultSelectedPath { get; set; }

        public bool IsEnableWatch { get; set; }

        public bool IsAutoRefreshDrive { get; set; }

        /// <summary>
        /// Lists network drives under the computer node.
        /// </summary>
        public bool IsEnableNetworkDrive { get; set; }

        /// <summary>
        /// Adds the network node to the tree.
        /// </summary>
        public bool IsEnableNetworkNode { get; set; }

        public IUserControlFilesExplorer Host { get; set; }

        /// <summary>
        /// The checked folders (a fully checked folder stands for its subfolders); the selected
        /// folder when none is checked.
        /// </summary>
        public List<FolderInfo> SelectedFolders
        {
            get
            {
                // Example: a checked drive C: is returned alone, while a partly checked C: is
                // searched and its checked subfolders are returned instead.
                var folders = new List<FolderInfo>();
                CollectChecked(_roots, folders);
                if (folders.Count == 0)
                {
                    var selected = tree.SelectedItem as FolderInfo;
                    // Placeholder nodes are never returned.
                    if (selected != null && !selected.IsPlaceholder)
                    {
                        folders.Add(selected);
                    }
                }
                return folders;
            }
        }

        /// <summary>
        /// Builds the tree from the given roots, or from the default data source.
        /// </summary>
        public void InitTree(List<FileExplorerData> datas = null)
        {
            // The old watchers are stopped first, since their folders are about to leave the tree.
            StopWatch();
            _roots.Clear();
            if (datas == null)
            {
                try
                {
                    using (var factory = new DefaultDataFactory())
                    {
                        datas = factory.InitDefaultDataSource(null, true, new DataFactorySetting { IsEnableNetworkNode = IsEnableNetworkNode });
                    }
                }
                catch (Exception ex)
                {
                    // A failing factory is logged and leaves the tree empty.
                    LogHelper.Log(ex);
                }
            }
            if (datas == null)
            {
                return;
            }
            foreach (var data in datas)
            {
                // Data that yields no FolderInfo is skipped.
                var folder = DataFactory.GetFolderInfo(data, null);
                if (folder == null)
                {
                    continue;
                }
                _roots.Add(folder);
                if (data.IsExpandWhenInit)
                {
                    // The root is listed before it is expanded, so it opens with its children
                    // already present.
                    LoadChildren(folder);
                    folder.IsExpanded = true;
                }
            }
            if (!string.IsNullOrEmpty(DefaultSelectedPath))
            {
                // The returned task is already complete when it comes back.
                ExpandTreeByPath(DefaultSelectedPath);
            }
        }

        public Task InitTreeAsync(List<FileExplorerData> datas)
        {
            // Runs synchronously on the caller's thread, and the returned task is already
            // complete.
            InitTree(datas);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Expands the tree down to the folder and selects it.
        /// </summary>
        public Task ExpandTreeByPath(string path)
        {
            // Find lists every folder on the way down, so the target can be found even if nothing
            // was expanded before.
            var folder = Find(_roots, path);
            if (folder != null)
            {
                folder.IsSelectedItem = true;
            }
            return Task.FromResult(folder != null);
        }

        /// <summary>
        /// Lists the computer's drives again.
        /// </summary>
        public void ReflashDrive()
        {
            foreach (var computer in _roots.Where(r => r.FileExplorerData != null && r.FileExplorerData.IsComputer))
            {
                // Resetting IsLoaded lets LoadChildren list the drives again; LoadChildren clears
                // the old nodes first.
                computer.IsLoaded = false;
                LoadChildren(computer);
            }
        }

        /// <summary>
        /// Lists the folder's subfolders again (a folder not yet expanded only gets its expander
        /// right).
        /// </summary>
        public void RefreshFolder(FolderInfo folder)
        {
            if (folder == null)
            {
                return;
            }
            if (!Dispatcher.CheckAccess())
            {
                // A caller on another thread is sent to the UI thread and waits there until the
                // refresh is done.
                Dispatcher.Invoke(new Action(() => RefreshFolder(folder)));
                return;
            }
            if (folder.IsLoaded)
            {
                folder.IsLoaded = false;
                LoadChildren(folder);
            }
            else if (folder.FileExplorerData != null)
            {
                // A fresh node is built for the same data, and its children are moved across and
                // re-parented, so this node itself stays in the tree.
                var fresh = DataFactory.GetFolderInfo(folder.FileExplorerData, folder.Parent);
                folder.ChildNodes.Clear();
                foreach (var child in fresh.ChildNodes)
                {
                    child.Parent = folder;
                    folder.ChildNodes.Add(child);
                }
            }
        }

        private void LoadChildren(FolderInfo folder)
        {
            // Placeholders and nodes without data are never listed.
            if (folder.IsLoaded || folder.IsPlaceholder || folder.FileExplorerData == null)
            {
                return;
            }
            // IsLoaded is set before listing, so a second call returns at once. A failed listing
            // still counts as loaded until a refresh.
            folder.IsLoaded = true;
            folder.ChildNodes.Clear();
            var data = folder.FileExplorerData;
            var children = new List<FileExplorerData>();
            try
            {
                var shell = data.ShellObject as DataSourceShell;
                // A node that is not an existing folder but carries a shell item is listed through
                // the shell.
                if (!data.IsComputer && !CommonProvider.Directory.Exists(data.FullPath) && shell != null)
                {
                    children.AddRange(shell.GetSubItems().Select(s => data.InsertFromShell(s)).Where(c => c != null));
                }
                else
                {
                    bool isEndPage;
                    // A page size of int.MaxValue with index 0 returns every folder in one page.
                    children.AddRange(data.EnumerateDirectories(int.MaxValue, 0, out isEndPage, DirectoriesSetting()));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            // The data keeps the same child list that the tree shows.
            data.ChildNodes = children;
            foreach (var child in children)
            {
                if (child.Icon == null)
                {
                    child.LoadIcon();
                }
                // The child nodes are built by DataFactory, each with this folder as its parent.
                folder.ChildNodes.Add(DataFactory.GetFolderInfo(child, folder));
            }
            if (!data.IsComputer && CommonProvider.Directory.Exists(data.FullPath))
            {
                try
                {
                    folder.AllFiles = Directory.GetFiles(data.FullPath).ToList();
                    // A checked folder starts with all its files checked, and otherwise none. When
                    // checked, CheckedFiles is the same list as AllFiles.
                    folder.CheckedFiles = folder.IsChecked == true ? folder.AllFiles : new List<string>();
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex);
                }
                if (IsEnableWatch)
                {
                    // Only existing folders get a watcher, and one is added each time the folder
                    // is listed.
                    var watcher = new WatchHelper(folder) { FileTree = this };
                    watcher.StartWatch();
                    _watchers.Add(watcher);
                }
            }
        }

        private EnumerateDirectoriesSetting DirectoriesSetting()
        {
            // In DefaultExplorerData only the computer node reads DriveTypes.
            var types = new List<DriveType?> { DriveType.Fixed, DriveType.Removable };
            if (IsEnableNetworkDrive)
            {
                types.Add(DriveType.Network);
            }
            return new EnumerateDirectoriesSetting { DriveTypes = types };
        }

        private FolderInfo Find(IEnumerable<FolderInfo> folders, string path)
        {
            // Searches depth-first. A folder matching the path is returned; otherwise the search
            // goes into the computer node and into any folder the path lies under.
            foreach (var folder in folders.Where(f => !f.IsPlaceholder).ToList())
            {
                if (CommonProvider.IsPathEqual(folder.FullPath, path))
                {
                    return folder;
                }
                bool isComputer = folder.FileExplorerData != null && folder.FileExplorerData.IsComputer;
                if (isComputer || IsUnder(path, folder.FullPath))
                {
                    LoadChildren(folder);
                    var found = Find(folder.ChildNodes, path);
                    if (found != null)
                    {
                        // Each ancestor of the found folder is expanded on the way back up.
                        // Example: for C:\Users\A, the computer node, C:\ and C:\Users are listed
                        // and expanded, and C:\Users\A is returned.
                        folder.IsExpanded = true;
                        return found;
                    }
                }
            }
            return null;
        }

        private static bool IsUnder(string path, string folder)
        {
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(path))
            {
                return false;
            }
            // The added backslash keeps C:\Data from matching C:\Data2\x, and a drive root such as
            // C:\ already ends in one. The comparison ignores case.
            string root = folder.EndsWith("\\") ? folder : folder + "\\";
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static void CollectChecked(IEnumerable<FolderInfo> folders, List<FolderInfo> result)
        {
            foreach (var folder in folders.Where(f => !f.IsPlaceholder))
            {
                // A fully checked folder is added without its subfolders, a partly checked one
                // (null) is searched, and an unchecked one is skipped.
                if (folder.IsChecked == true)
                {
                    result.Add(folder);
                }
                else if (folder.IsChecked == null)
                {
                    CollectChecked(folder.ChildNodes, result);
                }
            }
        }

        private void OnItemExpanded(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the item that actually expanded, since the event bubbles up
            // through the parent items.
            var folder = (e.OriginalSource as FrameworkElement)?.DataContext as FolderInfo;
            if (folder != null)
            {
                LoadChildren(folder);
            }
        }

        /// <summary>
        /// A folder's check goes to all its subfolders and files; its parents become checked,
        /// unchecked or partly checked (null) from their children.
        /// </summary>
        private void OnCheckClick(object sender, RoutedEventArgs e)
        {
            var folder = (sender as FrameworkElement)?.DataContext as FolderInfo;
            if (folder == null)
            {
                return;
            }
            // Uses the check as it stands when the click is handled; a null check counts as
            // unchecked.
            bool value = folder.IsChecked == true;
            SetChecked(folder, value);
            // Parents are recomputed from the nearest one upward. Example: a parent whose three
            // children are checked, checked and unchecked becomes null, and so does every parent
            // above it.
            for (var parent = folder.Parent; parent != null; parent = parent.Parent)
            {
                var children = parent.ChildNodes.Where(c => !c.IsPlaceholder).ToList();
                if (children.All(c => c.IsChecked == true))
                {
                    parent.IsChecked = true;
                }
                else if (children.All(c => c.IsChecked == false))
                {
                    parent.IsChecked = false;
                }
                else
                {
                    parent.IsChecked = null;
                }
            }
        }

        private static void SetChecked(FolderInfo folder, bool value)
        {
            folder.IsChecked = value;
            // Only subfolders that are already listed are reached. The files come from AllFiles,
            // and CheckedFiles is empty when the folder's files were never read.
            folder.CheckedFiles = value && folder.AllFiles != null ? folder.AllFiles : new List<string>();
            foreach (var child in folder.ChildNodes.Where(c => !c.IsPlaceholder))
            {
                SetChecked(child, value);
            }
        }

        private void OnAddToCleanClick(object sender, RoutedEventArgs e)
        {
            // SelectedFolders is computed at the time of the click.
            AddToCleanItemClick?.Invoke(SelectedFolders);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A helper is created once per load, and only when IsAutoRefreshDrive is on.
            if (IsAutoRefreshDrive && _driveHelper == null)
            {
                _driveHelper = new DriveHelper();
                // DriveChanged is answered by posting ReflashDrive to the control's dispatcher
                // rather than calling it directly.
                _driveHelper.DriveChanged += (drives, isAdd) => Dispatcher.BeginInvoke(new Action(ReflashDrive));
                _driveHelper.Start();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_driveHelper != null)
            {
                _driveHelper.Stop();
                // The field is cleared so that the next Loaded starts a new helper.
                _driveHelper = null;
            }
            StopWatch();
        }

        private void StopWatch()
        {
            foreach (var watcher in _watchers)
            {
                watcher.StopWatch();
            }
            // The list is emptied so that stopped watchers are not stopped again.
            _watchers.Clear();
        }
    }
}
