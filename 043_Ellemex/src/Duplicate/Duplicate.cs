/*
 * Turns scanner output into groups of duplicates for display. setResult builds exact groups, first
 * of duplicate folders and then of duplicate files, and AppendResultForSimilar adds groups of
 * similar images. Each group is a SimilarDupItem whose Items hold FolderItem, FileItem or
 * SimilarFileItem entries, and groups go into both sourceItems and the bound Items collection,
 * sorted by the path of their first entry and numbered per mode. Later groups reuse item objects
 * already built for the same path: exact-file groups search the folder groups in sourceItems, and
 * similar groups look up path-keyed maps through CreateNewFileItem, so that sharing only happens
 * when setResult runs first. Path dictionaries also let the thumbnail event handler find the items
 * to refresh, and a date range is widened as similar files are read.
 */
namespace Ellemex.Duplicate
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Threading;
    using Controls;
    using Helper;
    using System.Drawing;
    using System.IO;
    using System.Drawing.Imaging;
    using System.Text;
    using System.Text.RegularExpressions;

    #endregion

    /// <summary>
    /// Result model for the duplicate views; list-level property setters call NotifyPropertyChanged
    /// from ModelBase, while changes inside the collections are reported by ObservableCollection
    /// itself.
    /// </summary>
    public class Duplicate : ModelBase
    {
        public Duplicate()
        {
            // ThumbnailExtracted is a static event on DuplicateHelper, so every instance
            // constructed registers its own handler on the same event.
            Ellemex.DuplicateManager.DuplicateHelper.ThumbnailExtracted += DuplicateHelper_ThumbnailExtracted;
        }

        /// <summary>
        /// The handler posts its work with BeginInvoke, so it returns at once and the dictionary
        /// lookups and ReportThumbnailChanged calls run later on the UI dispatcher's thread. A path
        /// can be a key in both maps, for example a file listed in an exact-file group that also
        /// lies inside a duplicate folder; in that case both items are notified.
        /// </summary>
        private void DuplicateHelper_ThumbnailExtracted(object sender, Ellemex.DuplicateManager.ThumbnailExtractedEventArgs e)
        {
            if (e != null && e.Path != null)
            {
                Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate()
                {
                    // The path is read inside the delegate, when the dispatcher runs it, not when
                    // the event was raised.
                    var path = e.Path;
                    // The null checks on the values are needed as well as ContainsKey, because the
                    // maps can hold a null entry for a key.
                    if (filePathTofiles.ContainsKey(path) && filePathTofiles[path] != null)
                    {
                        filePathTofiles[path].ReportThumbnailChanged();
                    }

                    if (filePathToFolderfiles.ContainsKey(path) && filePathToFolderfiles[path] != null)
                    {
                        filePathToFolderfiles[path].ReportThumbnailChanged();
                    }
                });
            }
        }

        /// <summary>
        /// Maps a normalized file path to the FileItem built for it by setResult (exact-file
        /// groups) or AppendResultForSimilar (plain similar entries); read by the thumbnail
        /// handler. It is not cleared by setResult or CleanItems.
        /// </summary>
        private Dictionary<string, FileItem> filePathTofiles = new Dictionary<string, FileItem>();

        /// <summary>
        /// Maps file paths inside duplicate folders to their FileItems; filled by
        /// FolderItem.IndexFile, which receives this field by ref from setResult.
        /// </summary>
        private Dictionary<string, FileItem> filePathToFolderfiles = new Dictionary<string, FileItem>();

        private List<string> keepFolders = new List<string>();

        public List<string> AddScanPath { get; set; }

        #region Private
        /// <summary>
        /// Groups shown to the UI. Every group added by setResult or AppendResultForSimilar is also
        /// kept in sourceItems.
        /// </summary>
        private ObservableCollection<DupItem> items;

        private ObservableCollection<string> scanPaths;

        private int dupCount;

        private double dupSize;
        
        private List<DupItem> unMarkedDupItems = new List<DupItem>();

        /// <summary>
        /// Every group built so far. setResult searches it for enclosing folder groups, and each
        /// setResult call adds all of it to Items at the end.
        /// </summary>
        private List<DupItem> sourceItems = new List<DupItem>();

        private ObservableCollection<ItemBase> deletedItems = new ObservableCollection<ItemBase>();

        /// <summary>
        /// The range starts at the extreme values so that the first timestamp compared replaces
        /// both ends; ResetTimeRange restores these sentinels.
        /// </summary>
        private DateTime earlistTime = DateTime.MaxValue;

        private DateTime latestTime = DateTime.MinValue;

        /// <summary>
        /// Distinct file paths seen while building groups. setResult clears it at the start,
        /// AppendResultForSimilar only adds to it, and FolderItem.IndexFile also appends to it by
        /// ref.
        /// </summary>
        private List<string> allFiles = new List<string>();

        public IEnumerable<DupItem> SourceItems
        {
            get
            {
                return sourceItems;
            }
        }
        #endregion Private

        #region Public Properties
        /// <summary>
        /// Created lazily on first read, so callers never get null. The setter replaces the whole
        /// collection and raises a change for "Items".
        /// </summary>
        public ObservableCollection<DupItem> Items
        {
            get
            {
                if (items == null)
                {
                    items = new ObservableCollection<DupItem>();
                }

                return items;
            }

            set
            {
                items = value;
                NotifyPropertyChanged("Items");
            }
        }

        /// <summary>
        /// The setter replaces the collection without raising a property change, so bindings to
        /// DeletedItems do not see the swap.
        /// </summary>
        public ObservableCollection<ItemBase> DeletedItems
        {
            get { return deletedItems; }

            set
            {
                if (this.deletedItems != value)
                {
                    this.deletedItems = value;
                }
            }
        }

        /// <summary>
        /// Created lazily like Items; the setter raises a change for "ScanPaths".
        /// </summary>
        public ObservableCollection<string> ScanPaths
        {
            get
            {
                if (scanPaths == null)
                {
                    scanPaths = new ObservableCollection<string>();
                }

                return scanPaths;
            }
            set
            {
                scanPaths = value;

                NotifyPropertyChanged("ScanPaths");
            }
        }

        public int DupCount
        {
            get
            {
                return dupCount;
            }

            set
            {
                dupCount = value;
                NotifyPropertyChanged("DupCount");
            }
        }

        /// <summary>
        /// Counted on each read with no change notification. Exact groups use modes prefixed
        /// "Exact.", so only the "Similar.*" groups from AppendResultForSimilar are counted.
        /// </summary>
        public int SimilarGroupCount
        {
            get
            {
                return Items.OfType<SimilarDupItem>().Count(i => i.SimilarMode.StartsWith("Similar"));
            }
        }

        public double DupSize
        {
            get
            {
                return dupSize;
            }

            set
            {
                dupSize = value;
                NotifyPropertyChanged("DupSize");
            }
        }

        /// <summary>
        /// Computed on each read. It sums Size over group entries, skipping entries in
        /// duplicate-folder mode and SimilarFileItem wrappers, and adds to the deleted total the
        /// entries flagged IsDelete. Example: a group with entries of 10 and 20 bytes, where the
        /// 20-byte one is flagged, gives a total of 30 and a deleted size of 20. Bindings refresh
        /// only through UpdateSummaryInfo.
        /// </summary>
        public string TotalSummaryInfo
        {
            get
            {
                long totalSize = 0;
                long deletedSize = 0;
                int removeCount = GetCurrentRemoveCount();          
                foreach (var item in this.Items)
                {
                    if (item != null)
                    {
                        foreach (ItemBase file in item.Items)
                        {
                            if (file.IsInDuplicateFolderMode)
                            {
                                continue;
                            }
                            if (file is SimilarFileItem)
                            {
                                continue;
                            }
                            if (file.IsDelete)
                            {
                                deletedSize += file.Size;
                            }
                            
                            totalSize += file.Size;
                        }
                    }
                }

                // The resource format receives the total size, the deleted size (both passed
                // through ByteToString) and the remove count, in that order.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Strings.IDS_NOT_CAN_REMOVED, ItemBase.ByteToString(totalSize), ItemBase.ByteToString(deletedSize), removeCount);
            }
        }

        /// <summary>
        /// Counts the files that removal would still act on: entries flagged IsDelete that are not
        /// yet IsDeleted. A plain FileItem adds one. A FolderItem adds its files that are not yet
        /// deleted. Example: a flagged folder of 5 files, 2 of them already deleted, adds 3.
        /// Entries in duplicate-folder mode add nothing, and SimilarFileItem entries are excluded
        /// from the file branch.
        /// </summary>
        public int GetCurrentRemoveCount()
        {
            int removeCount = 0;
            this.Items.ForEach(
                i =>
                {
                    i.Items.ForEach(j =>
                        {
                            if (j.IsDelete && !j.IsDeleted)
                            {
                                if (j is FileItem && !(j is SimilarFileItem))
                                {
                                    FileItem file = j as FileItem;
                                    if (file != null && !file.IsInDuplicateFolderMode)
                                    {
                                        removeCount++;

                                    }
                                }
                                else if (j is FolderItem)
                                {
                                    
                                    FolderItem duplicatefoldItem = j as FolderItem;
                                    if (duplicatefoldItem != null && !duplicatefoldItem.IsInDuplicateFolderMode)
                                    {
                                        removeCount += (duplicatefoldItem.Files.Count(item => !item.IsDeleted));
                                    }
                                }
                            }
                        });
                });

            return removeCount;
        }

        /// <summary>
        /// Both ends are only ever widened by the similar-file code, so without this reset a new
        /// pass keeps the range of earlier passes.
        /// </summary>
        public void ResetTimeRange()
        {
            this.earlistTime = DateTime.MaxValue;
            this.latestTime = DateTime.MinValue;
        }

        public DateTime EarlistTime
        {
            get
            {
                return this.earlistTime;
            }
            set
            {
                this.earlistTime = value;
            }
        }

        public DateTime LatestTime
        {
            get
            {
                return this.latestTime;
            }
            set
            {
                this.latestTime = value;
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later additions and the clear done by setResult.
        /// </summary>
        public List<string> AllFiles
        {
            get
            {
                return allFiles;
            }
        }


        public bool HasExactDuplicate
        {
            get;
            set;
        }
        #endregion Public Properties

        #region Event Handlers

        /// <summary>
        /// TotalSummaryInfo has no setter, so this explicit change notification is the only way its
        /// bindings re-read it.
        /// </summary>
        public void UpdateSummaryInfo()
        {
            this.NotifyPropertyChanged("TotalSummaryInfo");
        }
        #endregion Event Handlers

        /// <summary>
        /// Builds exact-duplicate groups. exactFolder maps a type code to groups of folder paths;
        /// exactFiles is a list of groups of file paths, matched by index with exactFilesFlags.
        /// Folder groups are built first and put into sourceItems before the file groups, because
        /// the file loop searches sourceItems for a duplicate folder that encloses each file. The
        /// file groups are then titled, appended to sourceItems, and every group in sourceItems is
        /// added to Items, including groups added by earlier calls.
        /// </summary>
        public void setResult(Dictionary<int, List<List<string>>> exactFolder, List<List<string>> exactFiles, List<List<string>> exactFilesFlags)
        {
            // newGroup collects the folder groups, is cleared after they move into sourceItems,
            // and is then reused for the file groups.
            List<DupItem> newGroup = new List<DupItem>();

            // Only AllFiles is reset here; the path dictionaries and the keep/remove maps keep
            // their earlier entries.
            this.AllFiles.Clear();
            if (exactFolder != null)
            {
                foreach (var pair in exactFolder)
                {
                    try
                    {
                        var tempContainedFolders = new List<List<string>>();

                        // The containment test appends a backslash to both sides, so "A\B" counts
                        // as containing "A\B\C" but not "A\BC", and it != f stops a folder from
                        // counting as containing itself. Example: groups {A\X, B\X} and {A\X\S,
                        // B\X\S}: the second is deferred because "A\X\S\" starts with "A\X\".
                        foreach (var folders in pair.Value)
                        {
                            //If a group is contained in another exact group, defer it until its super group is handled.
                            if (folders.Any(it => pair.Value.Any(dupFolder => dupFolder.Any(f => (it + "\\").StartsWith(f + "\\") && it != f))))
                            {
                                tempContainedFolders.Add(folders);
                            }
                            else
                            {
                                var item = new SimilarDupItem();
                                // Type code 2 means video and 1 means audio; any other key is
                                // treated as an exact image group. The same key is cast to
                                // FileType below.
                                if (pair.Key == 2)
                                {
                                    item.SimilarMode = "Exact.Video";
                                }
                                else if (pair.Key == 1)
                                {
                                    item.SimilarMode = "Exact.Audio";
                                }
                                else
                                {
                                    item.SimilarMode = "Exact.Exact";
                                }
                                // The keep folder follows the KeepDuplicateType setting: Earliest
                                // keeps the folder with the smallest creation time and Latest the
                                // largest. With any other setting keepItem stays null, and no
                                // folder is moved to the front or cleared of its delete flag. The
                                // comparisons are strict, so on a tie the first folder in the
                                // group stays the keep folder.
                                FolderItem keepItem = null;
                                foreach (string folder in folders)
                                {
                                    FolderItem folderItem = new FolderItem();
                                    folderItem.Type = (FileType)pair.Key;
                                    // Normalizes separators and drops a trailing backslash, so
                                    // "A/B/" becomes "A\B". The prefix checks later compare
                                    // against this form.
                                    string path = folder.Replace('/', '\\');
                                    path = path.TrimEnd('\\');
                                    folderItem.Path = path;

                                    DirectoryInfo directoryInfo = new DirectoryInfo(path);
                                    // Dates are kept both as display strings and as DateTime
                                    // objects; the keep choice below parses the CreateTime strings
                                    // back rather than using CreateTimeObject.
                                    folderItem.ModificationDate = directoryInfo.LastWriteTime.ToShortDateString() + " " + directoryInfo.LastWriteTime.ToLongTimeString();
                                    folderItem.ModificationDateObject = directoryInfo.LastWriteTime;
                                    folderItem.CreateTime = directoryInfo.CreationTime.ToShortDateString() + " " + directoryInfo.CreationTime.ToLongTimeString();
                                    folderItem.CreateTimeObject = directoryInfo.CreationTime;
                                    if (Ellemex.Duplicate.Properties.Settings.Default.SelectedKeepDuplicateType == Controls.OptionTabs.KeepDuplicateType.Earliest.ToString())
                                    {
                                        if (keepItem == null || DateTime.Parse(folderItem.CreateTime) < DateTime.Parse(keepItem.CreateTime))
                                        {
                                            keepItem = folderItem;
                                        }
                                    }
                                    else if (Ellemex.Duplicate.Properties.Settings.Default.SelectedKeepDuplicateType == Controls.OptionTabs.KeepDuplicateType.Latest.ToString())
                                    {
                                        if (keepItem == null || DateTime.Parse(folderItem.CreateTime) > DateTime.Parse(keepItem.CreateTime))
                                        {
                                            keepItem = folderItem;
                                        }
                                    }
                                    item.Items.Add(folderItem);
                                    // SuperGroup is the back reference that SyncOrderOfGroup
                                    // follows, through DuplicateFolder.SuperGroup, to order files
                                    // by their folder group.
                                    folderItem.SuperGroup = item;
                                    // Registers the folder's files in AllFiles and in
                                    // filePathToFolderfiles. Both are passed by ref because
                                    // IndexFile receives the fields themselves.
                                    folderItem.IndexFile(ref allFiles, ref filePathToFolderfiles);
                                    // Only image folders enter the folder map, keyed by the folder
                                    // string as received. CreateNewFileItem scans these folders'
                                    // Files when a similar image is not found in the file map.
                                    if (folderItem.Type == FileType.Image)
                                    {
                                        AppendToFolderHashMap(folder, folderItem);
                                    }
                                }
                                // The keep folder is forced out of deletion and moved to index 0,
                                // so the first entry of a group is the one kept.
                                if (keepItem != null)
                                {
                                    keepItem.IsDelete = false;
                                    keepItem.IsRecommendedDelete = false;
                                    item.Items.Remove(keepItem);
                                    item.Items.Insert(0, keepItem);
                                }
                                newGroup.Add(item);
                            }
                        }
                        // Handles the deferred nested groups in passes. Each pass builds the
                        // groups not contained in another still-deferred group and defers the rest
                        // again, until none remain. Example: three nesting levels leave two levels
                        // after the first loop; one pass builds the middle level and the next
                        // builds the innermost.
                        do
                        {
                            try
                            {
                                // The deferred list is copied out and cleared so that this pass
                                // can refill it with the groups that are still blocked.
                                var sourceFolders = new List<string>[tempContainedFolders.Count];
                                tempContainedFolders.CopyTo(sourceFolders);
                                tempContainedFolders.Clear();
                                foreach (var folders in sourceFolders)
                                {
                                    //If a group is contained in another exact group, defer it until its super group is handled.
                                    if (folders.Any(it => sourceFolders.Any(dupFolder => dupFolder.Any(f => (it + "\\").StartsWith(f + "\\") && it != f))))
                                    {
                                        tempContainedFolders.Add(folders);
                                    }
                                    else
                                    {
                                        var item = new SimilarDupItem();
                                        if (pair.Key == 2)
                                        {
                                            item.SimilarMode = "Exact.Video";
                                        }
                                        else if (pair.Key == 1)
                                        {
                                            item.SimilarMode = "Exact.Audio";
                                        }
                                        else
                                        {
                                            item.SimilarMode = "Exact.Exact";
                                        }
                                        // isAdded becomes true only when some folder of the group
                                        // was not found inside an already-built duplicate folder.
                                        // A group whose folders all reuse existing FolderItems is
                                        // not added as a group of its own; those items are only
                                        // marked as lying in a duplicate folder.
                                        bool isAdded = false;
                                        foreach (string folder in folders)
                                        {
                                            FolderItem duplicateFolderItem = null;
                                            if (newGroup != null)
                                            {
                                                try
                                                {
                                                    // Finds the first built group with an entry equal to
                                                    // or enclosing this folder, using the same
                                                    // backslash-suffixed prefix test. It then reuses the
                                                    // entry in that folder's ItemsCollection whose Path
                                                    // equals the folder string exactly, so both groups
                                                    // share one FolderItem.
                                                    DupItem dupItem = newGroup.FirstOrDefault(dupItem1 => dupItem1.Items.Any(folderItem => (folder + "\\").StartsWith(folderItem.Path + "\\")));
                                                    if (dupItem != null)
                                                    {
                                                        FolderItem parentFolderItem = dupItem.Items.FirstOrDefault(folderItem => (folder + "\\").StartsWith(folderItem.Path + "\\")) as FolderItem;
                                                        if (parentFolderItem != null)
                                                        {
                                                            duplicateFolderItem = parentFolderItem.ItemsCollection.FirstOrDefault(it => it.Path == folder) as FolderItem;
                                                            if (duplicateFolderItem != null)
                                                            {
                                                                // These links record the enclosing duplicate folder
                                                                // and its group. SyncOrderOfGroup and the keep
                                                                // choice below depend on them.
                                                                duplicateFolderItem.IsInDuplicateFolder = true;
                                                                duplicateFolderItem.DupFolderItem = dupItem;
                                                                duplicateFolderItem.DuplicateFolder = parentFolderItem;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(e.Message);
                                                }
                                            }
                                            // A folder not found inside a duplicate folder is
                                            // built fresh. Unlike the first pass, it gets no
                                            // SuperGroup, no entry in the folder map and no
                                            // date-based keep choice.
                                            if (duplicateFolderItem == null)
                                            {
                                                duplicateFolderItem = new FolderItem();
                                                duplicateFolderItem.Type = (FileType)pair.Key;
                                                string path = folder.Replace('/', '\\');
                                                path = path.TrimEnd('\\');
                                                duplicateFolderItem.Path = path;

                                                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                                                duplicateFolderItem.ModificationDate = directoryInfo.LastWriteTime.ToShortDateString() + " " + directoryInfo.LastWriteTime.ToLongTimeString();
                                                duplicateFolderItem.ModificationDateObject = directoryInfo.LastWriteTime;
                                                duplicateFolderItem.CreateTime = directoryInfo.CreationTime.ToShortDateString() + " " + directoryInfo.CreationTime.ToLongTimeString();
                                                duplicateFolderItem.CreateTimeObject = directoryInfo.CreationTime;
                                                duplicateFolderItem.IndexFile(ref allFiles, ref filePathToFolderfiles);
                                                isAdded = true;
                                            }
                                            item.Items.Add(duplicateFolderItem);
                                        }
                                        if (isAdded)
                                        {
                                            if (item.Items.Count > 0)
                                            {
                                                // In nested groups the keep entry is the first one
                                                // not flagged IsDelete, whatever the date setting.
                                                // It moves to the front and its flag is cleared.
                                                FolderItem keepFolderItem = item.Items.FirstOrDefault(it => it != null && !it.IsDelete) as FolderItem;
                                                if (keepFolderItem != null)
                                                {
                                                    keepFolderItem.IsRecommendedDelete = false;
                                                    item.Items.Remove(keepFolderItem);
                                                    item.Items.Insert(0, keepFolderItem);
                                                    keepFolderItem.IsDelete = false;
                                                }
                                            }
                                            newGroup.Add(item);
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(e.Message);
                            }
                        } while (!Ellemex.DuplicateManager.DuplicateHelper.IsNullOrEmpty(tempContainedFolders));
                        
                    }
                    catch (Exception e)
                    {
                        Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(e.Message);
                    }
                }
                try
                {
                    int tt = 0;
                    // Folder groups are sorted by the path of their first entry before titles are
                    // numbered. Each mode is numbered on its own: two Exact.Exact groups and one
                    // Exact.Video group become titles ending 1 and 2, and 1.
                    this.sourceItems.AddRange(newGroup.OrderBy(item => item.Items.First().Path).ToList());
                    
                    foreach (var item in this.sourceItems.Where(item => ((SimilarDupItem)item).SimilarMode == "Exact.Exact").ToList())
                    {
                        tt++;
                        // All three folder modes use the same duplicate-folders title string; only
                        // the counters differ.
                        item.Title = string.Format("{0} {1}", Resources.Strings.IDS_DUPLICATE_FOLDERS, tt);
                    }

                    tt = 0;
                    foreach (var item in this.sourceItems.Where(item => ((SimilarDupItem)item).SimilarMode == "Exact.Video").ToList())
                    {
                        tt++;
                        item.Title = string.Format("{0} {1}", Resources.Strings.IDS_DUPLICATE_FOLDERS, tt);
                    }

                    tt = 0;
                    foreach (var item in this.sourceItems.Where(item => ((SimilarDupItem)item).SimilarMode == "Exact.Audio").ToList())
                    {
                        tt++;
                        item.Title = string.Format("{0} {1}", Resources.Strings.IDS_DUPLICATE_FOLDERS, tt);
                    }
                }
                catch (Exception ex1)
                {
                    Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(ex1.Message);
                }
                newGroup.Clear();
            }

            if (exactFiles != null)
            {
                int groupIndex = -1;
                foreach (var files in exactFiles)
                {
                    groupIndex++;
                    try
                    {
                        // A file group is skipped when every entry in its flag list is non-empty.
                        // If exactFilesFlags is null or shorter than exactFiles, this line throws
                        // and the catch around the group drops it.
                        if (exactFilesFlags.ElementAt(groupIndex).All(file => !Ellemex.DuplicateManager.DuplicateHelper.IsNullOrEmpty(file)))
                        {
                            continue;
                        }
                        
                        FileType fileType = FileType.Image;
                        
                        SimilarDupItem item = new SimilarDupItem();
                        // The type of the whole group comes from the extension of its first file.
                        // An empty group keeps the Image default, adds nothing and is dropped at
                        // the isAdded check.
                        if (!Ellemex.DuplicateManager.DuplicateHelper.IsNullOrEmpty(files))
                        {
                            var file = files.ElementAt(0);
                            if (Helper.FileExtensions.IsVideoFile(file))
                            {
                                item.SimilarMode = "Exact.Video";
                                fileType = FileType.Video;
                            }
                            else if (Helper.FileExtensions.IsMusicFile(file))
                            {
                                item.SimilarMode = "Exact.Audio";
                                fileType = FileType.Audio;
                            }
                            else
                            {
                                item.SimilarMode = "Exact.Exact";
                                fileType = FileType.Image;
                            }
                        }
                        
                        FileItem keepFileItem = null;
                        int index = 0;
                        bool isAdded = false;
                        
                        foreach (var file in files)
                        {
                            try
                            {
                                FileItem fileItem = null;
                                string path = file.Replace('/', '\\');
                                path = path.TrimEnd('\\');
                                // The parent directory is used to find a duplicate folder that
                                // encloses this file; SafeGetDirectoryName keeps the backslash of
                                // a drive root.
                                string folderPath = SafeGetDirectoryName(path);
                                // Looks only at groups of the same mode whose entries are equal to
                                // or enclose the file's directory. A match lets the file group
                                // share the FileItem already indexed in that folder instead of
                                // building a second one.
                                DupItem dupItem = sourceItems.FirstOrDefault(dupItem1 => (dupItem1 as SimilarDupItem).SimilarMode == item.SimilarMode && dupItem1.Items != null && dupItem1.Items.Any(folderItem => (folderPath + "\\").StartsWith(folderItem.Path + "\\")));
                                if (dupItem != null)
                                {
                                    FolderItem parentFolderItem = dupItem.Items.FirstOrDefault(folderItem => (folderPath + "\\").StartsWith(folderItem.Path + "\\")) as FolderItem;
                                    if (parentFolderItem != null)
                                    {
                                        fileItem = parentFolderItem.Files.FirstOrDefault(fileItem1 => fileItem1.Path == path);
                                        if (fileItem != null)
                                        {
                                            fileItem.Type = fileType;
                                            fileItem.IsInDuplicateFolder = true;
                                            fileItem.DupFolderItem = dupItem;
                                            fileItem.DuplicateFolder = parentFolderItem;
                                        }
                                    }
                                }
                                // A file not found in a duplicate folder is built from FileInfo.
                                // If reading it fails, the file is traced and left out of the
                                // group. isAdded marks that at least one new item was built.
                                if (fileItem == null)
                                {
                                    fileItem = new FileItem();
                                    fileItem.Type = fileType;
                                    fileItem.Path = path;
                                    try
                                    {
                                        var fileInfo = new FileInfo(fileItem.Path);
                                        fileItem.ModificationDate = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToLongTimeString();
                                        fileItem.ModificationDateObject = fileInfo.LastWriteTime;
                                        fileItem.CreateTime = fileInfo.CreationTime.ToShortDateString() + " " + fileInfo.CreationTime.ToLongTimeString();
                                        fileItem.CreateTimeObject = fileInfo.CreationTime;
                                        fileItem.Size = fileInfo.Length;
                                        isAdded = true;
                                    }
                                    catch (Exception e)
                                    {
                                        Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(e.Message);
                                        continue;
                                    }
                                }
                               
                                
                                // The same Earliest/Latest rule used for folders picks the keep
                                // file by comparing parsed CreateTime strings.
                                if (Ellemex.Duplicate.Properties.Settings.Default.SelectedKeepDuplicateType == Controls.OptionTabs.KeepDuplicateType.Earliest.ToString())
                                {
                                    if (keepFileItem == null || DateTime.Parse(fileItem.CreateTime) < DateTime.Parse(keepFileItem.CreateTime))
                                    {
                                        keepFileItem = fileItem;
                                    }
                                }
                                else if (Ellemex.Duplicate.Properties.Settings.Default.SelectedKeepDuplicateType == Controls.OptionTabs.KeepDuplicateType.Latest.ToString())
                                {
                                    if (keepFileItem == null || DateTime.Parse(fileItem.CreateTime) > DateTime.Parse(keepFileItem.CreateTime))
                                    {
                                        keepFileItem = fileItem;
                                    }
                                }
                                item.Items.Add(fileItem);
                                fileItem.SuperGroup = item;
                                // Only exact image files enter the file map, keyed by the
                                // normalized path. AppendToFileHashMap keeps the first item for a
                                // key, which CreateNewFileItem later returns.
                                if (item.SimilarMode == "Exact.Exact")
                                {
                                    AppendToFileHashMap(path, fileItem);
                                }
                                if (!allFiles.Contains(path))
                                {
                                    allFiles.Add(path);
                                }
                                // No ContainsKey guard here: a path already in the map makes Add
                                // throw, and the per-file catch traces it after the item has
                                // already joined the group.
                                filePathTofiles.Add(path, fileItem);
                                index++;
                            }
                            catch (Exception e)
                            {
                                Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(e.Message);
                            }
                        }
                        // A group made only of files reused from duplicate folders is not added,
                        // because those files are already shown under their folder groups.
                        if (!isAdded)
                        {
                            continue;
                        }
                        // When a file lies in a duplicate folder, its delete flag comes from that
                        // folder's state. The keep file is then the first entry not flagged for
                        // deletion, moved to the front without changing any flag.
                        if (item.Items.Any(file => file.IsInDuplicateFolder))
                        {
                            keepFileItem = item.Items.FirstOrDefault(file => !file.IsDelete) as FileItem;
                            if (keepFileItem != null)
                            {
                                keepFileItem.IsRecommendedDelete = false;
                                item.Items.Remove(keepFileItem);
                                item.Items.Insert(0, keepFileItem);
                            }
                        }
                        else if (keepFileItem != null)
                        {
                            keepFileItem.IsDelete = false;
                            keepFileItem.IsRecommendedDelete = false;
                            item.Items.Remove(keepFileItem);
                            item.Items.Insert(0, keepFileItem);
                        }
                        newGroup.Add(item);
                    }
                    catch (Exception e)
                    {
                        Ellemex.DuplicateManager.MHStackTrace.Instance.TraceMessage(e.Message);
                    }
                }
            }

            // File groups are sorted and numbered per mode like the folder groups, but each mode
            // gets its own title string.
            var groups = newGroup.OrderBy(item => item.Items.First().Path).ToList();

            int groupNumber = 0;
            foreach (var item in groups.Where(item => ((SimilarDupItem)item).SimilarMode == "Exact.Exact").ToList())
            {
                groupNumber++;
                item.Title = string.Format("{0} {1}", Resources.Strings.IDS_DUPLICATE_IMAGES, groupNumber);
            }

            groupNumber = 0;
            foreach (var item in groups.Where(item => ((SimilarDupItem)item).SimilarMode == "Exact.Video").ToList())
            {
                groupNumber++;
                item.Title = string.Format("{0} {1}", Resources.Strings.IDS_DUPLICATE_VIDEOS, groupNumber);
            }

            groupNumber = 0;
            foreach (var item in groups.Where(item => ((SimilarDupItem)item).SimilarMode == "Exact.Audio").ToList())
            {
                groupNumber++;
                item.Title = string.Format("{0} {1}", Resources.Strings.IDS_DUPLICATE_AUDIOS, groupNumber);
            }

            this.sourceItems.AddRange(groups);
            foreach (var item in this.sourceItems)
            {
                this.Items.Add(item);
            }
        }


        /// <summary>
        /// File path to list of items; AppendToFileHashMap only ever stores one item per key.
        /// </summary>
        Dictionary<string, List<ItemBase>> filesKeepAndRemoveHashMap = new Dictionary<string, List<ItemBase>>();

        /// <summary>
        /// Folder string to every image FolderItem registered under it.
        /// </summary>
        Dictionary<string, List<ItemBase>> foldersKeepAndRemoveHashMap = new Dictionary<string, List<ItemBase>>();

        /// <summary>
        /// Later calls with a key already present are ignored, so the first item registered for a
        /// path is the one reused.
        /// </summary>
        private void AppendToFileHashMap(string key, ItemBase file)
        {
            if (!filesKeepAndRemoveHashMap.ContainsKey(key))
            {
                List<ItemBase> exactFileLog = new List<ItemBase>();
                exactFileLog.Add(file);

                filesKeepAndRemoveHashMap.Add(key, exactFileLog);
            }
        }
        

        /// <summary>
        /// Unlike the file map, repeated keys append, so all FolderItems for the same folder string
        /// stay searchable.
        /// </summary>
        private void AppendToFolderHashMap(string key, ItemBase folder)
        {
            if (!foldersKeepAndRemoveHashMap.ContainsKey(key))
            {
                List<ItemBase> exactFolderLog = new List<ItemBase>();
                exactFolderLog.Add(folder);
                foldersKeepAndRemoveHashMap.Add(key, exactFolderLog);
            }
            else
            {
                foldersKeepAndRemoveHashMap[key].Add(folder);
            }
        }

        /// <summary>
        /// Gets the group title for a similar mode.
        /// </summary>
        /// <param name="similarMode"></param>
        public static string GetSimilarTitle(string similarMode)
        {
            // An unknown mode leaves the title empty, so a group title becomes just a space and
            // its number.
            string title = string.Empty;
            switch (similarMode)
            {
                case "Similar.Formats":
                    title = Resources.Strings.IDS_FORMATS_GROUP;
                    break;
                case "Similar.Location":
                    title = Resources.Strings.IDS_PLACES_GROUP;
                    break;
                case "Similar.Motive":
                    title = Resources.Strings.IDS_MOTIVE_GROUP;
                    break;
                case "Similar.Resized":
                    title = Resources.Strings.IDS_RESIZED_GROUP;
                    break;
                case "Similar.SeriesImage":
                    title = Resources.Strings.IDS_SERIES_IMAGES_GROUP;
                    break;
                case "Similar.Other":
                    title = Resources.Strings.IDS_OTHER_GROUP;
                    break;
            }

            return title;
        }

        /// <summary>
        /// Get image Property Taken
        /// </summary>
        public DateTime? GetDateTakenFromImage(String path)
        {
            // Any failure, such as an unreadable file, a missing property or an unparsable value,
            // returns null, and callers then fall back to the last write time.
            try
            {
                // Only the first two colons are replaced, so a value shaped like "a:b:c d:e:f"
                // becomes "a-b-c d:e:f", with the time part left as it was for DateTime.Parse.
                Regex re = new Regex(":");
                using (FileStream sourceStream = new FileStream(path, System.IO.FileMode.Open, FileAccess.Read))
                {
                    // Color management and image data validation are both turned off. The stream's
                    // using block encloses the image's, so the stream stays open for as long as
                    // the image is in use.
                    using (Image image = Image.FromStream(sourceStream, false, false))
                    {
                        PropertyItem propItem = image.GetPropertyItem(36867);
                        return DateTime.Parse(re.Replace(Encoding.UTF8.GetString(propItem.Value), "-", 2));
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Similar Group

        /// <summary>
        /// Adds one batch of similar-image groups for a single mode. Each group is a list of
        /// entries; an entry with one path becomes a plain FileItem, and an entry with more paths
        /// becomes a SimilarFileItem holding an item per path. positions is matched to groups by
        /// index, and extra groups get no position. Cancellation is checked before each group, each
        /// entry and each added group. A cancel stops the method, but items, paths, map entries and
        /// the date range already updated stay changed.
        /// </summary>
        public void AppendResultForSimilar(List<List<List<string>>> similarFiles, string similarMode, List<Tuple<double, double>> positions)
        {
            if (Helper.ESScannerManager.Instance.IsSimilarCanceled)
            {
                return;
            }
            if (similarFiles != null)
            {
                if (similarFiles.Count == 0)
                {
                    return;
                }
                int groupIndex = -1;
                List<DupItem> newGroup = new List<DupItem>();
                foreach (var files in similarFiles)
                {
                    if (Helper.ESScannerManager.Instance.IsSimilarCanceled)
                    {
                        return;
                    }
                    groupIndex++;
                    SimilarDupItem item = new SimilarDupItem();
                    item.SimilarMode = similarMode;
                    if (positions != null && groupIndex < positions.Count)
                    {
                        item.Position = positions[groupIndex];
                    }
                    int index = 0;
                    bool isAdded = false;
                    int insertIndex = 0;
                    foreach (var file in files)
                    {
                        if (Helper.ESScannerManager.Instance.IsSimilarCanceled)
                        {
                            return;
                        }
                        // An empty entry also takes this branch. FirstOrDefault then yields null,
                        // Replace throws, and the catch skips the entry.
                        if (file.Count <= 1)
                        {
                            //Normal file item
                            try
                            {
                                FileItem fileItem = null;
                                string filePath = file.FirstOrDefault().Replace('/', '\\');
                                filePath = filePath.TrimEnd('\\');
                                
                                fileItem = new FileItem();
                                fileItem.Path = filePath;
                                fileItem.IsDelete = false;
                                fileItem.IsRecommendedDelete = false;
                                var fileInfo = new FileInfo(filePath);
                                fileItem.ModificationDate = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToLongTimeString();
                                fileItem.ModificationDateObject = fileInfo.LastWriteTime;
                                fileItem.CreateTime = fileInfo.CreationTime.ToShortDateString() + " " + fileInfo.CreationTime.ToLongTimeString();
                                fileItem.CreateTimeObject = fileInfo.CreationTime;
                                // The date range uses the taken time when the image has one, else
                                // the last write time. The comparisons include equality, so after
                                // a reset the first file sets both ends.
                                DateTime? takenTime = GetDateTakenFromImage(filePath);
                                fileItem.TakenTime = takenTime;
                                if (takenTime.HasValue)
                                {
                                    if (takenTime >= this.LatestTime)
                                    {
                                        this.LatestTime = takenTime.Value;
                                    }
                                    if (takenTime <= this.EarlistTime)
                                    {
                                        this.EarlistTime = takenTime.Value;
                                    }
                                }
                                else
                                {
                                    if (fileInfo.LastWriteTime >= this.LatestTime)
                                    {
                                        this.LatestTime = fileInfo.LastWriteTime;
                                    }
                                    if (fileInfo.LastWriteTime <= this.EarlistTime)
                                    {
                                        this.EarlistTime = fileInfo.LastWriteTime;
                                    }
                                }
                                fileItem.Size = fileInfo.Length;
                                isAdded = true;

                                // This key is the path as received, while CreateNewFileItem looks
                                // up the normalized form.
                                AppendToFileHashMap(file.FirstOrDefault(), fileItem);

                                // Raw files are inserted at the front in arrival order and other
                                // files appended. Example: entries jpg1, raw1, jpg2, raw2 end as
                                // raw1, raw2, jpg1, jpg2.
                                if (fileItem.IsRawFile)
                                {
                                    item.Items.Insert(insertIndex, fileItem);
                                    insertIndex++;
                                }
                                else
                                {
                                    item.Items.Add(fileItem);
                                }
                                
                                if (!this.AllFiles.Contains(filePath))
                                {
                                    this.AllFiles.Add(filePath);
                                }

                                // Guarded, so the first item built for a path stays the one the
                                // thumbnail handler refreshes.
                                if (!filePathTofiles.ContainsKey(filePath))
                                {
                                    filePathTofiles.Add(filePath, fileItem);
                                }
                                
                            }
                            catch (Exception e)
                            {
                                Ellemex.DuplicateManager.MHStackTrace.Instance.Trace(e);
                                continue;
                            }
                        }
                        else
                        {
                            // CreateNewFileItem can return an item already built by setResult, so
                            // one object can appear both in an exact group and inside this
                            // wrapper. Paths it cannot resolve are left out, and the wrapper is
                            // still added even if it ends up with no sub-items.
                            SimilarFileItem sfileItem = new SimilarFileItem();
                            sfileItem.IsExactItem = true;
                            sfileItem.SubItems.Clear();
                            for (int i = 0; i < file.Count; i++)
                            {
                                FileItem fileItem;
                                if (CreateNewFileItem(file[i], out fileItem))
                                {
                                    AppendToFileHashMap(file[i], fileItem);
                                  
                                    sfileItem.SubItems.Add(fileItem);

                                    // For an item that CreateNewFileItem has just built, the range
                                    // was already updated there; repeating it changes nothing,
                                    // because the range only widens.
                                    DateTime? takenTime = GetDateTakenFromImage(fileItem.Path);
                                    fileItem.TakenTime = takenTime;
                                    if (takenTime.HasValue)
                                    {
                                        if (takenTime >= this.LatestTime)
                                        {
                                            this.LatestTime = takenTime.Value;
                                        }
                                        if (takenTime <= this.EarlistTime)
                                        {
                                            this.EarlistTime = takenTime.Value;
                                        }
                                    }
                                    else
                                    {
                                        if (fileItem.ModificationDateObject >= this.LatestTime)
                                        {
                                            this.LatestTime = fileItem.ModificationDateObject;
                                        }
                                        if (fileItem.ModificationDateObject <= this.EarlistTime)
                                        {
                                            this.EarlistTime = fileItem.ModificationDateObject;
                                        }
                                    }
                                }
                            }
                            isAdded = true;
                            // Sub-items are put in the file order of the wrapper's super group
                            // only when it already has one.
                            if (sfileItem.SuperGroup != null)
                            {
                                SyncOrderOfGroup(sfileItem.SuperGroup.Items.OfType<FileItem>().ToList(), sfileItem.SubItems);
                            }
                            item.Items.Add(sfileItem);
                        }
                        index++;
                    }
                    if (isAdded)
                    {
                        newGroup.Add(item);
                    }
                }
                // Positions were assigned before sorting, so each stays with its own group while
                // titles are renumbered in path order.
                newGroup = newGroup.OrderBy(item => item.Items.First().Path).ToList();
                int groupId = 0;
                foreach (var item in newGroup)
                {
                    if (Helper.ESScannerManager.Instance.IsSimilarCanceled)
                    {
                        return;
                    }
                    groupId++;
                    item.Title = string.Format("{0} {1}", GetSimilarTitle(similarMode),groupId);
                }
                if (Helper.ESScannerManager.Instance.IsSimilarCanceled)
                {
                    return;
                }
                foreach (var item in newGroup)
                {
                    if (Helper.ESScannerManager.Instance.IsSimilarCanceled)
                    {
                        return;
                    }
                    this.Items.Add(item);
                    this.sourceItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Resolves a path to a shared item in a fixed order. First the file map, which returns the
        /// first item registered there. Next every image duplicate folder's Files, compared by
        /// exact path. Only then is a new item built from FileInfo, with the date range widened. It
        /// returns false when the mapped entry is not a FileItem or FileInfo fails; file may then
        /// be null or partly filled.
        /// </summary>
        private bool CreateNewFileItem(string filePath, out FileItem file)
        {
            filePath = filePath.Replace('/', '\\').TrimEnd('\\');
            if (filesKeepAndRemoveHashMap.ContainsKey(filePath))
            {
                file = filesKeepAndRemoveHashMap[filePath].FirstOrDefault() as FileItem;
                if (file != null)
                {
                    return true;
                }
                return false;
            }
            else
            {
                // This fallback scan visits every file of every registered image folder, so its
                // cost grows with the total size of the duplicate folders.
                foreach (string key in foldersKeepAndRemoveHashMap.Keys)
                {
                    foreach (ItemBase folderItem in foldersKeepAndRemoveHashMap[key])
                    {
                        foreach (FileItem fileItem in ((FolderItem)folderItem).Files)
                        {
                            if (filePath == fileItem.Path)
                            {
                                file = fileItem;
                                return true;
                            }
                        }
                    }
                }
            }

            file = new FileItem();
            string path = filePath.Replace('/', '\\');
            path = path.TrimEnd('\\');
            file.Path = path;
            file.IsDelete = false;
            file.IsRecommendedDelete = false;
            try
            {
                var fileInfo = new FileInfo(path);
                file.ModificationDate = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToLongTimeString();
                file.ModificationDateObject = fileInfo.LastWriteTime;
                file.CreateTime = fileInfo.CreationTime.ToShortDateString() + " " + fileInfo.CreationTime.ToLongTimeString();
                file.CreateTimeObject = fileInfo.CreationTime;
                file.Size = fileInfo.Length;
                DateTime? takenTime = GetDateTakenFromImage(path);
                file.TakenTime = takenTime;
                if (takenTime.HasValue)
                {
                    if (takenTime >= this.LatestTime)
                    {
                        this.LatestTime = takenTime.Value;
                    }
                    if (takenTime <= this.EarlistTime)
                    {
                        this.EarlistTime = takenTime.Value;
                    }
                }
                else
                {
                    if (fileInfo.LastWriteTime >= this.LatestTime)
                    {
                        this.LatestTime = fileInfo.LastWriteTime;
                    }
                    if (fileInfo.LastWriteTime <= this.EarlistTime)
                    {
                        this.EarlistTime = fileInfo.LastWriteTime;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion Similar Group




        /// <summary>
        /// Returns the text before the last backslash, keeping the backslash for a drive root.
        /// Examples: "C:\a.jpg" gives "C:\", "C:\A\b.jpg" gives "C:\A", and a name with no
        /// backslash, null or empty is returned as it is.
        /// </summary>
        private static string SafeGetDirectoryName(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return path;
            }
            int pos = path.LastIndexOf('\\');
            if (pos < 0)
            {
                //Desn't contain any '\'
                return path;
            }
            // Only a drive-letter root, with the backslash at index 2 after a colon, keeps its
            // trailing separator.
            if (pos == 2 && path[1] == ':')
            {
                //Root path
                return path.Substring(0, pos + 1);
            }

            return path.Substring(0, pos);
        }

        /// <summary>
        /// Uses a synchronous Invoke, so the caller waits until the UI thread has cleared both
        /// lists. The path maps, AllFiles, the keep/remove maps and the date range are left as they
        /// are.
        /// </summary>
        public void CleanItems()
        {
            Locator.UIDispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate()
            {
                Items.Clear();
                sourceItems.Clear();
            });
        }

        /// <summary>
        /// Drops only the groups whose mode starts with "Similar.", keeping exact groups, in both
        /// lists. Unlike CleanItems, it runs on the calling thread.
        /// </summary>
        public void RemoveSimilarGroup()
        {
            this.Items.RemoveAll(i =>i is SimilarDupItem && (i as SimilarDupItem).SimilarMode.StartsWith("Similar."));
            this.sourceItems.RemoveAll(i => i is SimilarDupItem && (i as SimilarDupItem).SimilarMode.StartsWith("Similar."));
        }

        /// <summary>
        /// This reorders itemsToReorder in place by swapping, so that its leading entries follow the order
        /// of orderSource. For files inside a duplicate folder, the leading entries follow the order of
        /// that folder's super group. itemsToReorder must hold at least one item. When an item is already
        /// at its target index, the swap changes nothing.
        /// </summary>
        private void SyncOrderOfGroup(List<FileItem> orderSource, List<FileItem> itemsToReorder)
        {
           
            // When the first sub-item lies in a duplicate folder, the order comes from that
            // folder's group: keepList gathers the sub-items folder by folder, so files of the
            // group's first (keep) folder lead. Example: folders F1 then F2 with sub-items b (in
            // F2) and a (in F1) give keepList a, b, and the swaps produce a, b.
            if (itemsToReorder.FirstOrDefault().IsInDuplicateFolder)
            {
                DupItem superGroup = itemsToReorder.FirstOrDefault().DuplicateFolder.SuperGroup;
                if (superGroup == null)
                {
                    return;
                }
                List<FileItem> keepList = new List<FileItem>();

                for (int i = 0; i < superGroup.Items.Count; i++)
                {
                    if (superGroup.Items[i] is FolderItem)
                    {
                        FolderItem folderItem = superGroup.Items[i] as FolderItem;
                        foreach (FileItem item in itemsToReorder)
                        {
                            if (folderItem.Files.Contains(item))
                            {
                                keepList.Add(item);
                            }
                        }
                    }
                }

                // Each keepList entry is swapped into position i, so positions before i are
                // already settled when entry i is placed.
                for (int i = 0; i < keepList.Count; i++)
                {
                    if (itemsToReorder.Contains(keepList[i]))
                    {
                        var index = itemsToReorder.IndexOf(keepList[i]);
                        var temp = itemsToReorder[index];
                        itemsToReorder[index] = itemsToReorder[i];
                        itemsToReorder[i] = temp;
                    }
                }
            }
            else
            {
                // Each orderSource entry present in itemsToReorder is swapped into the index it
                // holds in orderSource. Example: orderSource x, y with itemsToReorder y, x: i=0
                // swaps x to the front, and at i=1 y is already in place.
                for (int i = 0; i < orderSource.Count; i++)
                {
                    if (itemsToReorder.Contains(orderSource[i]))
                    {
                        var index = itemsToReorder.IndexOf(orderSource[i]);
                        var temp = itemsToReorder[index];
                        itemsToReorder[index] = itemsToReorder[i];
                        itemsToReorder[i] = temp;
                    }
                }
            }
        }
    }
}
