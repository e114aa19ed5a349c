/*
 * Models a scanned folder as a tree of views over one shared set of file items, plus a breadcrumb
 * trail for moving through it. IndexFile fills a root folder's Files and ItemsCollection by
 * walking its whole directory tree. It then creates a child FolderItem for each subfolder that
 * ends up holding indexed files. A child copies its Files and ItemsCollection from its SuperFolder
 * by path prefix on first read, so the parent must be filled before a child is read. The Items
 * view shows only entries directly inside one folder, and FilterChanged, reached through
 * ChangePathCommand, retargets that view and rebuilds Paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Controls;
using System.Windows.Data;
using System.IO;
using Duplicate = Ellemex.DuplicateManager;

using Ellemex.MediaFoundation;
using Ellemex.Duplicate.Resources;
using System.Runtime.Remoting.Contexts;
using System.Windows.Markup;
using System.Windows.Input;
using Ellemex.Duplicate.Views;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// A folder node: a root has no SuperFolder and owns the indexed items, while each child takes
    /// its lists from its parent on first read.
    /// </summary>
    public class FolderItem : ItemBase
    {
        //
        //  Vector property Path
        //
        private ObservableCollection<FolderPath> paths = new ObservableCollection<FolderPath>();
        //
        //  Vector property Files
        //
        private ObservableCollection<FileItem> files;
        /// <summary>
        /// Holds both child folders and files; IndexFile keeps the folders at the front and the
        /// files after them.
        /// </summary>
        private ObservableCollection<ItemBase> itemsCollection;

        public ObservableCollection<ItemBase> ItemsCollection
        {
            get
            {
                if (itemsCollection == null)
                {
                    if (SuperFolder != null)
                    {
                        // A backslash is added to both sides so sibling names that share a prefix
                        // do not match. With Path "D:\Photos", an item "D:\Photos2\a.jpg" is left
                        // out, and an item whose Path equals this folder's Path is kept.
                        var items = SuperFolder.ItemsCollection.Where(item => (item.Path + "\\").StartsWith(Path + "\\")).ToList();
                        itemsCollection = new ObservableCollection<ItemBase>(items);
                    }
                    else
                        itemsCollection = new ObservableCollection<ItemBase>();
                }
                return itemsCollection;
            }
        }
        public ObservableCollection<FileItem> Files
        {
            get
            {
                if (files == null)
                {
                    if (SuperFolder != null)
                    {
                        // This is a snapshot taken on first read; files added to the parent later
                        // do not show up here.
                        var fs = SuperFolder.Files.Where(file => file.Path.StartsWith(Path + "\\")).ToList();
                        files = new ObservableCollection<FileItem>(fs);
                    }
                    else
                        files = new ObservableCollection<FileItem>();
                }
                return files;
            }
            set
            {
                files = value;
                NotifyPropertyChanged("Files");
                // Items is raised too, so bindings to the view read it again.
                NotifyPropertyChanged("Items");
            }
        }


        private ICollectionView items;
        public ICollectionView Items
        {
            get
            {
                if (items == null)
                {
                    // The view is built once and cached; FilterChanged later swaps its filter on
                    // this same instance.
                    items = new ListCollectionView(ItemsCollection);
                    items.Filter = (object item) =>
                    {
                        // Each run of this first filter resets the breadcrumb to this folder alone
                        // and raises Paths, and it runs once per item being tested.
                        paths.Clear();
                        paths.Add(new FolderPath { SelectCommand = ChangePathCommand, Title = Name, Path = Path });
                        NotifyPropertyChanged("Paths");
                        // Only entries directly inside this folder pass, not those deeper down,
                        // and deleted ones are hidden.
                        return ((ItemBase)item).FolderPath == Path && !((ItemBase)item).IsDeleted;
                    };
                }
                return items;
            }
        }

        public void FilterChanged(string folderPath,  bool reloadPath)
        {
            if (reloadPath)
            {
                // The first crumb, for this folder itself, is kept, and everything after it is
                // rebuilt.
                while (paths.Count > 1)
                    paths.RemoveAt(1);
                string sp = folderPath;
                // Each pass strips the last path segment until sp reaches Path. The trimmed
                // comparison covers a drive root: with Path "D:\", stripping "D:\X" leaves "D:",
                // which equals Path without its trailing backslash.
                while (sp != Path && sp != Path.TrimEnd('\\'))
                {
                    string p = sp;
                    string title = sp;
                    int index = sp.LastIndexOf('\\');
                    if (index >= 0 && index < sp.Length - 1)
                    {
                        title = sp.Substring(index + 1);
                        sp = sp.Substring(0, index);
                    }
                    // Each crumb is inserted at index 1 while the walk goes upward, so the trail
                    // reads from the top down. With Path "D:\A" and folderPath "D:\A\B\C", the
                    // list goes [root, C] and then [root, B, C].
                    paths.Insert(1, new FolderPath { SelectCommand = ChangePathCommand, Title = title, Path = p });
                }
            }
            else
            {
                // Without a reload, one crumb for folderPath is appended after the existing trail,
                // titled with its last segment.
                string title = folderPath;
                int index = folderPath.LastIndexOf('\\');
                if (index >= 0 && index < folderPath.Length - 1)
                {
                    title = folderPath.Substring(index + 1);
                }
                paths.Add(new FolderPath { SelectCommand = ChangePathCommand, Title = title, Path = folderPath });
            }
            // The items field is set only by the Items getter, so Items must have been read before
            // this runs. Assigning a new Filter makes the view refresh, and unlike the first
            // filter this one leaves Paths untouched.
            items.Filter = (object item) =>
            {
                return ((ItemBase)item).FolderPath == folderPath && !((ItemBase)item).IsDeleted;
            };
            NotifyPropertyChanged("Paths");
        }

        public ObservableCollection<FolderPath> Paths
        {
            get
            {
                return paths;
            }
        }

        //
        //  Scalar property SelectedItem
        //
        private ItemBase selectedItem;
        public ItemBase SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    NotifyPropertyChanged("SelectedItem");
                }
            }
        }


        private bool isDelete = true;
        public override bool IsDelete
        {
            get
            {
                return isDelete;
            }
            set
            {
                isDelete = value;
                // Only a root folder passes the flag down to every entry in its ItemsCollection; a
                // child folder stores it for itself alone.
                if (SuperFolder == null)
                {
                    foreach (var item in ItemsCollection)
                        item.IsDelete = value;
                }
                NotifyPropertyChanged("IsDelete");
            }
        }

        public override bool IsDeleted
        {
            get
            {
                // Until Files has been read, the base flag is used. After that, the folder counts
                // as deleted when no file in it is left, which includes an empty list.
                if (files == null)
                    return base.IsDeleted;
                return files.Any(i => !i.IsDeleted) ? false : true;
            }
            set
            {
                base.IsDeleted = value;
                NotifyPropertyChanged("IsDeleted");
            }
        }

        public override string Name
        {
            get
            {
                // Returns the text after the last backslash. A path ending in a backslash, such as
                // "D:\", is returned whole.
                int index = Path.LastIndexOf('\\');
                if (index >= 0 && index < Path.Length - 1)
                {
                    return Path.Substring(index + 1);
                }
                return Path;
            }
        }

        public string Drive
        {
             get
             {
                 // For a network path such as "\\server\share\x", the first segment, "server", is
                 // shown.
                 if (Path.StartsWith("\\\\"))
                 {
                     string drive = string.Empty;
                     try
                     {
                        drive = Path.TrimStart('\\').Split('\\').ElementAt(0);
                     }
                     catch (Exception)
                     { }

                     return drive;
                 }
                 // Otherwise the first character is taken as a drive letter.
                 char ch = Path.ElementAt(0);
                 try
                 {
                     DriveInfo drv = new DriveInfo(ch.ToString());
                     if (drv != null)
                     {
                         // A label from FolderHelper wins; next comes the volume label, as in
                         // "Data (C:)". Any exception falls through to a bare "C:".
                         string name = FolderHelper.Instance.GetFolderLabel(drv.Name);
                         if(!string.IsNullOrEmpty(name))
                             return name;

                         name = drv.VolumeLabel;
                         if (!string.IsNullOrEmpty(name))
                             return name + " (" + ch + ":)";
                     }
                 }
                 catch(Exception)
                 {
                 }
                 return ch + ":";
             }
        }

        private long size = -1;
        public override long Size
        {
            get
            {
                // The total is recomputed on every read as the sum of files not deleted, so a
                // value passed to the setter is replaced at the next read. Reading Files here also
                // triggers its lazy copy.
                size = 0;
                if (Files != null)
                {
                    foreach (FileItem i in Files)
                    {
                        if (!i.IsDeleted)
                        {
                            size +=  i.Size;
                        }
                    }
                }
                return size;
            }
            set
            {
                size = value;
                NotifyPropertyChanged("Size");
            }
        }

        public FolderItem SuperFolder { get; set; }

        //
        //  Scalar property FileCountString
        //
        public string FileCountString
        {
            get
            {
                // Counts only files that are not deleted, using the current culture's format.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Strings.IDS_FILE_COUNT_IN_FOLDER, Files.Count(i => !i.IsDeleted));
            }
        }

        //
        //  Method to index files
        //  
        //  [in/out parameters]
        //   filePaths: contains paths indexed
        //   filePathToFolderFilesMap: mapping arry for filepath to dupfolderfile
        //
        public void IndexFile(ref List<string> filePaths, ref Dictionary<string, FileItem> filePathToFolderfiles)
        {
            // Any exception ends indexing quietly and keeps whatever was already added.
            try
            {
                DirectoryInfo d = new DirectoryInfo(Path);
                List<FileInfo> infos = new List<FileInfo>();
                List<DirectoryInfo> subFolders = new List<DirectoryInfo>();
                // Collects every file and every descendant folder of Path in one recursive walk,
                // not only the direct children.
                CollectEntries(d, infos, subFolders);
                foreach (FileInfo f in infos)
                {
                    // Keeps only files whose extension matches this folder's media Type.
                    if ((Type == FileType.Image && FileExtensions.IsImageFile(f.FullName)) ||
                        (Type == FileType.Audio && FileExtensions.IsMusicFile(f.FullName)) ||
                        (Type == FileType.Video && FileExtensions.IsVideoFile(f.FullName)))
                    {
                        if (0 != (f.Attributes & FileAttributes.Hidden) ||
                            0 != (f.Attributes & FileAttributes.System))
                        {
                            continue;
                        }
                        // A path already in the shared map belongs to whichever folder indexed it
                        // first, so it is not added twice.
                        if (filePathToFolderfiles.ContainsKey(f.FullName))
                            continue;
                        FileItem item = new FileItem
                        {
                            Path = f.FullName,
                        };
                        // When the option is on, files under IgnoreMinImageSize kilobytes are
                        // dropped. For example, with a value of 50, anything under 51200 bytes is
                        // skipped, whatever its media type.
                        if (Properties.Settings.Default.IsIgnoreImages && f.Length < Properties.Settings.Default.IgnoreMinImageSize * 1024)
                            continue;

                        item.ModificationDate = f.LastWriteTime.ToShortDateString() + " " + f.LastWriteTime.ToLongTimeString();
                        item.ModificationDateObject = f.LastWriteTime;
                        item.CreateTime = f.CreationTime.ToShortDateString() + " " + f.CreationTime.ToLongTimeString();
                        item.CreateTimeObject = f.CreationTime;
                        item.Size = f.Length;

                        // Files is filled before any child folder is created below, because each
                        // child copies from this list when its Files is first read.
                        Files.Add(item);
                        ItemsCollection.Add(item);

                        filePaths.Add(f.FullName);
                        // Paths already in the map were skipped above, so Dictionary.Add does not
                        // meet a duplicate path here.
                        filePathToFolderfiles.Add(f.FullName, item);
                        item.SuperGroup = SuperGroup;
                        item.IsInDuplicateFolder = true;
                        item.DupFolderItem = SuperGroup;

                        item.DuplicateFolder = this;
                    }
                }
                // addIndex places child folders ahead of all files while keeping their walk order
                // among themselves.
                int addIndex = 0;
                foreach (DirectoryInfo f in subFolders)
                {
                    if (0 != (f.Attributes & FileAttributes.Hidden) ||
                        0 != (f.Attributes & FileAttributes.System))
                    {
                        continue;
                    }
                    string dateCreate = f.CreationTime.ToShortDateString() + " " + f.CreationTime.ToLongTimeString();
                    string dateModify = f.LastWriteTime.ToShortDateString() + " " + f.LastWriteTime.ToLongTimeString();
                    FolderItem item = new FolderItem
                    {
                        Path = f.FullName,
                        CreateTimeObject = f.CreationTime,
                        CreateTime = dateCreate,
                        ModificationDate = dateModify,
                        SuperFolder = this
                    };
                    // Reading item.Files here copies from this folder's files by prefix. Only
                    // subfolders that hold at least one indexed file at any depth are listed.
                    if (!item.Files.IsNullOrEmpty())
                    {
                        ItemsCollection.Insert(addIndex, item);
                        addIndex ++;
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Walks depth-first, taking a folder's files before going into its subfolders. An access
        /// error stops only the folder that raised it; other exceptions go up to IndexFile's catch.
        /// </summary>
        private static void CollectEntries(DirectoryInfo dir, List<FileInfo> fileList, List<DirectoryInfo> dirList)
        {
            try
            {
                fileList.AddRange(dir.GetFiles());
                foreach (DirectoryInfo sub in dir.GetDirectories())
                {
                    dirList.Add(sub);
                    CollectEntries(sub, fileList, dirList);
                }
            }
            catch (UnauthorizedAccessException) { }
        }
        public ICommand ChangePathCommand
        {
            get
            {
                // A new command is built on each read. Its parameter must be a folder path string,
                // and running it rebuilds the breadcrumb from this folder down to that path.
                return new GenericCommand
                {
                    CanExecuteCallback = (parameter) => { return true; },
                    ExecuteCallback = (parameter) =>
                    {
                        FilterChanged((string)parameter, true);
                    },

                };
            }
        }
    }

    /// <summary>
    /// One breadcrumb entry: its title is shown, and its command moves the Items view to its Path
    /// when selected.
    /// </summary>
    public class FolderPath 
    {
        public bool IsFirst { get; set; }
        public ICommand SelectCommand { get; set; }
        public string Title
        {
            get;
            set;
        }
        public string Path { get; set; }
    }
}
