using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Toolkit.TreeProvider;

namespace Ellemex.Framework.Picker.ViewModels
{
    /// <summary>
    /// Tree node for one folder. Subfolders and Files mirror the data model's children. foldersTree
    /// holds this node at position 0, followed by the folder trees of its visible subfolders, and
    /// FoldersTree exposes it.
    /// </summary>
    internal class FolderItemViewModel : FileItemViewModel
    {
        /// <summary>
        /// The field stores the IsExpanded property
        /// </summary>
        private bool isExpanded;

        /// <summary>
        /// The field stores the owner of the core container for the browser.
        /// See "Owner" property for more details.
        /// </summary>
        private BrowserViewModel owner;
        
        /// <summary>
        /// the field stores subfolders
        /// </summary>
        private ObservableCollection<FolderItemViewModel> subfolders = new ObservableCollection<FolderItemViewModel>();

        /// <summary>
        /// the field stores files
        /// </summary>
        private ObservableCollection<FileItemViewModel> files = new ObservableCollection<FileItemViewModel>();

        /// <summary>
        /// the field stores children
        /// </summary>
        private ObservableCompositeCollection<FileItemViewModel> children;

        /// <summary>
        /// the field stores the folders tree
        /// </summary>
        private readonly ObservableCompositeCollection<FolderItemViewModel> foldersTree;


        /// <summary>
        /// Field stores value of MediaTypeDataModel class
        /// </summary>
        private MediaTypeDataModel mediaType = null;

        /// <summary>
        /// If self is in the index folders
        /// </summary>
        private bool isSelfInIndexedFolder = false;

        /// <summary>
        /// If show the media type indicaor
        /// </summary>
        private bool isShowMediaTypeIndicator = false;

        /// <summary>
        /// If the treeitem is selected
        /// </summary>
        private bool isSelfSelected = false;

        private bool isOpen = false;

        /// <summary>
        /// Cleared after the first auto-expand started from this node, so each node expands at most
        /// one child toward InitialUri.
        /// </summary>
        private bool _isAutoExpand = true;

        

        /// <summary>
        /// Root entry point. The private constructor runs first with no parent and Owner still
        /// null, so the root gets Level 0 and skips the indexed-folder lookup.
        /// </summary>
        public FolderItemViewModel(BrowserViewModel owner, FileItemDataModel dataModel)
            : this(dataModel, null)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            Owner = owner;
        }

        /// <summary>
        /// Children inherit Level + 1 and the owner from parentItem. Any exception thrown in this
        /// body is traced, not rethrown.
        /// </summary>
        private FolderItemViewModel(FileItemDataModel dataModel, FolderItemViewModel parentItem)
            : base(dataModel, parentItem)
        {
            try
            {
                if (!dataModel.IsFolder)
                    throw new ArgumentException("Invalid object state", "dataModel");

                if (parentItem != null)
                {
                    Level = parentItem.Level + 1;
                    Owner = parentItem.owner;
                }

                DataModel.Children.CollectionChanged += DataModel_ChildrenChanged;
                DataModel.PropertyChanged += DataModel_PropertyChanged;

                children = new ObservableCompositeCollection<FileItemViewModel>(files, subfolders);
                foldersTree = new ObservableCompositeCollection<FolderItemViewModel>(this);

                //Obtain the media type indicator for the current instance
                try
                {
                    // Default to an empty media type so a lookup miss or failure still leaves a
                    // value.
                    MediaType = new MediaTypeDataModel(null);
                    if (Owner != null)
                    {
                        if (Owner.IndexedFolders != null)
                        {
                            IEnumerable<string> mediaTypeStrs;
                            // Indexed folders are keyed by local path, e.g. C:\Music, not by the
                            // URI string.
                            if ((Owner.IndexedFolders).TryGetValue(DataModel.Uri.LocalPath, out mediaTypeStrs))
                                MediaType = new MediaTypeDataModel(mediaTypeStrs);
                        }
                    }
                }
                catch (Exception err)
                {
                    Trace.TraceInformation(err.ToString());
                }
            }
            catch (Exception err)
            {
                Trace.TraceInformation(err.ToString());
            }
        }


