/*
 * View model for one folder in the picker's tree. It mirrors its FolderItemDataModel's Children
 * into Files and Subfolders as collection events arrive, passing each new item through the owner's
 * filter. FoldersTree is a composite whose Content starts with this folder; while the folder is
 * expanded, Content also holds each subfolder's own FoldersTree. Expanding starts a background
 * load of the data model, and while subfolders arrive, one that leads toward the owner's
 * InitialUri can be selected or expanded automatically. FindFolder resolves a URI path one segment
 * at a time, loading folders synchronously as it descends, and top-level folders answer the
 * owner's find broadcast with their closest match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Toolkit.TreeProvider;

namespace Ellemex.Framework.Picker.ViewModels
{
    internal class FolderItemViewModel : FileItemViewModel
    {
        private bool isExpanded;

        private ObservableCollection<FolderItemViewModel> subfolders = new ObservableCollection<FolderItemViewModel>();
        private ObservableCollection<FileItemViewModel> files = new ObservableCollection<FileItemViewModel>();

        private BrowserViewModel owner;
        /// <summary>
        /// Combines files and subfolders as the Children list.
        /// </summary>
        private ObservableCompositeCollection<FileItemViewModel> children;
        /// <summary>
        /// The first Content entry is this folder. Later entries are subfolders' own trees, and
        /// they are present only while this folder is expanded.
        /// </summary>
        readonly ObservableCompositeCollection<FolderItemViewModel> foldersTree;
        /// <summary>
        /// Cleared after the first automatic expand, so each folder auto-expands at most one child.
        /// </summary>
        private bool _isAutoExpand = true;
        private MediaTypeDataModel mediaType = null;
        private bool isSelfInIndexedFolder;
        private bool isShowMediaTypeIndicator;

        public FolderItemViewModel(BrowserViewModel owner, FileItemDataModel dataModel)
            : this(dataModel, null)
        {
            // Checked after the private constructor has already run without a parent, so this item
            // is a root at Level 0.
            if (null == owner)
            {
                throw new ArgumentNullException("owner");
            }
            
            // Setting Owner here registers the find-broadcast handler that the private constructor
            // could not register for a root.
            Owner = owner;
        }

        private FolderItemViewModel(FileItemDataModel dataModel, FolderItemViewModel parentItem)
            : base(dataModel, parentItem)
        {
            try
            {
                if (!dataModel.IsFolder)
                {
                    throw new ArgumentException("Invalid object state", "dataModel");
                }

                if (parentItem != null)
                {
                    Level = parentItem.Level + 1;
                    // Children share their parent's owner, which also decides whether they
                    // subscribe to the find broadcast.
                    Owner = parentItem.owner;
                }

                // From here on, Children events drive Files and Subfolders, and State changes
                // drive IsExpandable.
                DataModel.Children.CollectionChanged += DataModel_ChildrenChanged;
                DataModel.PropertyChanged += DataModel_PropertyChanged;
                children = new ObservableCompositeCollection<FileItemViewModel>(files, subfolders);
                foldersTree = new ObservableCompositeCollection<FolderItemViewModel>(this);

                try
                {
                    MediaType = new MediaTypeDataModel(null);
                    IEnumerable<String> medias;
                    // For a root, Owner is still null at this point, so MediaType stays empty. A
                    // null Uri throws here, and the error is traced with the empty media type
                    // kept.
                    if (Owner != null && Owner.IndexedFolders != null && Owner.IndexedFolders.TryGetValue(DataModel.Uri.LocalPath, out medias))
                    {
                        MediaType = new MediaTypeDataModel(medias);
                    }
                }
                catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
            }
            catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
        }
        
        public MediaTypeDataModel MediaType
        {
            get
            {
                // Lazily creates an empty model, so the getter never returns null.
                if (mediaType == null)
                {
                    mediaType = new MediaTypeDataModel(null);
                }
                return mediaType;
            }
            set
            {
                mediaType = value;
                ReportPropertyChanged("MediaType");
            }
        }
        
        public new FolderItemDataModel DataModel
        {
            get { return (FolderItemDataModel)base.DataModel; }
        }
        
        public bool IsSelfInIndexedFolder
        {
            get
            {
                // True only when the owner has an indexed-folder list, this folder has a Uri, and
                // its LocalPath is a key in that list.
                if(Owner.IndexedFolders != null)
                {
                    if(this.DataModel.Uri != null)
                    {
                        if(Owner.IndexedFolders.ContainsKey(this.DataModel.Uri.LocalPath))
                        {
                            isSelfInIndexedFolder = true; 
                        }
                        else
                        {
                            isSelfInIndexedFolder = false; 
                        }
                    }
                    else
                    {
                                                isSelfInIndexedFolder = false; 

                    }
                }
                else
                {
                    isSelfInIndexedFolder = false; 

                }
                return isSelfInIndexedFolder;
            }
        }
        
        
        public bool IsShowMediaTypeIndicator
        {
            get
            {
                // Recomputed on every read. Its only change notification comes from the
                // IsSelfSelected setter.
                isShowMediaTypeIndicator = IsSelfSelected || IsSelfInIndexedFolder;
                return isShowMediaTypeIndicator;
            }
        }

        private  bool isSelfSelected ;
        
        public bool IsSelfSelected
        {
            get
            {
                return isSelfSelected;
            }
            set
            {
                isSelfSelected = value;
                ReportPropertyChanged("IsSelfSelected");
                // The indicator depends on selection, so a selection change reports both
                // properties.
                ReportPropertyChanged("IsShowMediaTypeIndicator");
                
            }
        }

        /// <summary>
        /// Level 0 for a root and the parent's level plus 1 for others; ChildrensSorting uses it.
        /// </summary>
        public int Level { get; private set; }

        public BrowserViewModel Owner
        {
            get { return owner; }
            private set
            {
                if (owner != null)
                {
                    // Detaches from the previous owner before switching, so the old owner no
                    // longer calls this folder.
                    owner.FindFolderBroadcast -= owner_FindFolderBroadcast;
                }
                owner = value;
                if (owner != null && Uri != null)
                {
                    // Only folders with a Uri whose parent is absent or has no Uri subscribe.
                    // Deeper folders are reached from these through FindFolder.
                    if (((Parent == null) || (Parent.Uri == null)))
                    {
                        owner.FindFolderBroadcast += owner_FindFolderBroadcast;
                    }
                }
            }
        }

        public bool IsPartOfPath
        {
            get { return Owner.IsPartOfPath(this); }
        }

        public void ShowInTree()
        {
            // Expands every ancestor but not this folder itself, so each ancestor starts loading
            // and this folder shows in the tree.
            for (FolderItemViewModel item = Parent; item != null; item = item.Parent)
            {
                item.IsExpanded = true;
            }
        }

        private bool isOpen;
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                if (isOpen != value)
                {
                    isOpen = value;
                    ReportPropertyChanged("IsOpen");
                    // Also reports SmallIcon, so bindings read the icon again when the open state
                    // changes.
                    ReportPropertyChanged("SmallIcon");
                }
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                try
                {
                    if (value == isExpanded)
                    {
                        return;
                    }

                    isExpanded = value;
                    if (isExpanded)
                    {
                        // Known subfolders go into the tree first. BeginPopulate does nothing once
                        // the folder has loaded, so later expands only re-add known subfolders.
                        ExpandChildren();
                        DataModel.BeginPopulate();
                    }
                    else
                    {
                        CollapseChildren();
                    }

                    ReportPropertyChanged("IsExpanded");
                }
                catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
            }
        }

        public bool IsExpandable
        {
            // Stays true until the data model is Ready, so an unloaded folder can be expanded;
            // after that, true only if there is at least one subfolder.
            get { return DataModel.State != FolderItemState.Ready || subfolders.Count > 0; }
        }
        // Event Handlers
        private void DataModel_ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    var browser = Owner;
                    if (null == browser)
                    {
                        Trace.Fail("BrowserViewModel is not available from the FolderItemViewModel");
                        return;
                    }

                    var filter = browser.Filter;
                    
                    foreach (FileItemDataModel item in e.NewItems)
                    {
                        if (filter != null)
                        {
                            // A rejected item gets no view model, so it never appears in Files,
                            // Subfolders or the tree.
                            if (!filter.Allow(new FileItemNodeInfo(item)))
                            {
                                continue;
                            }
                        }

                        if (item.IsFolder)
                        {
                            FolderItemViewModel newFolder = new FolderItemViewModel(item, this);
                            subfolders.Add(newFolder);

                            if (IsExpanded)
                            {
                                // Enters the tree only while this folder is expanded; otherwise
                                // ExpandChildren adds it on the next expand.
                                AddContentSorted(newFolder);

                                if (_isAutoExpand)
                                {
                                    bool selectFolder = false;
                                    bool expandFolder = false;

                                    var itemUri = item.Uri;
                                    if (itemUri == null)
                                    {
                                        // A child without a Uri directly under the root is
                                        // expanded when an initial location exists, so the search
                                        // can go on through it.
                                        if ((this.Level == 0) && (browser.InitialUri != null))
                                        {
                                            expandFolder = true;
                                        }
                                    }
                                    else
                                    {
                                        var initialUri = browser.InitialUri;
                                        if (initialUri != null)
                                        {
                                            if (itemUri == initialUri)
                                            {
                                                selectFolder = true;
                                            }
                                            else
                                            {
                                                var relativePath = itemUri.MakeRelativeUri(initialUri).ToString();
                                                selectFolder = !relativePath.StartsWith(".") && relativePath.IndexOf(":", StringComparison.Ordinal) == -1;
                                                expandFolder = selectFolder && relativePath.Length > 0;
                                            }
                                        }
                                    }

                                    if (selectFolder)
                                    {
                                        browser.SelectFolder(newFolder);
                                    }

                                    if (expandFolder)
                                    {
                                        browser.ExpandFolderAsync(newFolder);
                                        _isAutoExpand = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            files.Add(new FileItemViewModel(item, this));
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (FileItemDataModel item in e.OldItems)
                    {

                        if (item.IsFolder)
                        {
                            // A removed data item with no matching entry, at index -1, is ignored.
                            int index = subfolders.IndexOf(item);
                            if (index != -1)
                            {
                                FolderItemViewModel removedFolder = subfolders[index];
                                subfolders.RemoveAt(index);
                                if (IsExpanded)
                                {
                                    // Removes the subfolder's subtree from this folder's tree
                                    // content.
                                    foldersTree.Content.Remove(removedFolder.foldersTree);
                                }
                            }
                        }
                        else
                        {
                            int index = files.IndexOf(item);
                            if (index != -1)
                            {
                                files.RemoveAt(index);
                            }
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Collapses first, so the old subfolders' tree entries are removed before the
                    // lists are replaced.
                    IsExpanded = false;

                    subfolders = new ObservableCollection<FolderItemViewModel>();
                    files = new ObservableCollection<FileItemViewModel>();
                    children = new ObservableCompositeCollection<FileItemViewModel>(subfolders, files);

                    // The collection instances have changed, so bindings are told to read them
                    // again.
                    ReportPropertyChanged("Subfolders");
                    ReportPropertyChanged("Files");
                    ReportPropertyChanged("Children");
                }
                else
                {
                    Trace.Fail("Action is not supported!", "FolderItemViewModel.DataModel_ChildrenChanged");
                }

                // IsExpandable depends on the subfolder count only once the folder is Ready.
                if (DataModel.State == FolderItemState.Ready)
                {
                    ReportPropertyChanged("IsExpandable");
                }
            }
            catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
        }

        private void DataModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                ReportPropertyChanged("IsExpandable");
            }
        }

        private void CollapseChildren()
        {
            try
            {
                // Keeps the first entry, which is this folder, and removes every subfolder tree
                // after it.
                while (foldersTree.Content.Count > 1)
                {
                    foldersTree.Content.RemoveAt(1);
                }
            }
            catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
        }

        private void ExpandChildren()
        {
            try
            {
                foreach (FolderItemViewModel subfolder in subfolders)
                {
                    AddContentSorted(subfolder);
                }
            }
            catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
        }

        private enum SortingMethod
        {
            DisplayNameAlphabetically,
            DontSort,
            KeyAlphabetically
        }

        /// <summary>
        /// Root children keep arrival order, level 1 children sort by key, and deeper ones sort by
        /// display name.
        /// </summary>
        private SortingMethod ChildrensSorting
        {
            get
            {
                var sort = SortingMethod.DisplayNameAlphabetically;
                if (Level == 0)
                {
                    sort = SortingMethod.DontSort;
                }
                else if (Level == 1)
                {
                    sort = SortingMethod.KeyAlphabetically;
                }
                return sort;
            }
        }

        private void AddContentSorted(FolderItemViewModel folderView)
        {
            // The sorted insert uses an item's position in the enumeration as its Content index,
            // which lines up only when both counts match; otherwise the folder is appended.
            if (foldersTree.Count != foldersTree.Content.Count)
            {
                foldersTree.Content.Add(folderView.foldersTree);
                return;
            }

            var sort = ChildrensSorting;
            int index = 0;
            if (sort == SortingMethod.DisplayNameAlphabetically)
            {
                foreach (FolderItemViewModel vm in foldersTree)
                {
                    // Index 0 is this folder and is skipped. With Content [self, b, d], adding c
                    // is not less than b at index 1 but is less than d at index 2, so it goes in
                    // at index 2.
                    if (index > 0 && string.Compare(folderView.DisplayName, vm.DisplayName, StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        foldersTree.Content.Insert(index, folderView.foldersTree);
                        index = -1;
                        break;
                    }
                    index++;
                }
            }
            else if (sort == SortingMethod.KeyAlphabetically)
            {
                foreach (FolderItemViewModel vm in foldersTree)
                {
                    if (index > 0 && string.Compare(folderView.Key, vm.Key, StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        foldersTree.Content.Insert(index, folderView.foldersTree);
                        index = -1;
                        break;
                    }
                    index++;
                }
            }
            // Appended when no sort applies or no later name or key was found.
            if (index != -1)
            {
                foldersTree.Content.Add(folderView.foldersTree);
            }             
        }


        public IList<FileItemViewModel> Children { get { return children; } }
        public IList<FileItemViewModel> Files { get { return files; } }
        public IList<FolderItemViewModel> Subfolders { get { return subfolders; } }
        public System.Collections.IList FoldersTree { get { return foldersTree; } }

        // Utility membres
        private string Key { get { return DataModel.Key; } }

        internal FolderItemViewModel FindFolder(Uri uri)
        {
            string unmatchedPart;
            return FindFolder(uri, out unmatchedPart);
        }

        internal FolderItemViewModel FindFolder(Uri uri, out string unmatchedPart)
        {
            unmatchedPart = string.Empty;
            if (uri.IsAbsoluteUri)
            {
                if (Uri.IsBaseOf(uri))
                {
                    // An absolute URI under this folder becomes relative to it; one outside this
                    // folder is handed to the owner.
                    uri = Uri.MakeRelativeUri(uri);
                }
                else
                {
                    return Owner.FindFolder(uri, out unmatchedPart);
                }
            }

            FolderItemViewModel currentRoot = this;

            int segmentIndex = 0;

            var path = uri.ToString();
            if (!string.IsNullOrEmpty(path))
            {
                // Splits on the alternate separator, which is '/' on Windows.
                var segments = path.Split(uriSegmentSplitter);
                foreach (string rawSegment in segments)
                {
                    string segment = Uri.UnescapeDataString(rawSegment);
                    if (segment == "..")
                    {
                        // ".." moves up one level. Reaching a parent that is missing or has no Uri
                        // means the path leaves the tree, so null is returned.
                        currentRoot = currentRoot.Parent;
                        if (currentRoot == null || currentRoot.Uri == null)
                        {
                            // The current route folder is the root folder and we can not go up the hierarchy
                            return null;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Loads this folder synchronously if it has not been loaded. Populate
                            // does nothing unless the state is Invalid.
                            currentRoot.DataModel.Populate();
                            // Compares keys case-insensitively. When nothing matches, First
                            // throws, and the walk stops at the deepest folder found.
                            currentRoot = currentRoot.Subfolders.First(item => string.Compare(item.DataModel.Key, segment, true, System.Globalization.CultureInfo.CurrentCulture) == 0);
                        }
                        catch (InvalidOperationException)
                        {
                            break;
                        }
                    }

                    segmentIndex++;
                }

                if (segmentIndex < segments.Count())
                {
                    // With the path "b/c/d" where b and c exist but d does not, the result is
                    // folder c with unmatched part "d".
                    unmatchedPart = string.Join(System.IO.Path.AltDirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture), segments.Skip(segmentIndex).ToArray());
                }
            }

            return currentRoot;
        }

        static readonly char[] uriSegmentSplitter = System.IO.Path.AltDirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture).ToCharArray();

        private void owner_FindFolderBroadcast(object sender, FindFolderEventArgs e)
        {
            // Only folders whose Uri contains the requested one take part.
            if (Uri.IsBaseOf(e.Uri))
            {
                var relativeUri = Uri.MakeRelativeUri(e.Uri);
                string unmatchedPart;

                var value = FindFolder(relativeUri, out unmatchedPart);
                if (value != null)
                {
                    // A null UnmatchedPart means no folder has answered yet. Otherwise the answer
                    // with the shorter unmatched part wins, so "y" replaces "x/y".
                    if (e.UnmatchedPart == null || e.UnmatchedPart.Length > unmatchedPart.Length)
                    {
                        e.Folder = value;
                        e.UnmatchedPart = unmatchedPart;
                    }
                }
            }
        }
    }
}
