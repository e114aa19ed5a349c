/*
 * Folder node of the picker tree. It mirrors its FolderItemDataModel's children into filtered file
 * and subfolder view models, and keeps foldersTree, a composite seeded with the folder itself to
 * which the trees of subfolders are added while it is expanded. Expanding adds the known subfolder
 * trees in sorted order and starts population. Children that arrive while the folder is expanded
 * are inserted the same way and may auto-select or auto-expand toward the owner's InitialUri. Root
 * folders answer the owner's FindFolderBroadcast by walking down with FindFolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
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
	internal class FolderItemViewModel : FileItemViewModel
	{
		/// <summary>
		/// Chosen by Level in ChildrensSorting and applied in AddContentSorted.
		/// </summary>
		private enum SortingMethod
		{
			DisplayNameAlphabetically,
			DontSort,
			KeyAlphabetically
		}

		private bool isExpanded;
		private BrowserViewModel owner;

		#region Implementation
		private ObservableCollection<FolderItemViewModel> subfolders = new ObservableCollection<FolderItemViewModel>();
		private ObservableCollection<FileItemViewModel> files = new ObservableCollection<FileItemViewModel>();
		private ObservableCompositeCollection<FileItemViewModel> children;
		private readonly ObservableCompositeCollection<FolderItemViewModel> foldersTree;
		/// <summary>
		/// Cleared after the first auto-expand toward InitialUri, so each folder auto-expands at
		/// most one child.
		/// </summary>
		private bool _isAutoExpand = true;
		private MediaTypeDataModel mediaType;
		private bool isSelfInIndexedFolder;
		private bool isShowMediaTypeIndicator;
		private bool isSelfSelected;
		private bool isOpen;

		#endregion

		/// <summary>
		/// Used for root folders: there is no parent, Level stays 0, and Owner is set only after
		/// the private constructor has run.
		/// </summary>
		public FolderItemViewModel(BrowserViewModel owner, FileItemDataModel dataModel)
			: this(dataModel, null)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			Owner = owner;
		}

		/// <summary>
		/// Used for child folders, which take Level + 1 and the parent's owner. Failures, including
		/// a non-folder model, are traced rather than thrown.
		/// </summary>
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
					Owner = parentItem.owner;
				}

				// wire up the events
				DataModel.Children.CollectionChanged += DataModel_ChildrenChanged;
				DataModel.PropertyChanged += DataModel_PropertyChanged;
				children = new ObservableCompositeCollection<FileItemViewModel>(files, subfolders);

				foldersTree = new ObservableCompositeCollection<FolderItemViewModel>(this);
			}
				catch (Exception e)
			{
				Trace.TraceInformation(e.ToString());
			}
		}

		public MediaTypeDataModel MediaType
		{
			get
			{
				// Created on first read, so the getter never returns null; after null is assigned,
				// the next read creates a fresh default.
				if (mediaType == null)
				{
					mediaType = new MediaTypeDataModel(null);
				}
				return mediaType;
			}

			set
			{
				mediaType = value;
				this.ReportPropertyChanged("MediaType");
			}
		}

        public FolderItemDataModel DataModel
		{
			get { return (FolderItemDataModel)base.DataModel; }
		}

		public bool IsSelfInIndexedFolder
		{
			get
			{
				// True only when the owner has IndexedFolders and its keys contain this folder's
				// local path; the result is stored in the field on each read.
				if (this.Owner.IndexedFolders != null)
				{
					if (this.DataModel.Uri != null)
					{
						if (!this.Owner.IndexedFolders.ContainsKey(this.DataModel.Uri.LocalPath))
						{
							isSelfInIndexedFolder = false;
						}
						else
						{
							isSelfInIndexedFolder = true;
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
				// Recomputed on every read. The IsSelfSelected setter raises a change for this
				// property, but changes to the indexed folders do not.
				isShowMediaTypeIndicator = (this.IsSelfSelected || this.IsSelfInIndexedFolder);

				return isShowMediaTypeIndicator;
			}
		}

		public bool IsSelfSelected
		{
			get
			{
				return isSelfSelected;
			}

			set
			{
				isSelfSelected = value;
				this.ReportPropertyChanged("IsSelfSelected");
				this.ReportPropertyChanged("IsShowMediaTypeIndicator");
			}
		}

        public int Level { get; private set; }

        public BrowserViewModel Owner
		{
			get { return owner; }
			private set
			{
				// The old owner's handler is removed first, so reassigning the owner leaves at
				// most one subscription.
				if (owner != null)
				{
					owner.FindFolderBroadcast -= owner_FindFolderBroadcast;
				}
				owner = value;
				if (owner != null && Uri != null)
				{
					// Subscribe to event ONLY in root folder
					if (Parent == null || Parent.Uri == null)
					{
						owner.FindFolderBroadcast += owner_FindFolderBroadcast;
					}
				}
			}
		}

        public bool IsPartOfPath { get { return Owner.IsPartOfPath(this); } }

        /// <summary>
        /// Expands every ancestor so this folder becomes visible; this folder's own expansion state
        /// is not changed.
        /// </summary>
        public void ShowInTree()
		{
			for (FolderItemViewModel parent = Parent; parent != null; parent = parent.Parent)
			{
				parent.IsExpanded = true;
			}
		}

		public Boolean IsOpen
		{
			get { return isOpen; }
			set
			{
				if (isOpen != value)
				{
					isOpen = value;
					ReportPropertyChanged("IsOpen");
					ReportPropertyChanged("SmallIcon");
				}
			}
		}

		public Boolean IsExpanded
		{
			get { return isExpanded; }
			set
			{
				try
				{
					if (value != isExpanded)
					{
						isExpanded = value;
						// Known subfolders are added to foldersTree first; children found by
						// BeginPopulate arrive later through DataModel_ChildrenChanged.
						if (isExpanded)
						{
							ExpandChildren();
							DataModel.BeginPopulate();
						}
						else
						{
							CollapseChildren();
						}
						ReportPropertyChanged("IsExpanded");
					}
				}
				catch (Exception e)
				{
					Trace.TraceInformation(e.ToString());
				}
			}
		}

		public bool IsExpandable
		{
			// Shows an expander while the model is not Ready, or when at least one subfolder
			// exists, so a Ready folder holding only files has none.
			get { return DataModel.State != FolderItemState.Ready || subfolders.Count > 0; }
		}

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
					var filter = owner.Filter;
					// Go thru new Children
					foreach (FileItemDataModel data in e.NewItems)
					{
						// A null filter allows every child; otherwise the filter judges a
						// FileItemNodeInfo built from the child.
						if (filter == null || filter.Allow(new FileItemNodeInfo(data)))
						{
							if (data.IsFolder) // Folder should be processed after addition
							{
								FolderItemViewModel folderView = new FolderItemViewModel(data, this);
								// A new folder always joins subfolders but enters foldersTree only
								// while expanded; ExpandChildren adds the others when the folder
								// is expanded.
								subfolders.Add(folderView);
								
								if (IsExpanded)
								{
									AddContentSorted(folderView);

									if (_isAutoExpand)
									{
										bool isShow = false;
										bool expand = false;

										Uri uri = data.Uri;
										if (uri == null)
										{
											// A child with no URI directly under the root is
											// expanded whenever an InitialUri is set.
											if (Level == 0 && owner.InitialUri != null)
											{
												expand = true;
											}
										}
										else
										{
											Uri showUri = owner.InitialUri;
											if (showUri != null)
											{
												if (uri == showUri)
												{
													isShow = true;
												}
												else
												{
													string p = uri.MakeRelativeUri(showUri).ToString();
													isShow = (!p.StartsWith(".") && p.IndexOf(":", StringComparison.Ordinal) == -1);
													expand = isShow && p.Length > 0;
												}
											}
										}

										if (isShow)
										{
											// Each ancestor of InitialUri is selected as it
											// appears, and the selection ends on the target
											// itself.
											owner.SelectFolder(folderView);
										}
										if (expand)
										{
											owner.ExpandFolderAsync(folderView);
											_isAutoExpand = false;
										}
									}
								}
							}
							else
							{
								files.Add(new FileItemViewModel(data, this));
							}
						}
					}
											}
			else
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				// Go thru deleted Children
				foreach (FileItemDataModel item in e.OldItems)
				{
					// Views are matched by reference to the removed data model, and items with no
					// matching view are ignored. foldersTree is trimmed only while expanded,
					// because the subtree is only present then.
					if (item.IsFolder)
					{
						int index = subfolders.IndexOf(subfolders.FirstOrDefault(f => f.DataModel == item));
						if (index != -1)
						{
							FolderItemViewModel removedFolder = subfolders[index];
							subfolders.RemoveAt(index);
							if (IsExpanded) foldersTree.Content.Remove(removedFolder.foldersTree);
						}
					}
									else
					{
						int index = files.IndexOf(files.FirstOrDefault(f => f.DataModel == item));
						if (index != -1)
						{
							files.RemoveAt(index);
						}
									}
								}
			}
			else
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				// Collapses first, then replaces all three collections and announces them so that
				// bindings pick up the new instances.
				IsExpanded = false;
				subfolders = new ObservableCollection<FolderItemViewModel>();
				files = new ObservableCollection<FileItemViewModel>();
				children = new ObservableCompositeCollection<FileItemViewModel>(subfolders, files);
				ReportPropertyChanged("Subfolders");
				ReportPropertyChanged("Files");
				ReportPropertyChanged("Children");
			}
			else
			{
				Trace.Fail("Action is not supported!", "FolderItemViewModel.DataModel_ChildrenChanged");
			}

			// Once the model is Ready, IsExpandable is re-raised because the subfolder count may
			// have changed.
			if (DataModel.State == FolderItemState.Ready)
			{
				ReportPropertyChanged("IsExpandable");
			}
			}
			catch (Exception ex)
			{
				Trace.TraceInformation(ex.ToString());
		}
		}

		private void DataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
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
				// Entry 0, the folder itself, is kept; every subfolder tree after it is removed.
				while (foldersTree.Content.Count > 1)
				{
					foldersTree.Content.RemoveAt(1);
				}
			}
			catch (Exception e)
			{
				Trace.TraceInformation(e.ToString());
			}
		}

		private void ExpandChildren()
		{
			try
			{
				foreach (FolderItemViewModel folder in subfolders)
				{
					AddContentSorted(folder);
				}
			}
			catch (Exception e)
			{
				Trace.TraceInformation(e.ToString());
			}
		}

		private SortingMethod ChildrensSorting
		{
			get
			{
				// Level 0 keeps arrival order, level 1 sorts by Key, and deeper levels sort by
				// DisplayName.
				SortingMethod sorting = SortingMethod.DisplayNameAlphabetically;

				if (Level == 0)
				{
					sorting = SortingMethod.DontSort;
				}
				else if (Level == 1)
				{
					sorting = SortingMethod.KeyAlphabetically;
				}

				return sorting;
			}
		}

		private void AddContentSorted(FolderItemViewModel folderView)
		{
			// Positions counted while enumerating foldersTree serve as Content indices, and they
			// line up only when the two counts match. Otherwise the new tree is simply appended.
			if (foldersTree.Count == foldersTree.Content.Count)
			{
				SortingMethod sorting = ChildrensSorting;
				int pos = 0;
				switch (sorting)
				{
					case SortingMethod.DisplayNameAlphabetically:
						foreach (FolderItemViewModel folder in foldersTree)
						{
							// pos > 0 skips entry 0, the folder itself, so no child goes before
							// it. For example, with [self, Alpha, Delta], adding Beta passes Alpha
							// and is inserted at 2, before Delta.
							if (pos > 0
								&& String.Compare(folderView.DisplayName, folder.DisplayName,
									StringComparison.CurrentCultureIgnoreCase) <
								0)
							{
								foldersTree.Content.Insert(pos, folderView.foldersTree);
								pos = -1;
								break;
							}
							++pos;
						}
						break;

					case SortingMethod.KeyAlphabetically:
						foreach (FolderItemViewModel folder in foldersTree)
						{
							if (pos > 0
								&& String.Compare(folderView.Key, folder.Key,
									StringComparison.CurrentCultureIgnoreCase) <
								0)
							{
								foldersTree.Content.Insert(pos, folderView.foldersTree);
								pos = -1;
								break;
							}
							++pos;
						}
						break;

					default:
						break;
				}
				// -1 means the tree was already inserted. Otherwise, when no later name was found
				// or for DontSort, the tree is appended.
				if (pos != -1)
				{
					foldersTree.Content.Add(folderView.foldersTree);
				}
			}
			else
			{
				foldersTree.Content.Add(folderView.foldersTree);
			}
		}

		#region IFolderItemViewModel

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

		private static readonly char[] uriSegmentSplitter =
			Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture).ToCharArray();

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
			string str;
            return FindFolder(uri, out str);
		}

		/// <summary>
		/// An absolute URI under this folder becomes relative, and one outside it goes to
		/// Owner.FindFolder. The walk returns the deepest folder matched and puts the rest of the
		/// path, joined by '/', in unmatchedPart. For relative "a/b/c" where only a exists, it
		/// returns a with unmatchedPart "b/c".
		/// </summary>
		internal FolderItemViewModel FindFolder(Uri uri, out string unmatchedPart)
		{
			unmatchedPart = string.Empty;
			
			if (uri.IsAbsoluteUri)
			{
				if (Uri.IsBaseOf(uri))
				{
					uri = Uri.MakeRelativeUri(uri);
				}
				else
				{
					return Owner.FindFolder(uri, out unmatchedPart);
				}
			}

			FolderItemViewModel folder = this;
			int index = 0;
			string u = uri.ToString();

			if (!string.IsNullOrEmpty(u))
			{
				string[] uriSegments = u.Split(uriSegmentSplitter);

				foreach (string s in uriSegments)
				{
					string rawSegment = Uri.UnescapeDataString(s);
					if (rawSegment == "..")
					{
						folder = folder.Parent;
						// Stepping above the root, or into a parent with no URI, gives null.
						if (folder == null || folder.Uri == null)
						{
							return null;
						}
					}
					else
					{
						try
						{
							// Each folder is populated before its Subfolders are searched. Keys
							// are compared case-insensitively, and First throwing
							// InvalidOperationException means no subfolder matched, which ends the
							// walk.
							folder.DataModel.Populate();

							folder = folder.Subfolders.First(
								item =>
								string.Compare(item.DataModel.Key, rawSegment, true, CultureInfo.CurrentCulture) == 0);
						}
						catch (InvalidOperationException)
						{
							break;
						}
					}
					++index;
				}

				if (index < uriSegments.Count())
				{
					unmatchedPart = string.Join(Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture),
						uriSegments.Skip(index).ToArray());
				}
			}

			return folder;
		}

		private void owner_FindFolderBroadcast(object sender, FindFolderEventArgs e)
		{
			if (Uri.IsBaseOf(e.Uri))
			{
				Uri subItemUri = Uri.MakeRelativeUri(e.Uri);
				string unmatchedPart;
				FolderItemViewModel folderView = FindFolder(subItemUri, out unmatchedPart);
				// Among several roots, the answer with the shorter remainder wins; a null
				// remainder means no answer has been given yet. For example, a root leaving "y"
				// replaces one that left "x/y".
				if (folderView != null && ((e.UnmatchedPart == null) || e.UnmatchedPart.Length > unmatchedPart.Length))
				{
					e.Folder = folderView;
					e.UnmatchedPart = unmatchedPart;
				}
			}
		}

		#endregion
	}
}