        /// <summary>
        /// Gets MediaType of the current FolderItemViewModel instance
        /// </summary>
        public MediaTypeDataModel MediaType
        {
            get
            {
                // Never returns null; an empty media type is created on demand.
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

        private enum SortingMethod
        {
            DisplayNameAlphabetically,
            DontSort,
            KeyAlphabetically
        }

        public new FolderItemDataModel DataModel
        {
            get { return (FolderItemDataModel)base.DataModel; }
        }


        /// <summary>
        /// Gets the value if self is in the index folders or not
        /// </summary>
        public bool IsSelfInIndexedFolder
        {
            // Requires Owner. Recomputed on every read from the owner's indexed folders.
            get
            {
                //If indexed folders collection is available.
                if (Owner.IndexedFolders != null)
                {
                    //If uri is available.
                    if (DataModel.Uri != null)
                    {
                        //If this folder is in the indexed folders collection.
                        if (Owner.IndexedFolders.ContainsKey(DataModel.Uri.LocalPath))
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

        /// <summary>
        /// Gets if show the media type indicator.
        /// </summary>
        public bool IsShowMediaTypeIndicator
        {
            // Recomputed on every read. IsSelfSelected raises this name too, so bindings refresh
            // when the selection changes.
            get
            {
                //If selected or in the index folders.
                isShowMediaTypeIndicator = IsSelfSelected || IsSelfInIndexedFolder;

                return isShowMediaTypeIndicator;
            }
        }

        /// <summary>
        /// Gets and sets if self is selected
        /// </summary>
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
                ReportPropertyChanged("IsShowMediaTypeIndicator");
            }
        }
        public int Level { get; private set; }

        /// <summary>
        /// Gets the owner of the core container for the browser.
        /// </summary>
        public BrowserViewModel Owner
        {
            get { return owner; }
            private set
            {
                if (owner != null)
                    owner.FindFolderBroadcast -= owner_FindFolderBroadcast;

                owner = value;

                // Only top-level folders with a real Uri subscribe: nodes whose parent is missing
                // or virtual (null Uri). Deeper nodes are reached through FindFolder from these.
                if (owner != null && Uri != null && (Parent == null || Parent.Uri == null))
                    owner.FindFolderBroadcast += owner_FindFolderBroadcast;
            }
        }

        public bool IsPartOfPath
        {
            get { return Owner.IsPartOfPath(this); }
        }

        /// <summary>
        /// Makes this folder item visible in the tree
        /// </summary>
        public void ShowInTree()
        {
            //expand all the parents
            for (FolderItemViewModel folder = Parent; folder != null; folder = folder.Parent)
                folder.IsExpanded = true;
        }

        public bool IsOpen 
        {
            get { return isOpen; }
            set 
            {
                if (isOpen != value)
                {
                    isOpen = value;
                    ReportPropertyChanged("IsOpen");
                    // The icon shown depends on the open state, so bindings to SmallIcon must
                    // re-read it.
                    ReportPropertyChanged("SmallIcon");
                }
                
            }
        }

        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }

            set
            {
                if (value != isExpanded)
                {
                    try
                    {
                        // Set before the work below, so an exception while expanding still leaves
                        // the flag changed.
                        isExpanded = value;


                        if (isExpanded)
                        {
                            // Already known subfolders are shown at once. BeginPopulate only
                            // starts from the Initial state, so re-expanding never repopulates.
                            ExpandChildren();

                            //always begin to populate
                            DataModel.BeginPopulate();
                        }
                        else
                        {
                            //when collapsing subfolders don't stop populating folder
                            CollapseChildren();
                        }
                        ReportPropertyChanged("IsExpanded");

                    }
                    catch (Exception err)
                    {
                        Trace.TraceInformation(err.ToString());
                    }
                }
            }
        }

        public bool IsExpandable
        {
            // An unpopulated folder counts as expandable so the expander shows before its contents
            // are known. Once Ready, it is expandable only with subfolders.
            get { return DataModel.State != FolderItemState.Ready || subfolders.Count > 0; }
        }

        /// <summary>
        /// This callback is being called when a child added or removed from the data model
        /// It updates node collection accordingly.
        /// </summary>
        private void DataModel_ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    BrowserViewModel owner = Owner;
                    if (owner == null)
                    {
                        Trace.Fail("BrowserViewModel is not available from the FolderItemViewModel");
                        return;
                    }

                    // A null filter accepts every item.
                    INodeFilter nodeFilter = owner.Filter;

                    //in that case we need to update the UI element
                    //we have to insert the child in the different position to keep the hierarchiy structure
                    foreach (FileItemDataModel newItem in e.NewItems)
                    {
                        if (nodeFilter != null)
                        {
                            if (!nodeFilter.Allow(new FileItemNodeInfo(newItem)))
                            {
                                continue;
                            }
                        }

                        // A folder gets a tree node; a file gets an entry in Files.
                        if (newItem.IsFolder)
                        {
                            FolderItemViewModel newViewItem = new FolderItemViewModel(newItem, this);
                            // Every allowed folder goes into subfolders. It joins the visible tree
                            // only while expanded; otherwise ExpandChildren adds it on the next
                            // expand.
                            subfolders.Add(newViewItem);

                            if (IsExpanded)
                            {
                                AddContentSorted(newViewItem);

                                if (_isAutoExpand)
                                {
                                    bool needSelect = false;
                                    bool needExpand = false;

                                    Uri locUri = newItem.Uri;

                                    if (locUri == null)
                                    {
                                        //the node is virtual, this situation happens to the virtual root node
                                        //if it is the first sub node then it need be selected
                                        if (Level == 0 && owner.InitialUri != null)
                                            needExpand = true;
                                    }
                                    else
                                    {
                                        Uri destUri = owner.InitialUri;

                                        if (destUri != null)
                                        {
                                            if (locUri == destUri)
                                                needSelect = true;
                                            else
                                            {
                                                Uri targetUri = locUri.MakeRelativeUri(destUri);

                                                string targetString = targetUri.ToString();
                                                needSelect = (!targetString.StartsWith(@".") &&
                                                              targetString.IndexOf(@":", StringComparison.Ordinal) == -1);
                

                                                needExpand = (needSelect && targetString.Length != 0);
                                            }
                                        }
                                    }

                                    if(needSelect)
                                        owner.SelectFolder(newViewItem);

                                    if (needExpand)
                                    {
                                        owner.ExpandFolderAsync(newViewItem);
                                        _isAutoExpand = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            files.Add(new FileItemViewModel(newItem, this));
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    //in that case we need to update the ui element
                    foreach (FileItemDataModel oldItem in e.OldItems)
                    {
                        if (oldItem.IsFolder)
                        {
                            int index = subfolders.IndexOf(oldItem);  
                            if (index != -1)
                            {
                                FolderItemViewModel removedFolder = subfolders[index];
                                subfolders.RemoveAt(index);
                                if (IsExpanded)
                                    foldersTree.Content.Remove(removedFolder.foldersTree);
                            }
                        }
                        else
                        {
                            int index = files.IndexOf(oldItem);
                            if (index != -1)
                                files.RemoveAt(index);
                        }
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Collapse first so the old subfolder trees leave foldersTree before the
                    // collections are replaced.
                    IsExpanded = false;

                    //in that case we totally recreate node collection
                    subfolders = new ObservableCollection<FolderItemViewModel>();
                    files = new ObservableCollection<FileItemViewModel>();
                    children = new ObservableCompositeCollection<FileItemViewModel>(subfolders, files);
                    
                    // New collection instances, so bindings must be told to fetch them again.
                    ReportPropertyChanged("Subfolders");
                    ReportPropertyChanged("Files");
                    ReportPropertyChanged("Children");
                }
                else
                    Trace.Fail("Action is not supported!", "FolderItemViewModel.DataModel_ChildrenChanged");

                // While not Ready, IsExpandable is true whatever the count, so it only needs
                // re-raising once Ready.
                if (DataModel.State == FolderItemState.Ready)
                    ReportPropertyChanged("IsExpandable");
            }
            catch (Exception err)
            {
                Trace.TraceInformation(err.ToString());
            }

        }

        private void DataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsExpandable depends on State.
            if (e.PropertyName == "State")
                ReportPropertyChanged("IsExpandable");
        }

        private void CollapseChildren()
        {
            try
            {
                // Position 0 is this folder itself and stays; everything after it is removed.
                while (foldersTree.Content.Count > 1)
                    foldersTree.Content.RemoveAt(1);
            }
            catch (Exception err)
            {
                Trace.TraceInformation(err.ToString());
            }
        }

        private void ExpandChildren()
        {
            try
            {
                foreach (FolderItemViewModel child in subfolders)
                    AddContentSorted(child);
            }
            catch (Exception err)
            {
                Trace.TraceInformation(err.ToString());
            }
        }

        /// <summary>
        /// Gets the sorting method for the children node
        /// </summary>
        private SortingMethod ChildrensSorting
        {
            get
            {
                //by default a node sort its content by its display name
                SortingMethod sortingMethod = SortingMethod.DisplayNameAlphabetically;

                if (Level == 0)
                {
                    //root has to be platform defined so it doesn't need sorting
                    sortingMethod = SortingMethod.DontSort;
                }
                else if (Level == 1)
                {
                    //second level has to be sorted by system
                    //because it contains well known named folders as 'My Documents' and 'Desktop'
                    sortingMethod = SortingMethod.KeyAlphabetically;
                }

                return sortingMethod;
            }
        }

        /// <summary>
        /// Inserts a subfolder's tree into foldersTree.Content. The sorted path walks the flattened
        /// foldersTree and uses its position as a Content index, which only lines up while both
        /// counts are equal. Otherwise the child is appended unsorted.
        /// </summary>
        private void AddContentSorted(FolderItemViewModel folderView)
        {
            //simple case
            if (foldersTree.Count != foldersTree.Content.Count)
            {
                //only one folder in child collection - do simple actions
                foldersTree.Content.Add(folderView.foldersTree);
            }
            else
            {
                SortingMethod sortingMethod = ChildrensSorting;
                // Position 0 is this folder. -1 marks that an insert happened. With DontSort it
                // stays 0 and the child is appended.
                int pos = 0;

                //now more complex case 
                //we have to find position for the child item
                if (sortingMethod == SortingMethod.DisplayNameAlphabetically)
                {              
                    foreach (FolderItemViewModel existingChild in foldersTree)
                    {
                        //skip the first item
                        if (pos > 0)
                        {
                            // Example: with Alpha and Delta present, Charlie stops at Delta and is
                            // inserted at pos 2, since position 0 is this folder.
                            if (string.Compare(folderView.DisplayName, existingChild.DisplayName, StringComparison.CurrentCultureIgnoreCase) < 0)
                            {
                                foldersTree.Content.Insert(pos, folderView.foldersTree);
                                pos = -1;
                                break;
                            }
                        }
                        ++pos;
                    }
                }
                else if (sortingMethod == SortingMethod.KeyAlphabetically)
                {
                    foreach (FolderItemViewModel existingChild in foldersTree)
                    {
                        //skip the first item
                        if (pos > 0)
                        {
                            // Same walk as above, but comparing Key instead of the display name.
                            if (string.Compare(folderView.Key, existingChild.Key, StringComparison.CurrentCultureIgnoreCase) < 0)
                            {
                                foldersTree.Content.Insert(pos, folderView.foldersTree);
                                pos = -1;
                                break;
                            }
                        }
                        ++pos;
                    } 
                }

                if (pos != -1)
                    foldersTree.Content.Add(folderView.foldersTree);
            }
        }

        public IList<FileItemViewModel> Children
        {
            get { return children; }
        }

        public IList<FileItemViewModel> Files
        {
            get { return files; }
        }

        public IList<FolderItemViewModel> Subfolders
        {
            get { return subfolders; }
        }

        public IList FoldersTree
        {
            get { return foldersTree; }
        }

        private string Key
        {
            get { return DataModel.Key; }
        }

        internal FolderItemViewModel FindFolder(Uri uri)
        {
            string strMatch;
            return FindFolder(uri, out strMatch);
        }

        internal FolderItemViewModel FindFolder(Uri uri, out string unmatchedPart)
        {
            unmatchedPart = string.Empty;

            // An absolute uri must lie under this folder's Uri, otherwise the search is handed to
            // Owner. This requires a non-null Uri here.
            if (uri.IsAbsoluteUri)
            {
                if (base.Uri.IsBaseOf(uri))
                    uri = Uri.MakeRelativeUri(uri);
                else
                    return Owner.FindFolder(uri, out unmatchedPart);
            }

            FolderItemViewModel node = this;

            int matchedSegments = 0;

            string str = uri.ToString();

            if (!string.IsNullOrEmpty(str))
            {
                // Segments of a relative URI are separated by '/'.
                string[] strParts = str.Split(uriSegmentSplitter);

                foreach(string segment in strParts)
                {
                    // Escaped segments are compared unescaped, e.g. "My%20Music" as "My Music".
                    string rawSegment = Uri.UnescapeDataString(segment);

                    if (rawSegment == "..")
                    {
                        // ".." climbs one level. Stepping past the top or onto a virtual node
                        // gives null.
                        node = node.Parent;

                        if (node == null || node.Uri == null)
                            return null;
                    }
                    else
                    {
                        // Each step populates the folder synchronously on this thread if it was
                        // never populated. Populate does nothing outside the Initial state.
                        try
                        {
                            //inefficient, but should be ok in that case
                            node.DataModel.Populate();

                            // Matches Key ignoring case in the current culture. First throws when
                            // nothing matches, which ends the walk at the deepest folder found.
                            node = node.Subfolders.First(item => string.Compare(item.DataModel.Key, rawSegment, true, CultureInfo.CurrentCulture) == 0);
                        }
                        catch (InvalidOperationException)
                        {
                            break;
                        }
                    }

                    // ".." steps count as matched too.
                    ++matchedSegments;
                }

                // Example: "A/B/C" where only A and B exist returns B with unmatchedPart "C". An
                // empty uri returns this folder with an empty unmatchedPart.
                if (matchedSegments < strParts.Count())
                    //stitch all unmatched parts of the string
                    unmatchedPart = string.Join(Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture),
                                                strParts.Skip(matchedSegments).ToArray());
            }

            return node;
        }

        /// <summary>
        /// This method handles the owner's find folder broadcast.
        /// If the requested uri lies below this folder, it looks for the deepest matching subfolder
        /// and reports it when it matches more of the uri than a previously reported folder.
        /// </summary>
        private void owner_FindFolderBroadcast(object sender, FindFolderEventArgs e)
        {
            // URIs outside this folder are ignored, so only the top-level folder containing the
            // target answers.
            if (Uri.IsBaseOf(e.Uri))
            {
                Uri relativeUri = Uri.MakeRelativeUri(e.Uri);

                string unmatchedPart;
                FolderItemViewModel folder = FindFolder(relativeUri, out unmatchedPart);
                if (folder != null)
                {
                    // A null UnmatchedPart means no folder has answered yet. Otherwise the answer
                    // leaving the shortest unmatched tail wins, and ties keep the earlier one.
                    if (e.UnmatchedPart == null || e.UnmatchedPart.Length > unmatchedPart.Length)
                    {
                        e.Folder = folder;
                        e.UnmatchedPart = unmatchedPart;
                    }
                }
            }
        }

        /// <summary>
        /// '/' as a one-element array for string.Split.
        /// </summary>
        private static readonly char[] uriSegmentSplitter = Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture).ToCharArray();
    }
}
